/*
 * Holds one setting's value and the keys that name it. Every assignment to Value raises
 * ValueChanged with the setting as sender. The collection in LVCommonSettings subscribes to that
 * event when a setting is added. So an assignment makes the owner write the setting and report
 * SettingsChanged before the setter returns.
 */
using System;
using RaltaLia.Windows.GuiComponents;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// One setting of an instrument: its id, its value, and the resource keys of its name, group
    /// and description. Every value set is reported, even an unchanged one.
    /// </summary>
    public class LVSetting
    {
        private readonly int id;
        private readonly string nameKey;
        private readonly string groupKey;
        private readonly string descriptionKey;
        private readonly LVSettingCategory[] categories;
        private object mValue;

        public event EventHandler ValueChanged;

        public LVSetting(object value, int id, string nameKey, string groupKey, string descriptionKey, LVSettingCategory[] categories)
        {
            mValue = value;
            this.id = id;
            this.nameKey = nameKey;
            this.groupKey = groupKey;
            this.descriptionKey = descriptionKey;
            this.categories = categories;
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public string NameKey
        {
            get
            {
                return nameKey;
            }
        }

        public string GroupKey
        {
            get
            {
                return groupKey;
            }
        }

        public string DescriptionKey
        {
            get
            {
                return descriptionKey;
            }
        }

        public LVSettingCategory[] Categories
        {
            get
            {
                return categories;
            }
        }

        /// <summary>
        /// The type the grid edits the value as.
        /// </summary>
        public virtual Type ValueType
        {
            get
            {
                // Taken from the value held, so it needs a non-null value.
                return mValue.GetType();
            }
        }

        public object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                // The value is stored before the event is raised, so handlers such as the owner's
                // Write read the new value.
                mValue = value;
                // Copied to a local so that a handler removed between the check and the call
                // cannot leave it null.
                EventHandler handler = ValueChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
