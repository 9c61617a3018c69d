/*
 * Serializable record of a signal test outcome. It holds the test type, de-emphasis, two preshoot
 * values, a pass flag, preset or process-template details, and start and completion times as
 * strings.
 */
using System;

namespace AppFrameWork.RemoteProxy
{
    [Serializable]
    public class SigTestResult
    {
        public SigTestResult()
        { }
        
        public string ResultType { get {return resEntry; } }
        /// <summary>
        /// The field initializer runs at construction, so ResultType returns this text even though
        /// the property is declared above it.
        /// </summary>
        private readonly string resEntry = "SigTestResult";

        public string TestType { get; set; }
        public double Deemphasis { get; set; }
        public double Preshoot2 { get; set; }
        public double Preshoot1 { get; set; }
        public bool result { get; set; }

        public string Preset { get; set; }
        public string PresetProcessType { get; set; } // this is to keep track of preset/process-template test type only.
        public string ProcessTemplate { get; set; }

        public string TestCompletedDateTime { get; set; }
        public string TestStartdDateTime { get; set; }

    } //end class 
} //end namespace
