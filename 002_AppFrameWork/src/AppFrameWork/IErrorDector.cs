/*
 * Declares error detector control: pattern loading, clock multiplier, reset and result clearing,
 * and alignment and sync checks. It also covers bit, error and BER readout, run start and stop,
 * attenuation, run time, and an auto search that returns a string.
 */
namespace AppFrameWork
{
    public interface IErrorDector : IGenericIO
    {
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDLoadPattern", "Load ED pattern", "strPattern:string" })]
        void EDLoadPattern(string strPattern);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDSetClockMultiplier", "Set ED clock multiplier", "i:int" })]
        void EDSetClockMultiplier(int i);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDReset", "Reset ED" })]
        void EDReset();
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDClearResults", "Clear ED results" })]
        void EDClearResults();
        /// <summary>
        /// The bit count is offered as int or as double. An int tops out at 2,147,483,647, so any
        /// count above that fits only the double form.
        /// </summary>
        int EDGetNumberOfBits();
        double EDGetNumberOfBitsInDouble();
        void EDDelayCal();
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDAutoAligh", "Auto align ED" })]
        bool EDAutoAligh();
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDIsInSync", "Checks if ED is in sync" })]
        bool EDIsInSync();
        /// <summary>
        /// The error count is returned as a long, wider than the int bit count above.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDGetErrorCount", "Get ED error count" })]
        long EDGetErrorCount();
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDGetBER", "Get ED BER" })]
        double EDGetBER();
        /// <summary>
        /// EDRun takes a bool rather than pairing with a separate stop method.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "EDRun", "Calls upon ED to start Run" })]
        void EDRun(bool bRun);
        /// <summary>
        /// Attenuation is set through two methods, one in dB and one as a ratio, and neither
        /// carries RunScriptAttribute.
        /// </summary>
        void EDAttenuateInDB(double dAttenInDB);
        void EDAttenuateInRatio(double dAttenInRatio);
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "SetEDRunTime", "Set the run time for ED", "dTime:double" })]
        void SetEDRunTime(double dTime);
        /// <summary>
        /// EDAutoSearch takes an int timeout and a mode string and returns a string; the interface
        /// states no unit for the timeout.
        /// </summary>
        string EDAutoSearch(int timeout, string strmode);
    }
}
