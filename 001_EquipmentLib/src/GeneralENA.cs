/*
 * Drives a network analyzer by building SCPI command strings from the channel, trace, marker and
 * port arguments and sending them through the inherited WriteCmd and Query. Most setters write one
 * command and then send the ":SYST:ERR?" query, whose reply is discarded, so each setting costs a
 * second round trip to the instrument. Many virtual methods send only that error query or return a
 * fixed value, and a subclass can override them with instrument-specific commands. The non-virtual
 * members GetFilePath, SetTraceDisplay and GetTraceYScale keep one behavior for every subclass.
 * Numeric arguments and replies are converted with the invariant culture, while string arguments
 * are pasted into the command as given.
 */
using System.Linq;
using System.Globalization;
using AppFrameWork;

namespace EquipmentLib
{
    /// <summary>
    /// Subclass of the Equipment class.  This driver should work with Agilent, Anritsu, and Rhode Schwarz Network Analyzers.
    /// </summary>
    public class GeneralENA : AppFrameWork.TestEquipmentObj.Equipment, INetworkAnalyzer, IGenericIO
    {
        /// <summary>
        /// Returns an empty string without contacting the instrument.
        /// </summary>
        public override string GetSavedFilePath()
        {
            return "";
        }
        /// <summary>
        /// Virtual and returns an empty string; no trace command is sent here.
        /// </summary>
        public virtual string CaptureTrace(string strChannel)
        {
            return "";
        }
        public override string GetEquipmentTypeName()
        {
            return "GeneralENA";
        }
        /// <summary>
        /// The empty result here feeds GetFilePath, so a subclass that overrides this also changes
        /// the trace folder.
        /// </summary>
        public virtual string GetName()
        {
            return "";
        }
        /// <summary>
        /// Builds the local trace folder from GetName(); with the base GetName() returning "" the
        /// path becomes "C:\BRIVATRA\\Traces" with an empty segment.
        /// </summary>
        public string GetFilePath()
        {
            // For example, if GetName returns "NA1", the result is "C:\BRIVATRA\NA1\Traces".
            return "C:\\BRIVATRA\\" + GetName() + "\\Traces";
        }
        public virtual void NARunSingle(string strChannel)
        {
            // Continuous triggering is switched off first so that the following :INIT starts one
            // sweep and the channel then holds; for channel "1" this sends ":INITiate1:CONTinuous
            // 0" and then ":INIT1".
            WriteCmd(":INITiate" + strChannel + ":CONTinuous 0");
            WriteCmd(":INIT" + strChannel);
        }
        public virtual void NARunStop(string strChannel)
        {
            // Sends only the continuous-off command, without :INIT, so no new sweep is started.
            WriteCmd(":INITiate" + strChannel + ":CONTinuous 0");
        }
        public virtual void NARunContinue(string strChannel)
        {
            // Restores free-running sweeps; nothing is queried afterwards.
            WriteCmd(":INITiate" + strChannel + ":CONTinuous 1");
        }
        public virtual void SetNumOfTrace(string strChannel, string strTraceNumber)
        {
            // The count is sent as text, so channel "1" and count "4" give
            // ":CALCulate1:PARameter:COUNt 4"; the error query that follows is read but not
            // checked.
            WriteCmd(":CALCulate" + strChannel + ":PARameter:COUNt " + strTraceNumber);
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// Empty body: no command and no error query are sent.
        /// </summary>
        public virtual void SetNumOfChannel(string strNumOfChannel)
        {
        }
        public virtual void SetChannelDisplay(string strDisplay)
        {
            // The split layout string applies to the whole display, so no channel number is
            // inserted.
            WriteCmd(":DISPlay:SPLit " + strDisplay);
            Query(":SYST:ERR?");
        }
        public void SetTraceDisplay(string strChannel, string strDisplay)
        {
            // Same layout syntax as SetChannelDisplay, but applied inside one channel window; this
            // method is not virtual.
            WriteCmd(":DISPlay:WINDow" + strChannel + ":SPLit " + strDisplay);
            Query(":SYST:ERR?");
        }
        public virtual void SetActiveChannel(string strChannel)
        {
            // The channel number is used as the window number, so channel "2" activates
            // ":DISPlay:WINDow2".
            WriteCmd(":DISPlay:WINDow" + strChannel + ":ACTivate");
            Query(":SYST:ERR?");
        }
        public virtual void SetActiveTrace(string strChannel, string strTrace)
        {
            // Channel "1" and trace "3" give ":CALCulate1:PARameter3:SELect".
            WriteCmd(":CALCulate" + strChannel + ":PARameter" + strTrace + ":SELect");
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// Empty body: nothing is sent, and the same holds for the balance-type and
        /// maximize-display setters that follow.
        /// </summary>
        public virtual void SetTrace2PairDifferentialParameter(string strChannel, string strTrace, string strDifferentialParameter)
        {
        }
        public virtual void SetNABalanceType(string strChannel, string strTrace, string strParameter)
        {
        }
        public virtual void SetChannelDisplayMax(string strChannel, bool bMax)
        {
        }
        public virtual void SetTraceDisplayMax(string strChannel, string strTrace, bool bMax)
        {
        }
        public virtual void SetStartFrequency(string strChannel, string strStartFequency)
        {
            // The frequency is passed as the caller's string, so its units and notation reach the
            // instrument unchanged; for example, "1" and "1E9" give ":SENS1:FREQ:STAR 1E9".
            WriteCmd(":SENS" + strChannel + ":FREQ:STAR " + strStartFequency);
            Query(":SYST:ERR?");
        }
        public virtual void SetStopFrequency(string strChannel, string strStopFrequency)
        {
            WriteCmd(":SENS" + strChannel + ":FREQ:STOP " + strStopFrequency);
            Query(":SYST:ERR?");
        }
        public virtual void SetPoints(string strChannel, string strPoints)
        {
            // The point count is sent as text without any range check.
            WriteCmd(":SENS" + strChannel + ":SWE:POIN " + strPoints);
            Query(":SYST:ERR?");
        }
        public virtual void SetTraceFormat(string strChanel, string strTrace, string strFormat)
        {
            // The format keyword is appended after a space to the selected channel and trace
            // parameter.
            WriteCmd(":CALCulate" + strChanel + ":PARameter" + strTrace + ":FORMat " + strFormat);
            Query(":SYST:ERR?");
        }
        public virtual void SetTraceYScale(string strChannel, string strTrace, string strScale)
        {
            // PDIV sets the scale per vertical division of the given window trace.
            WriteCmd(":DISP:WIND" + strChannel + ":TRAC" + strTrace + ":Y:PDIV " + strScale);
            Query(":SYST:ERR?");
        }
        public virtual void SetTraceYPosition(string strChannel, string strTrace, string strPosition)
        {
            // RPOS sets which graticule line the reference value sits on, using the same window
            // and trace addressing as the scale.
            WriteCmd(":DISP:WIND" + strChannel + ":TRAC" + strTrace + ":Y:RPOS " + strPosition);
            Query(":SYST:ERR?");
        }
        public virtual void SetTraceParameter(string strChannel, string strTrace, string strParameter)
        {
            // Channel "1", trace "2" and parameter "S21" give ":CALC1:PAR2:DEF S21".
            WriteCmd(":CALC" + strChannel + ":PAR" + strTrace + ":DEF " + strParameter);
            Query(":SYST:ERR?");
        }
        public virtual void SetIFBandwidth(string strChannel, string strHertz)
        {
            // The bandwidth string is sent as given; for example, "1000" gives ":SENS1:BAND 1000".
            WriteCmd(":SENS" + strChannel + ":BAND " + strHertz);
            Query(":SYST:ERR?");
        }
        public virtual void SetActiveMarker(string strChannel, string strMarker, string strState)
        {
            // The state is appended after a space, so marker "1" with "ON" gives ":CALC1:MARK1
            // ON".
            WriteCmd(":CALC" + strChannel + ":MARK" + strMarker + " " + strState);
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerSearchMode(string strChannel, string strMarkerNo, string strMode)
        {
            // Only the error query is sent; strMode does not reach the instrument.
            Query(":SYST:ERR?");
        }
        public virtual double GetMarkerY(string strChannel, string strMarker)
        {
            // Returns this fixed value without querying the instrument.
            return 9e+36;
        }
        public virtual void SetMarkerSearchTarget(string strChannel, double dValue)
        {
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// double.Parse uses the invariant culture, so a reply such as "1.5E+09" parses the same on
        /// every machine regardless of its decimal separator.
        /// </summary>
        public virtual double GetMarkerX(string strChannel, string strMarker)
        {
            // For example, channel "1" and marker "2" send ":CALC1:MARK2:X?"; a reply that is not
            // a number makes double.Parse throw a FormatException.
            return double.Parse(Query(":CALC" + strChannel + ":MARK" + strMarker + ":X?"), CultureInfo.InvariantCulture);
        }
        public virtual void SetPortZConvert(string strChannel, string strPort, double dValue)
        {
            // The port and impedance value are not sent; only the error query goes out.
            Query(":SYST:ERR?");
        }
        public virtual void SetActivePortZConvert(string strChannel, string strMode)
        {
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// dValue is formatted with the invariant culture, so the instrument always receives "-10.5"
        /// rather than "-10,5".
        /// </summary>
        public virtual void SetPower(string strChannel, string strPort, double dValue)
        {
            // Channel "1", port "2" and -10.5 give ":SOUR1:POW:PORT2 -10.5".
            WriteCmd(":SOUR" + strChannel + ":POW:PORT" + strPort + " " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }
        public virtual void SetTraceYReference(string strChannel, string strTrace, double dValue)
        {
            // RLEV sets the reference level, using the same invariant formatting as SetPower.
            WriteCmd(":DISP:WIND" + strChannel + ":TRAC" + strTrace + ":Y:RLEV " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }
        public virtual void SetTimeDomainResponse(string strChannel, string strResponse)
        {
            Query(":SYST:ERR?");
        }
        public virtual void PresetSetup()
        {
            // Sends only the error query; no preset command is issued here.
            Query(":SYST:ERR?");
        }
        public virtual void SaveSNP(string strPath, string strFilename)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerSearchStart(string strChannel, double dValue)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerSearchStop(string strChannel, double dValue)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerSearchRangeStatus(string strChannel, bool bStatus)
        {
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// Copies a file from the network analyzer to the control computer.
        /// </summary>
        /// <param name="strSourceFileName">File to be copied including the network analyzer directory structure.</param>
        /// <param name="strDestinationFile">File and directory where the file will be saved on the control computer.</param>
        /// <returns>Returnst the copied file.</returns>
		public virtual string CopyRemoteFileToLocal(string strSourceFileName, string strDestinationFile)
        {
            // Only the error query is sent, and an empty string is returned whatever the arguments
            // are.
            Query(":SYST:ERR?");
            return "";
        }
        /// <summary>
        /// Sets the limit tests rectilinear limit segments
        /// </summary>
        /// <param name="strChannel">Network Analyzer Channel</param>
        /// <param name="strType">the type of limit segment.  Absolute, ripple, slope, Limit type: {POINt}={Respond}={Stimulus},{Upper Limit},{Lower Limit}[=<BD|BG|FD>={Count},{Start Stimulus},{Stop Stimulus}][=<T|P>]</param>
        /// <param name="strStartFreq">Start frequency.</param>
        /// <param name="strStopFreq">Stop freqency</param>
        /// <param name="strY1">y min</param>
        /// <param name="strY2">ymax</param>
        /// <returns>Returns the query from set up, this should always be blank.</returns>
        public virtual string SetRectilinearLimitLineSegment(string strChannel, string strType, string strStartFreq, string strStopFreq, string strY1, string strY2)
        {
            // Returns an empty string after the error query; none of the segment arguments are
            // sent.
            Query(":SYST:ERR?");
            return "";
        }
        /// <summary>
        /// Turns limit line testing
        /// </summary>
        /// <param name="strChannel">Network Analyzer Channel</param>
        /// <param name="strState">on or off</param>
        public virtual void SetLimitLineDisplayState(string strChannel, string strState)
        {
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// Turns limit line testing
        /// </summary>
        /// <param name="strChannel">Network Analyzer Channel</param>
        /// <param name="strTrace">Trace letter on network analyzer, using letter to make setting up trace simpler.  Letters need to increment alphabetically for traces to increment properly.</param>
        /// <param name="strState">on or off</param>
        public virtual void SetLimitLineDisplayState(string strChannel, string strTrace, string strState)
        {
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// Grabs a screen shot from the network analyzer.
        /// </summary>
        public virtual string CaptureScreenshot(string strFileName)
        {
			// Returns the reply to the error query; strFileName is not sent to the instrument.
			return Query(":SYST:ERR?");
        }
        public virtual void SetTimeDisplayStart(string strChannel, double dValue)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetTimeDisplayStop(string strChannel, double dValue)
        {
            Query(":SYST:ERR?");
        }
        public virtual void AbortCalibration(string strChannel)
        {
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// Not virtual, so subclasses cannot replace this query; the reply is parsed with the
        /// invariant culture.
        /// </summary>
        public double GetTraceYScale(string strChannel, string strTrace)
        {
            // For example, a reply of "10" returns 10.0; the reply must be numeric, or
            // double.Parse throws.
            return double.Parse(Query(":DISP:WIND" + strChannel + ":TRAC" + strTrace + ":Y:PDIV?"), CultureInfo.InvariantCulture);
        }
        public virtual string GetLimitTestFail(string strChannel)
         {
             // Returns the error-query reply as the result text.
             return Query(":SYST:ERR?");
         }
         public virtual string GetLimitTestFail(string strChannel, string strTrace)
         {
             return Query(":SYST:ERR?");
         }
         public virtual void EnableLimitLine(string strChannel, string strState)
         {
             Query(":SYST:ERR?");
         }
         public virtual void EnableLimitLine(string strChannel, string strTrace, string strState)
         {
             Query(":SYST:ERR?");
         }
        public virtual string GetStartFrequency(string strChannel)
        {
            // Returns the error-query reply as text; no frequency query is sent, and the same
            // applies to GetStopFrequency.
            return Query(":SYST:ERR?");
        }
        public virtual string GetStopFrequency(string strChannel)
        {
            return Query(":SYST:ERR?");
        }
        public virtual void SetSweepDelay(string strChannel, double dTime)
        {
            Query(":SYST:ERR?");
        }
        public virtual void EnableSweepDelay(string strChannel, bool bStatus)
        {
            Query(":SYST:ERR?");
        }
        public virtual void TurnDisplayAllMarkerState(string strChannel, string strState)
         {
             Query(":SYST:ERR?");
         }
        public virtual void TurnAllMarkerState(string strChannel, string strState)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerPeakSearchThreshold(string strChannel, string strValue)
        {
            Query(":SYST:ERR?");
        }       
         public virtual void SetMarkerPeakSearch(string strChannle, string strChar)
        {
            Query(":SYST:ERR?");
        }
        /// <summary>
        /// This two-argument overload sends only the error query, while the three-argument
        /// SetMarkerX below writes the marker position.
        /// </summary>
        public virtual void SetMarkerX(string strChannel, string strValue)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerY(string strChannel, string strMarker, string strValue)
        {
			 // Channel "1", marker "2" and value "-3" give ":CALC1:MARK2:Y -3".
			 WriteCmd(":CALC"+strChannel+":MARK"+strMarker+":Y "+ strValue);
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerX(string strChannel, string strMarker, string strValue)
        {
			// Channel "1", marker "1" and "2E9" give ":CALC1:MARK1:X 2E9".
			WriteCmd(":CALC" + strChannel + ":MARK" + strMarker + ":X " + strValue);
			Query(":SYST:ERR?");
        }
        public virtual void SetBalanceOn(string strChannel, string strTrace, string strValue)
         {
             Query(":SYST:ERR?");
         }
        public virtual string SaveTraceData(string strFileName)
        {
            return Query(":SYST:ERR?");
        }
        /// <summary>
        /// These marker-numbered search-range overloads, like the channel-only ones above, send
        /// only the error query.
        /// </summary>
        public virtual void SetMarkerSearchStart(string strChannel, string strMarkerNo, double dValue)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetMarkerSearchStop(string strChannel, string strMarkerNo, double dValue)
        {
            Query(":SYST:ERR?");
        }
        public virtual void ExcuteMarkerSearch(string strChannel, string strMarker)
        {
            Query(":SYST:ERR?");
        }
        public virtual void EnableGatingFunction(string strChannel, string strTrace, string strStatus)
        {
            // The gating setters from here through the memory-display methods send only the error
            // query and ignore their arguments.
            Query(":SYST:ERR?");
        }
        public virtual void SetGatingStartTime(string strChannel, string strTrace, string strStartTime)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetGatingStopTime(string strChannel, string strTrace, string strStopTime)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetGatingType(string strChannel, string strTrace, string strType)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetGatingShape(string strChannel, string strTrace, string strType)
        {
            Query(":SYST:ERR?");
        }
        public virtual void SetTraceDataToMemory(string strChannel, string strTrace)
        {
            Query(":SYST:ERR?");
        }
        public virtual void TurnOnTraceDataDisplay(string strChannel, string strTrace, string strStatus)
        {
            Query(":SYST:ERR?");
        }
        public virtual void TurnOnTraceMemoryDisplay(string strChannel, string strTrace, string strStatus)
        {
            Query(":SYST:ERR?");
        }
        public virtual void E5080BSetMarkToSearchUserSetting(string strChannel, string strTrace, string strMarker, string strUserNo)
        {
            // The marker-search methods with this name prefix send only the error query.
            Query(":SYST:ERR?");
        }
        public virtual void E5080BEnableMarkerSearch(string strChannel, string strTrace, string strMarker, string strStatus)
        {
            Query(":SYST:ERR?");
        }
        public virtual void E5080BExcuteMarkerSearch(string strChannel, string strMarker, string strMode)
        {
            Query(":SYST:ERR?");
        }
        public virtual void ApplyCalSetToChannel(string Channel, string CalSetName)
        {
            // Only the error query is sent, so no calibration set is applied here.
            Query(":SYST:ERR?");
        }
        public virtual bool IsCalSetExist(string CalSetName)
        {
            Query(":SYST:ERR?");
            // Returns false after the error query, so through this class every calibration set
            // reads as absent.
            return false;
        }
        public virtual void SetTimeout(int nTimeOut)
        {
            // Stores the value in the inherited Timeout property without sending anything to the
            // instrument.
            this.Timeout = nTimeOut;
        }
    }
}
