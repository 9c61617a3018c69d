/*
 * Plain data holder for one SigTest run: pass flag, preset method and name, two preshoot values
 * and a de-emphasis value.
 */
namespace PCIECEM6RxTestPlugin
{
    public class SigTestRunResult
    {
        public bool isPass { get; set; }
        public string PresetMethod { get; set; }
        public string Preset { get; set; }
        public double dPreshoot1 { get; set; }
        public double dPreshoot2 { get; set; }
        public double dDeemphasis { get; set; }
    } // End of Class SigTestRunResult
} // End of Namespace
