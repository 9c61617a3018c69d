/*
 * Serializable record of a Seasim outcome: eye height, eye width and optimized CTLE value, with
 * start and completion times kept as strings.
 */
using System;

namespace AppFrameWork.RemoteProxy
{
    [Serializable]
    public class SeasimResult
    {
        public SeasimResult()
        { }
        /// <summary>
        /// ResultType has no setter and returns this fixed label for every instance.
        /// </summary>
        private readonly string resEntry = "SeasimResult";
        public string ResultType { get {return resEntry; } }

        // specific to test type
        public double TestEyeHeight { get; set; }
        public double TestEyeWidth { get; set; }
        public double TestOptimzedCTLE { get; set; }

        public string TestCompletedDateTime { get; set; }
        public string TestStartdDateTime { get; set; }

    }
}
