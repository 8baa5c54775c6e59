/*
 * Lets a property grid edit settings. PropertyBag wraps each LVSetting in a SettingDescriptor
 * named by its name key, and the grid reads rows, labels and values through those descriptors.
 * Labels are translated by LVLanguage on each read, and values are read from and written to the
 * setting itself. Read-only state lives in the bag's id list and is checked on every read, so it
 * can change after the bag is built. LVComboBoxSetting reports its enum as the value type and maps
 * between enum positions and values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.Localization;

namespace RaltaLia.Windows.GuiComponents
{
    /// <summary>
    /// The name of a category of instruments a setting belongs to.
    /// </summary>
    public class LVSettingCategory
    {
        private readonly string name;

        public LVSettingCategory(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }

    /// <summary>
    /// A setting whose value is one of an enum's; the grid shows it as a drop-down.
    /// </summary>
    public class LVComboBoxSetting : LVSetting
    {
        private readonly Type enumType;

        public LVComboBoxSetting(object value, int id, string nameKey, string groupKey, string descriptionKey, Type enumType, LVSettingCategory[] categories)
            : base(value, id, nameKey, groupKey, descriptionKey, categories)
        {
            this.enumType = enumType;
        }

        public override Type ValueType
        {
            get
            {
                return enumType;
            }
        }

        /// <summary>
        /// The position in the enum of the entry with the same numeric value; -1 if none has it.
        /// </summary>
        public int GetIndexFromValue(object value)
        {
            // Comparing as Int64 lets a boxed int, long or enum of any type match by number alone:
            // int 2 finds the entry whose value is 2. A null value converts to 0.
            long number = Convert.ToInt64(value);
            Array values = Enum.GetValues(enumType);
            // Enum.GetValues gives the same order here and in SetValueFromIndex, so a found index
            // round-trips. With duplicate numbers the first position wins.
            for (int i = 0; i < values.Length; i++)
            {
                if (Convert.ToInt64(values.GetValue(i)) == number)
                {
                    return i;
                }
            }
            return -1;
        }

        public void SetValueFromIndex(int index)
        {
            // An index outside the enum makes GetValue throw IndexOutOfRangeException, so a -1
            // from GetIndexFromValue must not be passed on.
            Value = Enum.GetValues(enumType).GetValue(index);
        }
    }

    /// <summary>
    /// Shows settings in a property grid: one row per setting, named and grouped by the
    /// translation of its keys. A value entered in the grid sets the setting's value.
    /// </summary>
    public class PropertyBag : CustomTypeDescriptor
    {
        /// <summary>
        /// Created empty and growable. The constructor adds one row per setting in the order given,
        /// and the collection is never replaced.
        /// </summary>
        private readonly PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);
        private readonly List<int> readOnlyIds = new List<int>();

        public PropertyBag(IEnumerable<LVSetting> settings)
        {
            foreach (LVSetting setting in settings)
            {
                properties.Add(new SettingDescriptor(this, setting));
            }
        }

        public void SetReadOnly(int id, bool readOnly)
        {
            // List.Remove drops only the first copy, so removing before any add keeps at most one
            // entry per id: two calls with true and then one with false leave the id editable.
            readOnlyIds.Remove(id);
            if (readOnly)
            {
                readOnlyIds.Add(id);
            }
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return properties;
        }

        /// <summary>
        /// The attribute filter is ignored: every row is returned whatever the grid asks for.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return properties;
        }

        /// <summary>
        /// The grid then passes the bag as the component. The descriptors ignore it and act on
        /// their own setting.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        private class SettingDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag bag;
            private readonly LVSetting setting;

            /// <summary>
            /// The row's name is the untranslated name key, which is what a lookup by name must
            /// use; the translated text appears only as DisplayName.
            /// </summary>
            public SettingDescriptor(PropertyBag bag, LVSetting setting)
                : base(setting.NameKey, null)
            {
                this.bag = bag;
                this.setting = setting;
            }

            public override string DisplayName
            {
                get { return LVLanguage.GetString(setting.NameKey); }
            }

            public override string Category
            {
                get { return LVLanguage.GetString(setting.GroupKey); }
            }

            public override string Description
            {
                get { return LVLanguage.GetString(setting.DescriptionKey); }
            }

            public override Type ComponentType
            {
                get { return typeof(PropertyBag); }
            }

            public override bool IsReadOnly
            {
                // This is read on each call, so SetReadOnly takes effect on a bag already shown.
                get { return bag.readOnlyIds.Contains(setting.Id); }
            }

            public override Type PropertyType
            {
                get { return setting.ValueType; }
            }

            /// <summary>
            /// Resetting is not offered, and ResetValue does nothing if it is called anyway.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                return setting.Value;
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                setting.Value = value;
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
