// Written for the build: the base class of this DLL's button actions (Controls/*), which the
// custom control panel finds among the TestMethodDll types implementing IFWControlImpl.
namespace AppFrameWork.ControlObjects
{
    /// <summary>
    /// A button action: RunOnClick runs when the button whose ClickEventFunctionName is the
    /// derived class's name is clicked.
    /// </summary>
    public abstract class FWControlWrapper : IFWControlImpl
    {
        public abstract string RunOnClick();
    }
}
