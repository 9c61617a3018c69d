/*
 * Contract for a control bound to a named property, with hint text, a default value, persistence
 * through PersistSetting and reloading through UpdateControlValue.
 */
namespace AppFrameWork.ControlObjects
{
    public interface IFWControls
    {
        AppMode AppMode { get; set; }
        string HintLabel { get; }
        string HintDescription { get; }
        bool DebugOnly { get; }
        string PropertyName { get; }
        void PersistSetting();
        void UpdateControlValue(bool initializing);
        void Clear();
        bool RaiseControlChangedEvent { get; set; }
        string DefaultValue { get; set; }
    }
}
