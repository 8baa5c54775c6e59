using System;
using System.Windows.Forms;
using RaltaLia.Windows.GuiComponents;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// Shows the settings in a property grid and rebuilds it when the settings' combos change.
    /// </summary>
    public class LVHarmonicSettingsPanel : UserControl
    {
        protected PropertyGrid propertyGrid;

        /// <summary>
        /// Index of the 9063 module whose controller the panel asks.
        /// </summary>
        protected internal int module9063Index;

        public LVHarmonicSettingsPanel()
        {
            propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.ToolbarVisible = false;
            Controls.Add(propertyGrid);
            Settings.SettingsChanged += new EventHandler(OnSettingsChanged);
            RecreateSettingsModulePanel();
        }

        private static LVHarmonicSettings Settings
        {
            get
            {
                return (LVHarmonicSettings)LVHarmonic.GetApp().Module.Settings;
            }
        }

        protected virtual void OnSettingsChanged(object sender, EventArgs args)
        {
            RefreshGrid();
        }

        /// <summary>
        /// The host's sensor types of the analog inputs: 0 voltage, 1 current, -1 none.
        /// </summary>
        public virtual void AIChanged(int[] types)
        {
        }

        public virtual void UnitsChanged(int unitsType)
        {
        }

        public void ResetScaleType(int input)
        {
            Settings.ResetScaleType(input);
            RecreateSettingsModulePanel();
        }

        public void ResetScaleSetting(int input, int scaleType)
        {
            Settings.ResetScaleSetting(input, scaleType);
            RecreateSettingsModulePanel();
        }

        /// <summary>
        /// Shows a new bag over the current settings, after one was removed and another added.
        /// </summary>
        public void RecreateSettingsModulePanel()
        {
            PropertyBag bag = new PropertyBag(Settings);
            ActivateSettingsFrequency(bag);
            propertyGrid.SelectedObject = bag;
        }

        public void RefreshGrid()
        {
            propertyGrid.Refresh();
        }

        /// <summary>
        /// The fundamental frequency is read-only in AUTO and editable otherwise.
        /// </summary>
        public void ActivateSettingsFrequency(PropertyBag bag)
        {
            LVHarmonicSettings.FundamentalFreqType type = (LVHarmonicSettings.FundamentalFreqType)Settings[LVCommonSettings.Setting.FundamentalFreqType].Value;
            bag.SetReadOnly((int)LVCommonSettings.Setting.FundamentalFreq, type == LVHarmonicSettings.FundamentalFreqType.AUTO);
            if (propertyGrid.SelectedObject == bag)
            {
                RefreshGrid();
            }
        }
    }
}
