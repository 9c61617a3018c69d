/*
 * Holds clock recovery loop bandwidth, range and divider values, with defaults.
 */
using System.Windows.Forms;


namespace IxraTra.TestImplementation
{
	public class ClockRecoverySetting
	{
        public double CRLoopBandwidth = 1.1E7;
        public double CRRange = 3E7;
        public int CRDivider = 1;
	}
}
