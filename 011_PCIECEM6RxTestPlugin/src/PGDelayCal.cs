/*
 * Sets up the inherited pattern-generator delay calibration with fixed BERT and scope IDs, channel
 * CHAN1, the shared data rate and sinusoidal-jitter settings, then hands control to the base
 * calibration.
 */
using System.Collections.Generic;
using IxraTra.TestImplementation;

namespace PCIECEM6RxTestPlugin
{
    public class PGDelayCal : StandardPGDelayCalibration
    {
        #region implement IPlugin
        public override void Initialize()
        {
            base.Initialize();
        }

        public override bool RunTest()
        {
            BERTID = "BERT";
            ScopeID = "Scope";
            lProccessChannels = new List<string> { "CHAN1" };
            DataRate = PCIECEMStandardCalMethod.GetDataRate();
            // Sinusoidal jitter is set at 1e8 Hz (100 MHz) with an amplitude of 0.3 UI.
            SjFrequency = 1e8;
            SjInUI = 0.3;
            TimeOut = 20000;

            return base.RunTest();
        }
        #endregion
    }
}
