using System;

namespace AppFrameWork
{
    /// <summary>
    /// One named property of the PropertyBag. SaveProperty writes it as eight comma fields (name,
    /// value, type, validate, min, max, default, format); PropertyObject is the control that shows
    /// it (PropertyType.CONTROL) and is not saved.
    /// </summary>
    [Serializable]
    public class AppProperty
    {
        public string Name = "";
        public string Value = "";
        public PropertyType Type = PropertyType.STRING;
        public bool Validate = false;
        public string Min = "";
        public string Max = "";
        public string Default = "";
        public string FormatString = "";
        [NonSerialized]
        public object PropertyObject = null;

        public AppProperty()
        {
        }

        public AppProperty(string name, string value, PropertyType type, bool validate, object propertyObject)
        {
            Name = name;
            Value = value;
            Type = type;
            Validate = validate;
            PropertyObject = propertyObject;
        }

        public AppProperty(string name, string value, PropertyType type, bool validate, string min, string max, string formatString)
        {
            Name = name;
            Value = value;
            Type = type;
            Validate = validate;
            Min = min;
            Max = max;
            FormatString = formatString;
        }
    }
}
