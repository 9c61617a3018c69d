/*
 * Defines the framework's shared enumerations for panels, property and field types, units,
 * licensing, triggers, test results and sequence state. Several enums give one value two names,
 * for instance Report = REPORT, and those aliases are interchangeable in code.
 */
namespace AppFrameWork
{
    public enum PanelType
    {
        PRE_REQUISITE,
        INSTRUMENT,
        TEST_CONDITION,
        TEST_SELECTION,
        CUSTOM,
        PROPERTIES,
        LIMITS,
        OPTIONS,
        DISTRIBUTED_PROCESS,
        TRIGGER,
        RUN,
        RESULT,
        EXPORT,
        REPORT,
        CUSTOM_RESULTS,
        SEARCH,
        FrequencySearchPanel,
        PARAMS,
        /// <summary>
        /// These aliases share their targets' values, so a switch can't list both REPORT and Report
        /// as separate cases, and converting the value to text may give either name.
        /// </summary>
        Report = REPORT,
        TestListPanel = TEST_SELECTION,
        DistributedProcessPanel = DISTRIBUTED_PROCESS,
    }

    public enum PropertyType
    {
        INT,
        BOOL,
        DOUBLE,
        FLOAT,
        STRING,
        OBJECT,
        DIRECTORY_PATH,
        FILE_PATH,
        CONTROL,
        FWControl = CONTROL
    }

    public enum ScopeVendor
    {
        KEYSIGHT,
        TEKTRONIX,
        RNS,
        CHROMA,
        UNKNOWN
    };

    public enum ResultsTableField
    {
        STRING,
        PASS_FAIL_ICON,
        INT,
        DOUBLE,
        BOOL,
        BYTE,
        INT16,
        SUB_TABLE,
        CUSTOM_BUTTON,
        CUSTOM_CHECKBOX,
        CUSTOM_COMBOBOX,
        CUSTOM_PROGRESSBAR
    }

    public enum VARIABLE_TYPE
    {
        STRING,
        NUMBER,
        /// <summary>
        /// NUMBER_ARRAY is pinned at 3, so no member has value 2 and OBJECT follows as 4.
        /// </summary>
        NUMBER_ARRAY = 3,
        OBJECT
    };

    public enum ReferenceType
    {
        ABSOLUTE,
        PERCENTAGE
    }

    public enum LicenseLock
    {
        /// <summary>
        /// Each member is a distinct bit, so locks can be OR-ed together; SYSTEM | USB gives 3 and
        /// all four give 15.
        /// </summary>
        SYSTEM = 0x1,
        USB = 0x2,
        INST = 0x4,
        VOLATILE = 0x8
    }

    public enum Units
    {
        GIGA,
        MEGA,
        KILO,
        BASE_UNIT,
        SECONDS,
        VOLTS,
        MILLI,
        MICRO,
        NANO,
        PICO,
        FEMTO,
        THROUGPUT,
        LOC_UNITS_TIME,
        LOC_UNITS_VOLTAGE,
        /// <summary>
        /// time_s and the names after it continue the numbering from 14 and don't share values with
        /// SECONDS or VOLTS.
        /// </summary>
        time_s,
        volt_V,
        time_us,
        throughput_Bps,
    }

    public enum LicenseType
    {
        DEMO = 0,
        EVAL = 1,
        PERM = 2,
        EXPIRED = 3,
        DEMO_DEVELOPER = 4,
        PERM_DEVELOPER = 5,
        SUBSCRIPTION = 6,
        /// <summary>
        /// Members after SUBSCRIPTION continue from 6, so LicenseOnly is 7 and FREE is 13; Expired
        /// is just another name for EXPIRED (3).
        /// </summary>
        LicenseOnly,
        BetaLicense,
        SubscriptionOnly,
        UNLICENSED,
        NETWORK_LICENSE,
        DEVELOPER_LICENSE,
        FREE,
        Expired = EXPIRED
    }

    public enum NumberFormat
    {
        HEX,
        Decimal,
        Binary,
        Octal,
        ASCII
    }

    public enum SignalActivity
    {
        ZOOM_IN,
        ZOOM_OUT,
        PAN,
        FIT,
        UNDO,
        MOVE,
        SCREEN_SHOT,
        FTS = FIT,
        SCREEN_CAP = SCREEN_SHOT,
    }

    public enum TestResult
    {
        PASS,
        FAIL,
        RESERVED,
        SKIPPED,
        UNKNOWN,
        NA
    }

    public enum TriggerSlope
    {
        RISE,
        FALL,
        BOTH,
        Positive = RISE,
        Negative = FALL,
        Either = BOTH
    }

    /// <summary>
    /// Voltage units of ReferenceSetup, as indexes of its unit combo box: mV/V for absolute
    /// levels, % (the only item) for percentage levels.
    /// </summary>
    public enum UnitType
    {
        MILLIVOLT = 0,
        VOLT = 1,
        /// <summary>
        /// PERCENT equals MILLIVOLT, so comparing a value with either one returns true for both.
        /// Whether the value means % or mV depends on the reference type.
        /// </summary>
        PERCENT = 0
    }

    /// <summary>
    /// Sample-rate units of BRIVATRAScopeSetup, in the order of its combo box.
    /// </summary>
    public enum SAMPLE_RATE_UNIT
    {
        GIGA_SEC,
        MEGA_SEC
    }

    /// <summary>
    /// Duration units of BRIVATRAScopeSetup, in the order of its combo box (ms, µs, s).
    /// </summary>
    public enum DURAION_UNIT
    {
        MILI_SEC,
        MICRO_SEC,
        SEC
    }

    public enum SequenceState
    {
        SINGLE,
        CONTINUOUS,
        STOP
    }

}
