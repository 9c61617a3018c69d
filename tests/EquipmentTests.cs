using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using ScpiInstrument;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The equipment scan over the built EquipmentLib folder, run by the program's start, then
    /// drivers created from it by Equipment.GetEquipment as the Equipment Setup panel does: the
    /// simulated BERT, VISA scope, BERT, AWG and power-supply drivers against the SCPI instrument
    /// stand-in, and the Modbus driver's reply framing.
    /// </summary>
    public class EquipmentTests
    {
        [Fact]
        public void StartRegistersEquipmentLibrariesAndCreatesDummyBertAndVisaScope()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            var closer = FenvoDexTests.CloseDialogs(new List<string>());
            // The tables are process-wide: emptied here, so that this start must fill them.
            Equipment.EquipmentDictionary.Clear();
            Equipment.SupportedEquipmentTable.Clear();
            var form = new HostApplication.HostApplication();
            try
            {
                form.Show();
                Host host = FWAppObj.FWHost;
                HostTests.Pump(() => host.IsAppLoaded);

                Assert.Contains("DummyBertScope", Equipment.EquipmentDictionary.Keys);         // EquipmentLib.dll
                Assert.Contains("KeysightInfiniiumScope", Equipment.EquipmentDictionary.Keys); // EquipmentScopeExtLib.dll
                Assert.Contains("UnigrafDPT200", Equipment.EquipmentDictionary.Keys);          // DisplayPortAUXController.dll

                FWAppObj.SetProperty("BERTLib", "DummyBertScope");
                FWAppObj.SetProperty("BERTEquipmentAddress", "");
                Equipment bert = Equipment.GetEquipment("BERT");
                Assert.Equal("DummyBERT", bert.GetType().Name);
                Assert.True(bert.Connect());

                using (ScpiResponder instrument = new ScpiResponder("AGILENT TECHNOLOGIES,DSO-X 3034A,MY00000000,02.50").Start())
                {
                    FWAppObj.SetProperty("ScopeLib", "AgilentInfiniVisionScope");
                    FWAppObj.SetProperty("ScopeEquipmentAddress", "127.0.0.1:" + instrument.Port);
                    Equipment scope = Equipment.GetEquipment("Scope");

                    Assert.Equal("AgilentInfiniVisionScope", scope.GetType().Name);
                    Assert.True(scope.Connect());
                    Assert.True(scope.CheckDevice(scope.GetVendorName()));
                    IOscilloscope oscilloscope = (IOscilloscope)scope;
                    oscilloscope.SetVerticalScalePerDiv(1, 0.25);
                    Assert.Equal(0.25, oscilloscope.GetVerticalScalePerDiv(1));
                    Assert.Equal("0.25", instrument.GetValue("CHANNEL1:SCALE"));
                }

                // A statistic that is the last key of a result block other than the last one.
                using (ScpiResponder instrument = new ScpiResponder("KEYSIGHT TECHNOLOGIES,N1000A,MY00000000,A.01.00").Start())
                {
                    FWAppObj.SetProperty("ScopeLib", "KeysightDCAScope");
                    FWAppObj.SetProperty("ScopeEquipmentAddress", "127.0.0.1:" + instrument.Port);
                    Equipment scope = Equipment.GetEquipment("Scope");

                    Assert.Equal("KeysightDCAScope", scope.GetType().Name);
                    scope.WriteCmd(":MEAS:RESULTS Name=VAMP,Current=0.4,Mean=0.5,Name=FREQ,Current=2E9,Mean=1E9");
                    Assert.Equal(0.5, ((IOscilloscope)scope).GetMeasurementByStats("VAMP", "MEAN"));
                }

                // A PAM3 BERT whose instrument takes the USB4_4 standard, asked for 20 Gbaud.
                using (ScpiResponder instrument = new ScpiResponder("ANRITSU,MP1900A,6200000000,1.00").Start())
                {
                    FWAppObj.SetProperty("BERTLib", "Anritsu1900PAM3Bert");
                    FWAppObj.SetProperty("BERTEquipmentAddress", "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET");
                    Equipment pam3 = Equipment.GetEquipment("BERT");

                    pam3.GetType().GetMethod("SetDataRate", new[] { typeof(string), typeof(double) }).Invoke(pam3, new object[] { "5", 20.0 });
                    Assert.Equal("20", instrument.GetValue(":OUTPut:PAM4:SRATe"));
                }

                // De-emphasis and preshoot set in percent read back in percent.
                using (ScpiResponder instrument = new ScpiResponder("ANRITSU,MP1900A,6200000000,1.00").Start())
                {
                    FWAppObj.SetProperty("BERTLib", "Anritsu1900Bert");
                    FWAppObj.SetProperty("BERTEquipmentAddress", "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET");
                    IBertScope anritsu = (IBertScope)Equipment.GetEquipment("BERT");

                    anritsu.SetDeEmphasis(50);
                    anritsu.SetPreShoot(80);
                    Assert.Equal(50, anritsu.GetCurrentDeEmphasis(), 6);
                    Assert.Equal(80, anritsu.GetCurrentPreShoot(), 6);
                }

                // The detector's bit count, which is not its error count.
                using (ScpiResponder instrument = new ScpiResponder("ANRITSU,MP1800A,6200000000,1.00").Start())
                {
                    FWAppObj.SetProperty("BERTLib", "AnritsuBert");
                    FWAppObj.SetProperty("BERTEquipmentAddress", "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET");
                    Equipment detector = Equipment.GetEquipment("BERT");
                    detector.WriteCmd(":CALCulate:DATA:EALarm \"CURRent:EC:TOTal\",3");
                    detector.WriteCmd(":CALCulate:DATA:EALarm \"CURRent:CC:TOTal\",1E12");

                    Assert.Equal(1E12, ((IErrorDector)detector).EDGetNumberOfBitsInDouble());
                }

                // ISI asked for as a trace length that one cascade file gives alone.
                foreach (string awgLib in new[] { "DPBeltaraAWG", "BeltaraAWG" })
                    using (ScpiResponder instrument = new ScpiResponder("TEKTRONIX,AWG70002A,B000000,FV:6.0").Start())
                    {
                        FWAppObj.SetProperty("AWGLib", awgLib);
                        FWAppObj.SetProperty("AWGEquipmentAddress", "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET");
                        Equipment awg = Equipment.GetEquipment("AWG");
                        awg.GetType().GetMethod("CreateISISettingsTable").Invoke(awg, null);

                        ((IISIGenerator)awg).SetISI(12);
                        Assert.Equal(12, ((IISIGenerator)awg).GetISI());
                        Assert.EndsWith("\\SParameters\\12inISITrace.s4p\"", instrument.GetValue("SXPRESS:SPARAM:CASCADE:FILE1:NAME"));
                        Assert.Equal("0", instrument.GetValue("SXPRESS:SPARAM:CASCADE:FILE2:ENABLE"));
                    }

                // MP1900A detector readings as it sends them, clock loss, the clock level, an auto
                // search given 15 s that the first state reply ends, and the NRZ default setup.
                using (ScpiResponder instrument = new ScpiResponder("ANRITSU,MP1900A,6200000000,1.00").Start())
                {
                    FWAppObj.SetProperty("BERTLib", "Anritsu1900Bert");
                    FWAppObj.SetProperty("BERTEquipmentAddress", "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET");
                    Equipment anritsu = Equipment.GetEquipment("BERT");
                    anritsu.WriteCmd(":CALCulate:DATA:EALarm \"CURRent:ER:TOTal\",\"1.5E-12\"");
                    anritsu.WriteCmd(":CALCulate:DATA:EALarm \"CURRent:EC:TOTal\",\"1.2345E+10\"");
                    anritsu.WriteCmd(":CALCulate:DATA:EALarm \"CURRent:CC:TOTal\",\"1.2E+08\"");
                    anritsu.WriteCmd(":CALCulate:DATA:MONitor \"CLoss\",Occur");
                    IErrorDector detector = (IErrorDector)anritsu;

                    Assert.Equal(1.5E-12, detector.EDGetBER());
                    Assert.Equal(12345000000, detector.EDGetErrorCount());
                    Assert.Equal(120000000, detector.EDGetNumberOfBits());
                    Assert.False(detector.EDIsInSync());
                    ((IBertScope)anritsu).SetClockOutputLevel(400);
                    Assert.Equal(400, ((IBertScope)anritsu).GetCurrentClockOutputLevel(), 6);
                    Assert.Equal(0.4, ((IClockRecovery)anritsu).CRGetSubClockOutputAmplitude(), 6);
                    Stopwatch search = Stopwatch.StartNew();
                    anritsu.GetType().GetMethod("SetAutoSearch").Invoke(anritsu, new object[] { 15000 });
                    Assert.InRange(search.Elapsed.TotalSeconds, 5, 10);
                    Assert.Equal("OFF", instrument.GetValue(":SYSTEM:CFUNCTION"));
                    ((IBertScope)anritsu).DefaultSetup();
                    Assert.Equal("7", instrument.GetValue(":MODULE:ID"));  // the PPG takes the emphasis type
                }

                // A J-BERT detector told to expect an all-zero pattern.
                using (ScpiResponder instrument = new ScpiResponder("Agilent Technologies,N4903B,DE00000000,7.40").Start())
                {
                    FWAppObj.SetProperty("BERTLib", "AgilentJBert");
                    FWAppObj.SetProperty("BERTEquipmentAddress", "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET");
                    ((IErrorDector)Equipment.GetEquipment("BERT")).EDLoadPattern("ALLZERO");

                    Assert.Null(instrument.GetValue("SOUR1:VOLT"));
                    Assert.EndsWith("\\Patterns\\ALLZERO.ptrn\"", instrument.GetValue("SENSe1:PATTern:SELect"));
                }

                // A power supply at an IP address and port.
                using (ScpiResponder instrument = new ScpiResponder("Agilent Technologies,E3631A,0,2.1-5.0-1.0").Start())
                {
                    FWAppObj.SetProperty("PowerSupplyLib", "AgilentE36XXPowerSupply");
                    FWAppObj.SetProperty("PowerSupplyEquipmentAddress", "127.0.0.1:" + instrument.Port);
                    Equipment supply = Equipment.GetEquipment("PowerSupply");

                    supply.GetType().GetMethod("SetVoltage", new[] { typeof(int), typeof(double) }).Invoke(supply, new object[] { 1, 3.3 });
                    Assert.Equal(3.3, (double)supply.GetType().GetMethod("GetVoltage", System.Type.EmptyTypes).Invoke(supply, null));
                    // The same supply on a serial port that isn't there.
                    FWAppObj.SetProperty("PowerSupplyEquipmentAddress", "ASRL99::INSTR");
                    supply = Equipment.GetEquipment("PowerSupply");
                    TargetInvocationException unset = Assert.Throws<TargetInvocationException>(
                        () => supply.GetType().GetMethod("SetVoltage", new[] { typeof(int), typeof(double) }).Invoke(supply, new object[] { 1, 3.3 }));
                    Assert.IsType<AppFrameworkException>(unset.InnerException);
                }

                // A Modbus slave's exception reply (function 0x86, code 2) to a function-6 write.
                FWAppObj.SetProperty("ChamberLib", "ModBusRTU");
                Equipment modbus = Equipment.GetEquipment("Chamber");
                string refusal = (string)modbus.GetType().GetMethod("EmbedPayload").Invoke(modbus, new object[] { 1, "RTU", 0x86, "\u0002" });
                TargetInvocationException refused = Assert.Throws<TargetInvocationException>(
                    () => modbus.GetType().GetMethod("ExtractPayload").Invoke(modbus, new object[] { refusal, 1, "RTU", 6 }));
                Assert.Equal("return wrong function code Error", refused.InnerException.Message);
            }
            finally
            {
                form.Close();
                closer.Dispose();
                FWAppObj.FWHost = previous;
            }
        }
    }
}
