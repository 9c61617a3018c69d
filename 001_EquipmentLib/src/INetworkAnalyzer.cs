/*
 * Declares the network analyzer contract on top of IGenericIO, with every member tagged
 * RunScript(true). Most members address the instrument by a channel string, often with a trace or
 * marker string as well. Settings arrive partly as strings and partly as doubles or bools, and
 * several members are overloaded with and without a trace or marker argument. Queries return raw
 * strings or doubles. SaveTraceData, CopyRemoteFileToLocal, SetRectilinearLimitLineSegment and
 * CaptureScreenshot also return a string.
 */
using AppFrameWork;

namespace EquipmentLib
{
    public interface INetworkAnalyzer : IGenericIO
    {
        /// <summary>
        /// CaptureTrace returns the channel's result as a string, so any parsing into numbers is
        /// left to the caller.
        /// </summary>
        [RunScript(true)]
        string CaptureTrace(string strChannel);

        [RunScript(true)]
        void PresetSetup();

        /// <summary>
        /// NARunStop, NARunSingle and NARunContinue each take only a channel string, with no trace
        /// argument.
        /// </summary>
        [RunScript(true)]
        void NARunStop(string strChannel);

        [RunScript(true)]
        void NARunSingle(string strChannel);

        [RunScript(true)]
        void NARunContinue(string strChannel);

        /// <summary>
        /// Count setters take the count as text, for example strNumOfTrace as "4", so an
        /// implementation must convert or forward it as a string.
        /// </summary>
        [RunScript(true)]
        void SetNumOfTrace(string strChannel, string strNumOfTrace);

        [RunScript(true)]
        void SetNumOfChannel(string strNumOfChannel);

        [RunScript(true)]
        void SetChannelDisplay(string strDisplay);

        [RunScript(true)]
        void SetTraceDisplay(string strChannel, string strDisplay);

        [RunScript(true)]
        void SetActiveChannel(string strChannel);

        [RunScript(true)]
        void SetActiveTrace(string strChannel, string strTrace);

        [RunScript(true)]
        void SetTrace2PairDifferentialParameter(string strChannel, string strTrace, string strDifferentialParameter);

        [RunScript(true)]
        void SetNABalanceType(string strChannel, string strTrace, string strParameter);

        [RunScript(true)]
        void SetChannelDisplayMax(string strChannel, bool bMax);

        [RunScript(true)]
        void SetTraceDisplayMax(string strChannel, string strTrace, bool bMax);

        /// <summary>
        /// Start and stop frequency are passed as strings here, and GetStartFrequency and
        /// GetStopFrequency also return strings rather than numbers.
        /// </summary>
        [RunScript(true)]
        void SetStartFrequency(string strChannel, string strStartFequency);

        [RunScript(true)]
        void SetStopFrequency(string strChannel, string strStopFrequency);

        [RunScript(true)]
        void SetPoints(string strChannel, string strPoints);

        [RunScript(true)]
        void SetTraceFormat(string strChannel, string strTrace, string strFormat);

        /// <summary>
        /// Set Scale of YAxis
        /// </summary>
        [RunScript(true)]
        void SetTraceYScale(string strChannel, string strTrace, string strScale);

        /// <summary>
        /// Set Position of YAxis
        /// </summary>
        [RunScript(true)]
        void SetTraceYPosition(string strChannel, string strTrace, string strPosition);

        [RunScript(true)]
        void SetTraceParameter(string strChannel, string strTrace, string strParameter);

        [RunScript(true)]
        void SetIFBandwidth(string strChannel, string strHertz);

        /// <summary>
        /// Markers are named by string throughout. SetActiveMarker takes its state as text, while
        /// GetMarkerX and GetMarkerY return doubles, so markers are configured with text but read
        /// back as numbers.
        /// </summary>
        [RunScript(true)]
        void SetActiveMarker(string strChannel, string strMarker, string strState);

        [RunScript(true)]
        void SetMarkerSearchMode(string strChannel, string strMarkerNo, string strMode);

        /// <summary>
        /// Get Marker Value
        /// </summary>
        [RunScript(true)]
        double GetMarkerY(string strChannel, string strMarker);

        /// <summary>
        /// Set Marker Search Target
        /// </summary>
        [RunScript(true)]
        void SetMarkerSearchTarget(string strChannel, double dValue);

        /// <summary>
        /// Get Marker Value of X-Axis
        /// </summary>
        [RunScript(true)]
        double GetMarkerX(string strChannel, string strMarker);

        /// <summary>
        /// Port impedance conversion function
        /// </summary>
        [RunScript(true)]
        void SetPortZConvert(string strChannel, string strPort, double dValue);
        /// <summary>
        /// SetActivePortZConvert takes a mode string for the whole channel, while SetPortZConvert
        /// above takes a port and a double. SetPower likewise takes a channel, a port and a double.
        /// </summary>
        [RunScript(true)]
        void SetActivePortZConvert(string strChannel, string strMode);
        [RunScript(true)]
        void SetPower(string strChannel, string strPort, double dValue);

        /// <summary>
        /// Set a reference value of the Y-Axis.
        /// </summary>
        [RunScript(true)]
        void SetTraceYReference(string strChannel, string strTrace, double dValue);

        [RunScript(true)]
        void SetTimeDomainResponse(string strChannel, string strResponse);

        /// <summary>
        /// SaveSNP takes the path and file name separately and returns nothing, whereas
        /// SaveTraceData takes a single file name and returns a string.
        /// </summary>
        [RunScript(true)]
        void SaveSNP(string strPath, string strFilename);
        
        [RunScript(true)]
        string SaveTraceData(string strFilename);

        /// <summary>
        /// SetMarkerSearchStart and SetMarkerSearchStop each have two overloads: one takes only the
        /// channel, and the other also names a marker by strMarkerNo. Both forms take the value as
        /// a double.
        /// </summary>
        [RunScript(true)]
        void SetMarkerSearchStart(string strChannel, double dValue);

        [RunScript(true)]
        void SetMarkerSearchStart(string strChannel, string strMarkerNo, double dValue);

        [RunScript(true)]
        void SetMarkerSearchStop(string strChannel, double dValue);

        [RunScript(true)]
        void SetMarkerSearchStop(string strChannel, string strMarkerNo, double dValue);

        [RunScript(true)]
        void SetMarkerSearchRangeStatus(string strChannel, bool bStatus);

        [RunScript(true)]
        string CopyRemoteFileToLocal(string strSourceFileName, string strDestinationFile);

        /// <summary>
        /// Every bound of one limit-line segment is passed as a string: its type, start and stop
        /// frequency, plus Y1 and Y2. The call returns a string.
        /// </summary>
        [RunScript(true)]
        string SetRectilinearLimitLineSegment(string strChannel, string strType, string strStartFreq, string strStopFreq, string strY1, string strY2);

        /// <summary>
        /// The limit-line display state, enable and fail-query members each have a channel-only
        /// overload and a channel-plus-trace overload. GetLimitTestFail returns a string in both
        /// forms.
        /// </summary>
        [RunScript(true)]
        void SetLimitLineDisplayState(string strChannel, string strState);

        [RunScript(true)]
        void SetLimitLineDisplayState(string strChannel, string strTrace, string strState);

        [RunScript(true)]
        string CaptureScreenshot(string strFileName);

        /// <summary>
        /// Time display start and stop take doubles, unlike the string-valued frequency setters.
        /// </summary>
        [RunScript(true)]
        void SetTimeDisplayStart(string strChannel, double dValue);

        [RunScript(true)]
        void SetTimeDisplayStop(string strChannel, double dValue);

        [RunScript(true)]
        void AbortCalibration(string strChannel);

        /// <summary>
        /// GetTraceYScale returns a double, while SetTraceYScale takes a string, so a read value
        /// must be formatted before it is written back.
        /// </summary>
        [RunScript(true)]
        double GetTraceYScale(string strChannel, string strTrace);

        [RunScript(true)]
        string GetLimitTestFail(string strChannel);

        [RunScript(true)]
        string GetLimitTestFail(string strChannel, string strTrace);

        [RunScript(true)]
        void EnableLimitLine(string strChannel,string strState);

        [RunScript(true)]
        void EnableLimitLine(string strChannel, string strTrace, string strState);

        [RunScript(true)]
        string GetStartFrequency(string strChannel);

        [RunScript(true)]
        string GetStopFrequency(string strChannel);

        /// <summary>
        /// SavePreset and LoadPreset take a single file string each, while PresetSetup takes no
        /// argument.
        /// </summary>
        [RunScript(true)]
        void SavePreset(string strFile);

        [RunScript(true)]
        void LoadPreset(string strFile);

        /// <summary>
        /// Sweep delay is set per channel, with the time as a double in SetSweepDelay and on or off
        /// as a bool in EnableSweepDelay.
        /// </summary>
        [RunScript(true)]
        void SetSweepDelay(string strChannel, double dTime);

        [RunScript(true)]
        void EnableSweepDelay(string strChannel, bool bStatus);

        /// <summary>
        /// TurnDisplayAllMarkerState and TurnAllMarkerState take only a channel and a state string,
        /// with no marker argument.
        /// </summary>
        [RunScript(true)]
        void TurnDisplayAllMarkerState(string strChannel, string strState);

        [RunScript(true)]
        void TurnAllMarkerState(string strChannel, string strState);

        [RunScript(true)]
        void SetMarkerPeakSearchThreshold(string strChannel, string strValue);

        [RunScript(true)]
        void SetMarkerPeakSearch(string strChannle, string strChar);

        [RunScript(true)]
        void SetMarkerX(string strChannel, string strMarker, string strValue);

        [RunScript(true)]
        void SetMarkerY(string strChannel, string strMarker, string strValue);

        [RunScript(true)]
        void SetBalanceOn(string strChannel, string strTrace, string strValue);

        [RunScript(true)]
        string GetSavedFilePath();

        [RunScript(true)]
        void ExcuteMarkerSearch(string strChannel, string strMarker);

        /// <summary>
        /// Each gating member takes a channel, a trace and one string value: the status, start
        /// time, stop time, type or shape.
        /// </summary>
        [RunScript(true)]
        void EnableGatingFunction(string strChannel, string strTrace, string strStatus);

        [RunScript(true)]
        void SetGatingStartTime(string strChannel, string strTrace, string strStartTime);

        [RunScript(true)]
        void SetGatingStopTime(string strChannel, string strTrace, string strStopTime);

        [RunScript(true)]
        void SetGatingType(string strChannel, string strTrace, string strType);

        [RunScript(true)]
        void SetGatingShape(string strChannel, string strTrace, string strType);

        /// <summary>
        /// SetTraceDataToMemory takes only the channel and trace. The two display toggles below add
        /// a status string for the same channel and trace pair.
        /// </summary>
        [RunScript(true)]
        void SetTraceDataToMemory(string strChannel, string strTrace);

        [RunScript(true)]
        void TurnOnTraceDataDisplay(string strChannel, string strTrace, string strStatus);

        [RunScript(true)]
        void TurnOnTraceMemoryDisplay(string strChannel, string strTrace, string strStatus);

        /// <summary>
        /// The three members with a model prefix add trace and marker arguments to the marker
        /// search. Their ExcuteMarkerSearch variant also takes a mode string that the plain
        /// ExcuteMarkerSearch lacks.
        /// </summary>
        [RunScript(true)]
        void E5080BSetMarkToSearchUserSetting(string strChannel, string strTrace, string strMarker, string strUserNo);

        [RunScript(true)]
        void E5080BEnableMarkerSearch(string strChannel, string strTrace, string strMarker, string strStatus);

        [RunScript(true)]
        void E5080BExcuteMarkerSearch(string strChannel, string strMarker, string strMode);

        /// <summary>
        /// IsCalSetExist returns a bool, so a caller can check a cal set name before passing it to
        /// ApplyCalSetToChannel.
        /// </summary>
        [RunScript(true)]
        bool IsCalSetExist(string CalSetName);

        [RunScript(true)]
        void ApplyCalSetToChannel(string Channel, string CalSetName);

        /// <summary>
        /// SetTimeout is the only member here taking an int, and it has no channel argument.
        /// </summary>
        [RunScript(true)]
        void SetTimeout(int nTimeOut);
    }
}
