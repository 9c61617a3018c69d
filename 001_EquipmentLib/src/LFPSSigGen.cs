/*
 * Supplies a signal generator object under the IBertScope and IGenericIO contracts, with only a
 * fixed type name and a few silent members filled in. The constructor, GetEquipmentTypeName,
 * FinalizeSetting, SetOutputLevel and SetOutputLevelInVolt return without throwing. Every other
 * member throws NotImplementedException, so callers using the interface can only rely on those
 * five without guarding against that exception. Connection and command I/O come from the
 * GenericVISA base, which this class leaves as inherited.
 */
using AppFrameWork;
using AppFrameWork.EquipmentLib;
using AppFrameWork.DebugConsole;
using System;

namespace EquipmentLib
{
    public class LFPSSigGen : GenericVISA, IBertScope, IGenericIO
    {
        /// <summary>
        /// The constructor adds nothing, so the termination character and timeout stay as the
        /// GenericVISA constructor sets them.
        /// </summary>
        public LFPSSigGen()
        {
            
        }

        /// <summary>
        /// Returns a fixed string equal to the class name.
        /// </summary>
        public override string GetEquipmentTypeName()
        {
            return "LFPSSigGen";
        }
        public void EnableSSC(bool bEnable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes without sending anything, so a setup sequence that ends by calling it runs
        /// through on this class.
        /// </summary>
        public void FinalizeSetting()
        {
            
        }

        /// <summary>
        /// Every getter from here down to GetDataRate throws NotImplementedException, so no jitter,
        /// level, emphasis or rate value can be read from this class.
        /// </summary>
        public double GetCurrentBuj()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentBujInUI()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            throw new NotImplementedException();
        }

        public double GetCurrentClockOutputLevel()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentCommonModeOffset()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentDeEmphasis()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentDeEmphasisInDB()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentExtSj()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentOutputLevel()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentOutputLevelInVolt()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentPMSj()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentPMSjFrequency()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentPreShoot()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentPreShootInDB()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentRj()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentRjInUI()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentSj()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentSj2()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentSj2InUI()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentSjFrequency()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentSjInterference()
        {
            throw new NotImplementedException();
        }

        public double GetCurrentSjInUI()
        {
            throw new NotImplementedException();
        }

        public double GetDataRate()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// From here on each member throws NotImplementedException, except the two output-level
        /// setters, which accept their value and ignore it.
        /// </summary>
        public void InjectError(int iErrorCount)
        {
            throw new NotImplementedException();
        }

        public void LoadPatternFile(string strFile)
        {
            throw new NotImplementedException();
        }

        public void SetBuj(double dBuj)
        {
            throw new NotImplementedException();
        }

        public void SetBujInUI(double dBuj)
        {
            throw new NotImplementedException();
        }

        public void SetChannel(int channel)
        {
            throw new NotImplementedException();
        }

        public void SetClockCommonModeOffset(double dLevel)
        {
            throw new NotImplementedException();
        }

        public void SetClockOutputLevel(double dLevel)
        {
            throw new NotImplementedException();
        }

        public void SetCommonModeOffset(double dOffset)
        {
            throw new NotImplementedException();
        }

        public void SetDataRate(double dDataRate)
        {
            throw new NotImplementedException();
        }

        public void SetDeEmphasis(double deEmpinPercent)
        {
            throw new NotImplementedException();
        }

        public void SetDeEmphasisInDB(double deEmpinInDB)
        {
            throw new NotImplementedException();
        }

        public void SetExtSj(double dSj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes the level and sends no command, so the call leaves the generator's output as it
        /// was.
        /// </summary>
        public void SetOutputLevel(double dLevel)
        {
        }

        /// <summary>
        /// Behaves like SetOutputLevel: the voltage is ignored and nothing is written.
        /// </summary>
        public void SetOutputLevelInVolt(double dLevel)
        {
        }

        public void SetPMSj(double dSjUI)
        {
            throw new NotImplementedException();
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
            throw new NotImplementedException();
        }

        public void SetPPM(double dPPM)
        {
            throw new NotImplementedException();
        }

        public void SetPreShoot(double dPreshootInPercent)
        {
            throw new NotImplementedException();
        }

        public void SetPreShootInDB(double dPreshootInDB)
        {
            throw new NotImplementedException();
        }

        public void SetRj(double dRj)
        {
            throw new NotImplementedException();
        }

        public void SetRjInUI(double dRj)
        {
            throw new NotImplementedException();
        }

        public void SetSj(double dSj)
        {
            throw new NotImplementedException();
        }

        public void SetSj2(double dSj)
        {
            throw new NotImplementedException();
        }

        public void SetSj2Frequency(double dSjFrequency)
        {
            throw new NotImplementedException();
        }

        public void SetSj2InUI(double dSj)
        {
            throw new NotImplementedException();
        }

        public void SetSjFrequency(double dSjFrequency)
        {
            throw new NotImplementedException();
        }

        public void SetSjInterference(double dInterference)
        {
            throw new NotImplementedException();
        }

        public void SetSjInterferenceFrequency(double dFrequency)
        {
            throw new NotImplementedException();
        }

        public void SetSjInUI(double dSj)
        {
            throw new NotImplementedException();
        }

        public void SetSSCDeviation(double dPPM)
        {
            throw new NotImplementedException();
        }

        public void SetSSCFrequency(double dFrequency)
        {
            throw new NotImplementedException();
        }

        public void SetSSCShape(string strShape)
        {
            throw new NotImplementedException();
        }

        public void TrackEDPattern(bool bTrack)
        {
            throw new NotImplementedException();
        }

        public void TurnOnClock(bool bOn)
        {
            throw new NotImplementedException();
        }

        public void TurnOnData(bool bOn)
        {
            throw new NotImplementedException();
        }

    }
}
