/*
 * Declares oscilloscope control on top of IGenericIO. It covers connection by resource name, run
 * and stop, record length and sample rate, triggering, and per-channel vertical scale and offset.
 * It also covers channel display, saving waveforms, setups and screenshots, measurements and auto
 * scaling. Many calls return a bool for success, and some hand back a value or file name through
 * an out argument. Two helper objects take a scope through Initialize and run a list of string
 * parameters through Perform.
 */
using System.Collections.Generic;


namespace AppFrameWork
{
    public interface IOscilloscope : IGenericIO
    {
        /// <summary>
        /// Helper and TriggerHelper are settable, so a scope can be given different helper objects;
        /// each helper's Initialize receives the scope it acts on.
        /// </summary>
        IOscilloscopeHelper Helper { get; set; }
        IOscilloscopeTriggerHelper TriggerHelper { get; set; }

        string ResourceName { get; set; }

        /// <summary>
        /// IsConnected is read-only, so through this interface the connection state changes via
        /// Connect and Disconnect, which each return a bool.
        /// </summary>
        bool IsConnected { get; }
        ScopeVendor ScopeVendorInfo { get; set; }
        string GetErrorString();

        string GetName();
        string GetSerialNumber();

        bool Connect();
        bool Disconnect();
        [RunScriptAttribute(true)]
        bool Run();
        [RunScriptAttribute(true)]
        bool Stop();
        [RunScriptAttribute(true)]
        bool RunSingle();
        [RunScriptAttribute(true)]
        bool RunSingleWithoutWait();
        [RunScriptAttribute(true)]
        bool AcquireWaveform(int iNoAcquisition);
        [RunScriptAttribute(true)]
        bool Clear();
        [RunScriptAttribute(true)]
        bool SetRecordLength(long recLength);
        [RunScriptAttribute(true)]
        bool SetAcqMode(AcqMode mode);
        /// <summary>
        /// GetDataRate returns success as a bool and the rate through out; the second overload adds
        /// an int multiplyfactor.
        /// </summary>
        bool GetDataRate(string channel, out double dDataRate);
        bool GetDataRate(string channel, int multiplyfactor, out double dDataRate);
        [RunScriptAttribute(true)]
        long GetRecordLength();
        [RunScriptAttribute(true)]
        bool SetTriggerPosition(double triggerPos);
        [RunScriptAttribute(true)]
        bool SetTriggerMode(bool isAuto);
        /// <summary>
        /// Of the two SetTriggerLevel overloads, only the one without a TriggerSlope carries
        /// RunScriptAttribute.
        /// </summary>
        bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope slope);
        [RunScriptAttribute(true)]
        bool SetTriggerLevel(int iChannel, double dTriggeLevel);
        [RunScriptAttribute(true)]
        double GetTriggerPosition();
        /// <summary>
        /// These repeat IGenericIO members, and in C# such declarations hide the inherited ones. A
        /// class with one public method of each signature implements both. Only Wait, further down,
        /// is repeated with RunScriptAttribute.
        /// </summary>
        bool WriteCmd(string command);
        bool ReadCmd(ref string response);
        string Query(string strQuery);
        /// <summary>
        /// Vertical scale and offset each have overloads taking the channel as an int or as a
        /// string.
        /// </summary>
        [RunScriptAttribute(true)]
        double GetVerticalScalePerDiv(int channelNo);
        [RunScriptAttribute(true)]
        void SetVerticalScalePerDiv(int channelNo, double vertScale);

        [RunScriptAttribute(true)]
        void SetOffset(int channelNo, double dOffset);

        [RunScriptAttribute(true)]
        double GetOffset(int channelNo);

        [RunScriptAttribute(true)]
        void SetVerticalScalePerDiv(string strChannel, double verScale);
        [RunScriptAttribute(true)]
        double GetVerticalScalePerDiv(string strChannel);

        [RunScriptAttribute(true)]
        void SetOffset(string strChannel, double dOffset);

        [RunScriptAttribute(true)]
        double GetOffset(string strChannel);
        [RunScriptAttribute(true)]
        bool Wait();

        [RunScriptAttribute(true)]
        void AutoSet();
        [RunScriptAttribute(true)]
        void AutoSet(string channel);
        [RunScriptAttribute(true)]
        void AutoSet(string channel, double dFactor);
        [RunScriptAttribute(true)]
        bool SetWavefrom(string channel);
        [RunScriptAttribute(true)]
        void SwitchOnAllChannel();
        [RunScriptAttribute(true)]
        void SwitchOffAllChannel();
        [RunScriptAttribute(true)]
        void SwitchOn(string channel);
        [RunScriptAttribute(true)]
        void SwitchOff(string channel);
        [RunScriptAttribute(true)]
        bool GetChannelDisplay(string channel);
        [RunScriptAttribute(true)]
        bool SaveAllChannel(string absLocation);
        /// <summary>
        /// SaveChannel and SaveWaveform return a bool and give the saved name through out, while
        /// SaveWaveformFile and SaveWaveformToLocal return a string directly.
        /// </summary>
        bool SaveChannel(string channel, string absLocation, out string savedFileName);
        bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation);
        [RunScriptAttribute(true)]
        string SaveWaveformFile(string channel, string strFile);
        [RunScriptAttribute(true)]
        bool SaveSetup(string absLocation);
        [RunScriptAttribute(true)]
        bool RecallSetup(string absLocation);
        [RunScriptAttribute(true)]
        void DefaultSetup();
        [RunScriptAttribute(true)]
        double GetSampleRate();
        [RunScriptAttribute(true)]
        bool SetSampleRate(double sampleRate);

        [RunScriptAttribute(true)]
        void LoadGPIBCommandFromFile(string strFile);

        double GetHorizondalScalePerDiv();
        [RunScriptAttribute(true)]
        double GetMeasurement(string strMeasType);
        [RunScriptAttribute(true)]
        double GetMeasurementByStats(string strMeasType, string strStatsType);
        [RunScriptAttribute(true)]
        string CaptureScreenshot(string strFileName);
        [RunScriptAttribute(true)]
        void SetBandwidth(double dBandwidth);
        void AutoScale(string[] channels);
        [RunScriptAttribute(true)]
        void AutoScaleFast(string[] channels);
        /// <summary>
        /// A call with only the channels argument binds to the one-parameter overload above,
        /// because C# prefers the candidate that needs no default. This overload is chosen when a
        /// factor is passed, as in AutoScaleFast(channels, 1.5).
        /// </summary>
        void AutoScaleFast(string[] channels, double dFactor = 1.3);
        void SetAutoVerticalScale(string channel);
        [RunScriptAttribute(true)]
        void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate);
        void SetAllCursorsMnemonicPositionToCenter();
        void RecallScopeSetup(string filePath);
        void ScopeAutoSet();
        void EdgeTrigger();
        void SetProbeSetting(string channel);
        /// <summary>
        /// The horizontal scale can be set as a double or as a string, while
        /// GetHorizondalScalePerDiv returns a double.
        /// </summary>
        [RunScriptAttribute(true)]
        bool SetHorizontalScalePerDiv(double hscale);
        [RunScriptAttribute(true)]
        bool SetHorizontalScalePerDiv(string hscale);

        [RunScriptAttribute(true)]
        string GetAvailableMeasurements();
        [RunScriptAttribute(true)]
        string SaveWaveformToLocal(string channel, string strFile);
    }

    /// <summary>
    /// Both helper interfaces have the same two members; IOscilloscope holds one of each type in
    /// Helper and TriggerHelper.
    /// </summary>
    public interface IOscilloscopeHelper
    {
        void Perform(List<string> helperParams);
        void Initialize(IOscilloscope objOscillocope);
    }

    public interface IOscilloscopeTriggerHelper
    {
        void Perform(List<string> triggerParams);
        void Initialize(IOscilloscope objOscillocope);

    }
}
