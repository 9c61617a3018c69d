using System;

namespace AppFrameWork
{
    /// <summary>
    /// Marks a method that the visual script editor (RunScript) may offer; only methods with
    /// IsPublic set are listed in its function menus.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class RunScriptAttribute : Attribute
    {
        public RunScriptAttribute(bool isPublic)
        {
            IsPublic = isPublic;
        }

        public bool IsPublic;
    }

    /// <summary>
    /// Describes a receiver-calibration parameter of an instrument method: its key, the label
    /// shown to the user, its unit and whether the method sets or gets it ("Set"/"Get").
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class RxCalParamAttribute : Attribute
    {
        public RxCalParamAttribute(string key, string label, string unit, string access)
        {
            Key = key;
            Label = label;
            Unit = unit;
            Access = access;
        }

        public string Key;
        public string Label;
        public string Unit;
        public string Access;
    }
}
