/*
 * Declares the control surface of a BERT instrument. It covers loading pattern and GPIB command
 * files, setting and reading jitter components, data and clock output levels, data rate, PPM and
 * common mode offset, and SSC. It also covers pre-shoot and de-emphasis, presets, error injection,
 * output switches and channel selection. It extends IGenericIO, so every implementer also supplies
 * WriteCmd, ReadCmd, Query and Wait. Nearly all members carry RunScriptAttribute(true) and a
 * MethodDescription array, and the tunable values also carry RxCalParam. The interface itself sets
 * no order of calls between setters, FinalizeSetting and the preset methods.
 */
using System.Linq;
using System.Xml.Serialization;


namespace AppFrameWork
{
    /// <summary>
    /// Most MethodDescription arrays share one layout: element 0 repeats the method name, element 1
    /// is a short description, and an element 2, when present, names the parameter as name:type, as
    /// in "strFile:string". RxCalParam takes a key, a display label, a unit and either "Set" or
    /// "Get". A Set and a Get with the same key, such as "Sj" on SetSj and GetCurrentSj, describe
    /// one quantity written and read back.
    /// </summary>
    public interface IBertScope : IGenericIO
    {
        /// <summary>
        /// LoadPatternFile and LoadGPIBCommandFromFile each take one path string and return void,
        /// so a caller gets no success flag from them.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "LoadPatternFile", "Loads BERT pattern file", "strFile:string" })]
        void LoadPatternFile(string strFile);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "LoadGPIBCommandFromFile", "Loads GPIB command from file path", "strFile:string" })]
        void LoadGPIBCommandFromFile(string strFile);
        /// <summary>
        /// QueryStatus is the only member of this interface declared with neither
        /// RunScriptAttribute nor MethodDescription.
        /// </summary>
        string QueryStatus();
        /// <summary>
        /// The "SjFrequency" key pairs this setter with GetCurrentSjFrequency, both in Hz per the
        /// RxCalParam unit.
        /// </summary>
        [RxCalParam("SjFrequency", "SJ Frequency", "Hz", "Set" )]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSjFrequency", "Sets BERT SJ frequency", "dSjFrequency:double" })]
        void SetSjFrequency(double dSjFrequency);
        /// <summary>
        /// "Sj2Frequency" appears only with "Set"; this interface declares no getter under that
        /// key.
        /// </summary>
        [RxCalParam("Sj2Frequency", "SJ2 Frequency", "Hz", "Set" )]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSj2Frequency", "Sets BUJ Frequency on BERT", "dSjFrequency:double" })]
        void SetSj2Frequency(double dSjFrequency);
        [RxCalParam("SjFrequency", "SJ Frequency", "Hz", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentSjFrequency", "Gets BERT current SJ frequency" })]
        double GetCurrentSjFrequency();
        /// <summary>
        /// The PM methods use the "LFSjFrequency" and "LFSj" keys: the frequency as a Set/Get pair
        /// in Hz, and the amplitude as a Set/Get pair in UI.
        /// </summary>
        [RxCalParam("LFSjFrequency", "LFSJ Frequency", "Hz", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetPMSjFrequency", "Sets BERT Phase Modulation Deviation frequency", "dSjFrequency:double" })]
        void SetPMSjFrequency(double dSjFrequency);
        [RxCalParam("LFSjFrequency", "LFSJ Frequency", "Hz", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentPMSjFrequency", "Gets BERT current Phase Modulation Deviation frequency" })]
        double GetCurrentPMSjFrequency();
        [RxCalParam("LFSj", "LFSJ", "UI", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetPMSj", "Sets BERT Phase Modulation Deviation Jitter", "dSjUI:double" })]
        void SetPMSj(double dSjUI);
        [RxCalParam("LFSj", "LFSJ", "UI", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentPMSj", "Gets the current Phase Modulation Deviation Jitter" })]
        double GetCurrentPMSj();
        /// <summary>
        /// Sj, Sj2, Buj and Rj each come as two Set/Get pairs under separate keys, one with unit
        /// "%" and one with unit "UI". The caller picks the unit by picking the method, for example
        /// SetSj versus SetSjInUI.
        /// </summary>
        [RxCalParam("Sj", "SJ(%)", "%", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSj", "Sets BERT SJ", "dSj:double" })]
        void SetSj(double dSj);
        [RxCalParam("Sj", "SJ(%)", "%", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentSj", "Gets BERT current SJ"})]
        double GetCurrentSj();
        [RxCalParam("SjInUI", "SJ(UI)", "UI", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSjInUI", "Sets BERT SJ in UI", "dSj:double" })]
        void SetSjInUI(double dSj);
        [RxCalParam("SjInUI", "SJ(UI)", "UI", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentSjInUI", "Gets BERT current SJ in UI"})]
        double GetCurrentSjInUI();
        [RxCalParam("Sj2", "SJ2(%)", "%", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSj2", "Sets Sj2 Jitter", "dSj:double" })]
        void SetSj2(double dSj);
        [RxCalParam("Sj2", "SJ2(%)", "%", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentSj2", "Gets BERT Sj2 Jitter" })]
        double GetCurrentSj2();
        [RxCalParam("Sj2InUI", "SJ2(UI)", "UI", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSj2InUI", "Sets BERT Sj2 Jitter in UI", "dSj:double" })]
        void SetSj2InUI(double dSj);
        [RxCalParam("Sj2InUI", "SJ2(UI)", "UI", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentSj2InUI", "Gets BERT current Sj2 Jitter in UI"})]
        double GetCurrentSj2InUI();
        [RxCalParam("Buj", "Buj", "%", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetBuj", "Sets BERT BUJ", "dBuj:double" })]
        void SetBuj(double dBuj);
        [RxCalParam("Buj", "Buj", "%", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentBuj", "Gets BERT current BUJ"})]
        double GetCurrentBuj();
        [RxCalParam("BujInUI", "Buj(UI)", "UI", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetBujInUI", "Set BERT BUJ", "dBuj:double" })]
        void SetBujInUI(double dBuj);
        [RxCalParam("BujInUI", "Buj(UI)", "UI", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentBujInUI", "Gets BERT current BUJ in UI"})]
        double GetCurrentBujInUI();
        [RxCalParam("Rj", "Rj", "%", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetRj", "Sets BERT RJ", "dRj:double" })]
        void SetRj(double dRj);
        [RxCalParam("Rj", "Rj", "%", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentRj", "Gets BERT current RJ"})]
        double GetCurrentRj();
        [RxCalParam("RjInUI", "Rj(UI)", "UI", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetRjInUI", "Set BERT RJ", "dRj:double" })]
        void SetRjInUI(double dRj);
        [RxCalParam("RjInUI", "Rj(UI)", "UI", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentRjInUI", "Gets BERT current RJ in UI" })]
        double GetCurrentRjInUI();
        /// <summary>
        /// The ExtSj, SjInterferenceFreq and SjInterference keys all carry an empty unit string in
        /// RxCalParam.
        /// </summary>
        [RxCalParam("ExtSj", "Ext Sj", "", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetExtSj", "Sets BERT external SJ", "dSj:double" })]
        void SetExtSj(double dSj);
        [RxCalParam("ExtSj", "Ext Sj", "", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentExtSj", "Gets BERT current external SJ"})]
        double GetCurrentExtSj();
        /// <summary>
        /// "SjInterferenceFreq" has only a Set entry, while "SjInterference" below has both a Set
        /// and a Get.
        /// </summary>
        [RxCalParam("SjInterferenceFreq", "Sj Interference Frequency", "", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSjInterferenceFrequency", "Sets BERT SI frequency", "dFrequency:double" })]
        void SetSjInterferenceFrequency(double dFrequency);
        [RxCalParam("SjInterference", "Sj Interference", "", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSjInterference", "Sets BERT SI", "dInterference:double" })]
        void SetSjInterference(double dInterference);
        [RxCalParam("SjInterference", "Sj Interference", "", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentSjInterference", "Gets BERT current SI"})]
        double GetCurrentSjInterference();
        /// <summary>
        /// The data output level has two key pairs: "Amplitude" in mV and "AmplitudeInV" in V. By
        /// those units, 400 passed here names the same level as 0.4 passed to SetOutputLevelInVolt.
        /// </summary>
        [RxCalParam("Amplitude", "Amplitude", "mV", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetOutputLevel", "Sets BERT output level", "dLevel:double" })]
        void SetOutputLevel(double dLevel);
        [RxCalParam("Amplitude", "Amplitude", "mV", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentOutputLevel", "Gets BERT current output level"})]
        double GetCurrentOutputLevel();
        [RxCalParam("AmplitudeInV", "Amplitude", "V", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetOutputLevelInVolt", "Sets BERT output level in V", "dLevel:double" })]
        void SetOutputLevelInVolt(double dLevel);
        [RxCalParam("AmplitudeInV", "Amplitude", "V", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentOutputLevelInVolt", "Gets BERT current output level in V"})]
        double GetCurrentOutputLevelInVolt();
        /// <summary>
        /// The clock output level is its own "ClockAmplitude" pair in mV, keyed apart from the data
        /// output level.
        /// </summary>
        [RxCalParam("ClockAmplitude", "Clock Amplitude", "mV", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetClockOutputLevel", "Sets BERT clock output level", "dLevel:double" })]
        void SetClockOutputLevel(double dLevel);
        [RxCalParam("ClockAmplitude", "Clock Amplitude", "mV", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentClockOutputLevel", "Gets BERT current clock output level"})]
        double GetCurrentClockOutputLevel();
        /// <summary>
        /// The data rate is in bits per second per the "b/s" unit, so a rate of 8 Gb/s is passed as
        /// 8e9.
        /// </summary>
        [RxCalParam("DataRate", "Data Rate", "b/s", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetDataRate", "Sets BERT data rate", "dDataRate:double" })]
        void SetDataRate(double dDataRate);
        [RxCalParam("DataRate", "Data Rate", "b/s", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetDataRate", "Gets BERT data rate"})]
        double GetDataRate();
        /// <summary>
        /// SetPPM has no RxCalParam and no matching getter in this interface.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetPPM", "Sets BERT PPM", "dPPM:double" })]
        void SetPPM(double dPPM);
        /// <summary>
        /// The data common mode offset pairs under "Offset" in mV; the clock offset uses the
        /// separate "ClockOffset" key further down.
        /// </summary>
        [RxCalParam("Offset", "Offset", "mV", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetCommonModeOffset", "Sets BERT common mode offset", "dOffset:double" })]
        void SetCommonModeOffset(double dOffset);
        [RxCalParam("Offset", "Offset", "mV", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentCommonModeOffset", "Gets BERT current common mode offset" })]
        double GetCurrentCommonModeOffset();
        /// <summary>
        /// FinalizeSetting takes no arguments and returns void; the interface leaves open which
        /// earlier setters it depends on.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "FinalizeSetting", "Finalize BERT settings" })]
        void FinalizeSetting();
        /// <summary>
        /// SSC is driven by four independent calls: EnableSSC switches it, and the frequency, the
        /// deviation in PPM and the shape as a string are set separately. None of the four has a
        /// getter here.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EnableSSC", "Enable BERT SSC modulation", "bEnable:bool" })]
        void EnableSSC(bool bEnable);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSSCFrequency", "Set BERT SSC modulation frequency", "dFrequency:double" })]
        void SetSSCFrequency(double dFrequency);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSSCDeviation", "Sets BERT SSC modulation deviation", "dPPM:double" })]
        void SetSSCDeviation(double dPPM);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSSCShape", "Sets BERT SSC modulation signal type", "strShape:string" })]
        void SetSSCShape(string strShape);
        /// <summary>
        /// SavePreset and LoadPreset take a file path as an argument. SetSavedFilePath and
        /// GetSavedFilePath hold a path string on their own, and nothing in the interface ties that
        /// stored path to the preset calls.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SavePreset", "Saves BERT current config to a config file", "strFile:string" })]
        void SavePreset(string strFile);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "LoadPreset", "Loads config file", "strFile:string" })]
        void LoadPreset(string strFile);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetSavedFilePath", "Sets the saved file path", "strPath:string" })]
        void SetSavedFilePath(string strPath);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetSavedFilePath", "Gets the saved file path" })]
        string GetSavedFilePath();
        /// <summary>
        /// IOscilloscope also declares DefaultSetup with the same signature, so a class that
        /// implements both interfaces satisfies both with one public DefaultSetup.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "DefaultSetup", "Resets BERT to factory config" })]
        void DefaultSetup();
        /// <summary>
        /// InjectError takes an integer count of errors to inject.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "InjectError", "Injects error into error detector", "iErrorCount:int" })]
        void InjectError(int iErrorCount);
        /// <summary>
        /// Pre-shoot and de-emphasis each come as a percent pair ("Preshoot", "DeEmphasis") and a
        /// dB pair ("PreshootInDB", "DeEmphasisInDB"), each keyed separately.
        /// </summary>
        [RxCalParam("Preshoot", "Pre-shoot", "", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentPreShoot", "Gets current pre shoot level" })]
        double GetCurrentPreShoot();
        [RxCalParam("Preshoot", "Pre-shoot", "", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetPreShoot", "Set pre shoot level in percentage", "dPreshootInPercent:double" })]
        void SetPreShoot(double dPreshootInPercent);
        [RxCalParam("DeEmphasis", "De-emphasis", "", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentDeEmphasis", "Gets the current deemphasis level" })]
        double GetCurrentDeEmphasis();
        [RxCalParam("DeEmphasis", "De-emphasis", "", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetDeEmphasis", "Sets the deemphasis level in percent", "deEmpinPercent:double" })]
        void SetDeEmphasis(double deEmpinPercent);
        [RxCalParam("PreshootInDB", "Pre-shoot(dB)", "dB", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentPreShootInDB", "Gets current pre shoot level in DB" })]
        double GetCurrentPreShootInDB();
        [RxCalParam("PreshootInDB", "Pre-shoot(dB)", "dB", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetPreShootInDB", "Sets pre shoot level in DB", "dPreshootInDB" })]
        void SetPreShootInDB(double dPreshootInDB);
        [RxCalParam("DeEmphasisInDB", "De-emphasis(dB)", "", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentDeEmphasisInDB", "Gets the current deemphasis level in DB" })]
        double GetCurrentDeEmphasisInDB();
        [RxCalParam("DeEmphasisInDB", "De-emphasis(dB)", "", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetDeEmphasisInDB", "Sets the deemphasis level in DB", "deEmpinInDB:double" })]
        void SetDeEmphasisInDB(double deEmpinInDB);
        /// <summary>
        /// The clock common mode offset pairs under "ClockOffset" with unit mV.
        /// </summary>
        [RxCalParam("ClockOffset", "ClockOffset", "mV", "Set")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetClockCommonModeOffset", "Sets the clock common mode offset", "dLevel:double" })]
        void SetClockCommonModeOffset(double dLevel);
        [RxCalParam("ClockOffset", "ClockOffset", "mV", "Get")]
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "GetCurrentClockCommonModeOffset", "Gets the current clock common mode offset", "dLevel:double" })]
        double GetCurrentClockCommonModeOffset(double dLevel);
        /// <summary>
        /// TrackEDPattern, TurnOnClock and TurnOnData are boolean switches with no matching getters
        /// in this interface.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "TrackEDPattern", "Enable or disable ED pattern tracking", "bTrack:bool" })]
        void TrackEDPattern(bool bTrack);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "TurnOnClock", "Turn on/off clock output", "bOn:bool" })]
        void TurnOnClock(bool bOn);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "TurnOnData", "Turn on/off data output", "bOn:bool" })]
        void TurnOnData(bool bOn);
        /// <summary>
        /// SetChannel selects the channel by integer, and this interface exposes no way to read
        /// back the current channel.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetChannel", "Sets BERT Channel to use", "channel:int" })]
        void SetChannel(int channel);
    }
}
