/*
 * A control wrapper whose click action returns an empty string and does nothing else.
 */
using AppFrameWork;
using AppFrameWork.ControlObjects;
using AppFrameWork.DebugConsole;

namespace PCIECEM6RxTestPlugin.Controls
{
	public class RunSeasimEQ : FWControlWrapper
	{
        public override string RunOnClick()
        {
            return "";
        }
    }
}
