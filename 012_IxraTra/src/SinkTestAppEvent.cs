/*
 * Handles application framework events. After properties load, if DefaultCalValue is "True", it
 * sets it to "False" and then back to "True".
 */
using AppFrameWork;
using System;

namespace IxraTra
{
    /// <summary>
    /// Implementation of application event handler
    /// </summary>
    public class SinkTestAppEvent : FWEventHandler
    {

        public override void OnRunStarted()
        {
            base.OnRunStarted();

        }

        public override void OnPropertiesLoaded()
        {
            // Any exception from the toggle is ignored, so the base handler still runs.
            try
            {
                if (FWAppObj.GetProperty("DefaultCalValue") == "True")
                {
                    //Enforces DefCal render
                    FWAppObj.SetProperty("DefaultCalValue", "False");
                    // Pauses one second between the two property changes.
                    System.Threading.Thread.Sleep(1000);
                    FWAppObj.SetProperty("DefaultCalValue", "True");
                }
            }
            catch (Exception)
            {
            }


            base.OnPropertiesLoaded();
        }

    }
}
