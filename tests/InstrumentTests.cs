using System.Runtime.Serialization;
using AppFrameWork;
using ScpiInstrument;
using Xunit;

namespace Tests
{
    /// <summary>The scope factory over the VISA stand-in, against the SCPI instrument stand-in answering as a Tektronix scope.</summary>
    public class InstrumentTests
    {
        [Fact]
        public void FactoryConnectsTektronixScopeAndReadsBackAValue()
        {
            // The drivers report status through the host; a bare one without its log file or windows.
            Host host = (Host)FormatterServices.GetUninitializedObject(typeof(Host));
            host.DelegateStatus = delegate (bool b) { };
            Host previous = FWAppObj.FWHost;
            FWAppObj.FWHost = host;
            try
            {
            using (ScpiResponder scope = new ScpiResponder("TEKTRONIX,DPO70804C,B000000,CF:91.1CT FV:10.0").Start())
            {
                IOscilloscope instrument = new InstrumentClassFactory().GetOscilloscope("TCPIP0::127.0.0.1::" + scope.Port + "::SOCKET");

                Assert.IsType<BeltaraScope>(instrument);
                Assert.True(instrument.IsConnected);
                instrument.SetVerticalScalePerDiv(1, 0.25);
                // The query answers only after the instrument has taken the setting before it.
                Assert.Equal(0.25, instrument.GetVerticalScalePerDiv(1));
                Assert.Equal("0.25", scope.GetValue("CH1:SCALE"));
                instrument.Disconnect();
            }
            }
            finally
            {
                FWAppObj.FWHost = previous;
            }
        }
    }
}
