using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// The settings of an instrument, found by id. Any value set is first written out, then
    /// reported through SettingsChanged with the setting as sender.
    /// </summary>
    public class LVCommonSettings : IEnumerable<LVSetting>
    {
        public enum Setting
        {
            Input = 0,
            ScaleSetting = 1,
            ScaleType = 2,
            Harmonics,
            FundamentalFreqType,
            FundamentalFreq,
            Cursors,
            Units
        }

        protected SettingCollection mSettings;

        public event EventHandler SettingsChanged;

        public LVCommonSettings()
        {
            mSettings = new SettingCollection(this);
        }

        public LVSetting this[int id]
        {
            get
            {
                return mSettings[id];
            }
        }

        public LVSetting this[Setting id]
        {
            get
            {
                return mSettings[(int)id];
            }
        }

        /// <summary>
        /// Writes one setting to the hardware.
        /// </summary>
        public virtual void Write(LVSetting setting)
        {
        }

        /// <summary>
        /// Writes every hardware-facing setting.
        /// </summary>
        public virtual void Write()
        {
        }

        public IEnumerator<LVSetting> GetEnumerator()
        {
            return mSettings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            Write((LVSetting)sender);
            EventHandler handler = SettingsChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Settings keyed by id; the value changes of those it holds are reported to its owner.
        /// </summary>
        protected class SettingCollection : KeyedCollection<int, LVSetting>
        {
            private readonly LVCommonSettings owner;

            public SettingCollection(LVCommonSettings owner)
            {
                this.owner = owner;
            }

            protected override int GetKeyForItem(LVSetting item)
            {
                return item.Id;
            }

            protected override void InsertItem(int index, LVSetting item)
            {
                base.InsertItem(index, item);
                item.ValueChanged += owner.OnValueChanged;
            }

            protected override void RemoveItem(int index)
            {
                Items[index].ValueChanged -= owner.OnValueChanged;
                base.RemoveItem(index);
            }
        }
    }
}
