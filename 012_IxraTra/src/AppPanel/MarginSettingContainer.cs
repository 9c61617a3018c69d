using System.Collections.Generic;
using System.Xml.Serialization;
using AppFrameWork;

namespace IxraTra.AppPanel
{
    /// <summary>
    /// this class is used to host the list of marging setting configured by user, 
    ///id :
    /// 
    /// testname + tag
    /// 
    /// MarginSet -- marginStart    , marginStepSize , maxError, marginStepCount
    /// </summary>
    public class MarginSettingContainer
    {
        /// <summary>
        /// This is an empty string by default.
        /// </summary>
        public string EncodeKey = "";

        public List<MarginConfiguration> listMarginConfiguration = new List<MarginConfiguration>();
    }

    /// <summary>
    /// specifies the margin setting based on SD and different test and conditions.
    /// </summary>
    public class MarginConfiguration
    {
        /// <summary>
        /// get the test name, 
        /// </summary>
        public string TestName
        {
            get
            {
                // The (object) cast compares by reference, so an overloaded == on TestNode is not
                // used; when a node is attached its name wins over the stored value.
                if ((object)TestNode != null)
                {
                    return TestNode.TestNodeName;
                }
                else
                    return mTestName;
            }
            // The stored name is still kept when TestNode is set, and it is what gets serialized
            // because TestNode is skipped.
            set { mTestName = value; }
        }

        /// <summary>
        /// get the Tag information, usually represent each configuration is associated with a unique test 
        /// and tag pair.
        /// </summary>
        public string TestTag
        {
            get
            {
                // This follows the same rule as TestName: a bound TestNode overrides the stored
                // tag, and the stored tag is the fallback.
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

        /// <summary>
        /// specify whether margin search could with different stress case.
        /// 
        /// for example : 
        /// LOWSD and HighSD, CJTPAT and SSPRQ are same and do not allow overlapping.
        /// </summary>
        public bool AllowOverLap = false;

        /// <summary>
        /// TestNode is not written to XML, so after loading it is null and TestName and TestTag
        /// return the stored strings.
        /// </summary>
        [XmlIgnore]
        public TestListObj.TestNode TestNode;

        /// <summary>
        /// This list has no initializer and stays null unless it is assigned or deserialized.
        /// </summary>
        public List<MarginSetting> listConfiguration;
        /// <summary>
        /// store the default setting for this test and 
        /// </summary>
        public MarginConfigDefault MarginDefaultConfig;
    }

    public class MarginSetting
    {
        public string Tag;
        public TestConditionsObj.ConditionIteration MarginCondition;
        /// <summary>
        /// store the default setting for this test and 
        /// </summary>
        public MarginConfigDefault MarginDefaultConfig;
    }

    public class MarginConfigDefault
    {
        /// <summary>
        /// store the default setting for this test and condition
        /// </summary>
        public string DefaultMarginStartValue = "";
        public string DefaultMarginStepSize = "";
        public string DefaultMaxMarginError = "";
        public string DefaultMarginStepCount = "";
        public string DefaultMarginTestDuration = "";
        /// <summary>
        /// The default values are kept as strings; they are not parsed or checked here.
        /// </summary>
        public string SearchMethod = "Linear";
        public string MaxErrorUnit = "";
        public string lMarginStepSizeUnit = "";
        public string JitterSettingUnit = "";
        public string TolType
        {
            get { return mTolType; }
            // An empty string is stored as "Absolute", so TolType never returns an empty string;
            // null is stored as given.
            set { if (value == "") { mTolType = "Absolute"; } else { mTolType = value; } }
        }
        private string mTolType = "Absolute";
    }

}
