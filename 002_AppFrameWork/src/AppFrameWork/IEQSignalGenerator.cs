/*
 * Declares equalizer signal generator controls, every member marked RunScriptAttribute(true). It
 * covers pre-shoot and de-emphasis in percent and in dB, output level in volts and by
 * SetEQOutputLevel, offset, data rate, preset load and save, and a finalize call.
 */
namespace AppFrameWork
{
    public interface IEQSignalGenerator : IGenericIO
    {
        [RunScriptAttribute(true)]
        double GetEQPreShoot();
        [RunScriptAttribute(true)]
        void SetEQPreShoot(double dPreshootInPercent);
        [RunScriptAttribute(true)]
        double GetEQDeEmphasis();
        [RunScriptAttribute(true)]
        void SetEQDeEmphasis(double deEmpinPercent);
        /// <summary>
        /// FinalizeEQSetting takes no arguments and sits beside the setters; the interface itself
        /// does not say which setters it depends on.
        /// </summary>
        [RunScriptAttribute(true)]
        void FinalizeEQSetting();
        [RunScriptAttribute(true)]
        double GetEQPreShootInDB();
        [RunScriptAttribute(true)]
        void SetEQPreShootInDB(double dPreshootInDB);
        [RunScriptAttribute(true)]
        double GetEQDeEmphasisInDB();
        [RunScriptAttribute(true)]
        void SetEQDeEmphasisInDB(double deEmpinDB);
        /// <summary>
        /// The output level is set in volts here; SetEQOutputLevel below has no unit stated by the
        /// interface.
        /// </summary>
        [RunScriptAttribute(true)]
        void SetEQOutputLevelInVolt(double dLevel);
        [RunScriptAttribute(true)]
        double GetEQOutputLevelInVolt();
        [RunScriptAttribute(true)]
        void SetEQOutputLevel(double dLevel);
        [RunScriptAttribute(true)]
        double GetEQOutputLevel();
        [RunScriptAttribute(true)]
        void SetEQOffset(double dOffset);
        [RunScriptAttribute(true)]
        double GetEQOffset();
        /// <summary>
        /// The data rate has only a setter; no EQ data rate getter is declared.
        /// </summary>
        [RunScriptAttribute(true)]
        void SetEQDataRate(double dDataRate);
        [RunScriptAttribute(true)]
        void LoadEQPreset(string strFile);
        [RunScriptAttribute(true)]
        void SaveEQPreset(string strFile);
    }


}
