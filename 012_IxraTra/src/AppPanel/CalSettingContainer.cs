using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxraTra.AppPanel
{
    /// <summary>
    /// Hosts the calibration settings configured by the user in the calibration panel (MyCalPanel),
    /// one CalConfiguration per test (test name + tag); saved as CalSettings.xml.
    /// </summary>
    public class CalSettingContainer
    {
        /// <summary>
        /// This is an empty string by default.
        /// </summary>
        public string EncodeKey = "";

        public List<CalConfiguration> listCalConfiguration = new List<CalConfiguration>();
    }

    /// <summary>
    /// Calibration settings of one test: its defaults and the per-condition overrides.
    /// </summary>
    public class CalConfiguration
    {
        /// <summary>
        /// The attached TestNode's name wins over the stored value.
        /// </summary>
        public string TestName
        {
            get
            {
                if ((object)TestNode != null)
                {
                    return TestNode.TestNodeName;
                }
                else
                    return mTestName;
            }
            set { mTestName = value; }
        }

        /// <summary>
        /// The attached TestNode's tag wins over the stored value.
        /// </summary>
        public string TestTag
        {
            get
            {
                if ((object)TestNode != null)
                {
                    return TestNode.Tag;
                }
                else
                    return mTag;
            }
            set { mTag = value; }
        }

        private string mTestName = "";

        private string mTag = "";

        public bool AllowOverLap = false;

        /// <summary>
        /// Not written to XML; resolved again from TestTag after loading.
        /// </summary>
        [XmlIgnore]
        public TestListObj.TestNode TestNode;

        public List<CalSetting> listConfiguration;

        /// <summary>
        /// store the default setting for this test
        /// </summary>
        public CalConfigDefault CalDefaultConfig;
    }

    /// <summary>
    /// Calibration setting of one test condition.
    /// </summary>
    public class CalSetting
    {
        public string Tag;
        public TestConditionsObj.ConditionIteration CalCondition;
        /// <summary>
        /// store the default setting for this test and condition
        /// </summary>
        public CalConfigDefault CalDefaultConfig;
    }

    public class CalConfigDefault
    {
        /// <summary>
        /// The values are kept as strings, as entered in DlgCalDefinition.
        /// </summary>
        public string DefaultCalInput = "";
        public string DefaultControlGain = "";
        public string DefaultErrorTolerance = "";
        public string DefaultTargetValue = "";
        public string DefaultMinLimit = "";
        public string DefaultMaxLimit = "";
        public string Unit = "";
        public string CalMethod = "";
        public string BERTSettingUnit = "";
        public string TolType = "";
    }
}
