/*
 * Declares the framework's shared vocabulary: the callback delegate signatures passed between
 * components, and enums for host state, display formats, logging levels, bus drawing, conditions,
 * scope waveform data and acquisition modes. Several enums give members explicit values or
 * aliases, so two names can share one number.
 */
using AppFrameWork;
using Microsoft.Win32;
using System.Drawing;

namespace AppFrameWork
{
    public enum EdgeType { NO_EDGE, RISING, FALLING, BOTH };
    public enum BRIVATRASuperGridSourceMode { IRESULT_TABLE, ARRAYLIST_OF_ROWS, BUS_SEGMENT, ARRAYLIST_OF_ROW_INDEX }

    /// <summary>
    /// IAppPanel exposes DelegateLinkSignal through LinkSignal, and DelegateLinkFrame through both
    /// LinkFrame and LinkImgToFrame. Any method with a matching parameter list can be assigned
    /// there.
    /// </summary>
    public delegate void DelegateButtonClick(int cellNumber);
    public delegate void DelegateOnRunButtonClick();
    public delegate void DelegateLinkSignal(double startIndex, double endIndex, int BusOffset);
    public delegate void DelegateStatusMessage(bool IsInvokeRequired);
    public delegate void DelegateStatusLogger(bool IsInvokeRequired, string status);
    public delegate void DelegateLinkFrame(int streamIndex, int frameIndex);
    public delegate void DelegateThumbNailViewer(bool IsInvokeRequired, string location, TestResult testResult, string testInformation, string thumbNailDescription);
    public delegate void DelegateResultLogger(string strResultInfo);
    public delegate void DelegateOnFormatChange(BusDisplayFormat Format);
    public delegate void DelegateUpdateFrmFromImage(int iMsgIndex);
    public delegate void DelegateHostEvents(HostEvents iEventIndex, bool enable);
    public delegate void DelegateUpdateCellData(int rowNumber, int cellNumber, object data);
    public delegate void DelegateUpdateLastRowColor(int cellNumber, Color cellColor);
    public delegate string DelegateModuleEventMessage(string strEvent, string strMessage);
    public delegate void DelegateUpdateFlashResult(bool enable, int index);
    public delegate void DelegateEditFlashResult(bool enable, int index);
    public delegate string DelegateHostMessage(string strMessage, string ProjectName);
    public delegate void DelegateLoadModule(string ProjectName);

    /// <summary>
    /// NO_ERROR is declared last, so its value is 4, not zero. A default-initialised ErrorLevel is
    /// INFORMATION.
    /// </summary>
    public enum ErrorLevel { INFORMATION, WARNING, FATAL_ERROR, QUESTION, NO_ERROR };
    /// <summary>
    /// RUNNING is an alias of BUSY and both equal 1, so comparing against either name matches the
    /// same state. Turning that value into text may give either name.
    /// </summary>
    public enum HostState { READY, BUSY, RUNNING = BUSY };
    /// <summary>
    /// The lower-case members alias the first two, and numbering resumes after the alias.
    /// messageStyle equals FormStyle, which is 1, so Right is 2, DT260G2_MinimizedSuite is 3 and
    /// AUIXPowerTool is 4.
    /// </summary>
    public enum FrameworkStyle { DockStyle, FormStyle, dockingStyle = DockStyle, messageStyle = FormStyle, Right, DT260G2_MinimizedSuite, AUIXPowerTool }
    /// <summary>
    /// COUNT is 1, equal to the number of events declared before it.
    /// </summary>
    public enum HostEvents { RUN_WITHOUT_AUQ, COUNT };
    public enum AccessMode { NO_LOCK, RWLock };
    public enum CheckStatus { CHECKED, UNCHECKED, PARTIAL_CHECKED };
    /// <summary>
    /// KD_WORD aliases KorD_Words, whose value is 3, so either name selects the same format.
    /// </summary>
    public enum BusDisplayFormat { HEXA_DECIMAL, DECIMAL, BINARY, KorD_Words, Custom, KD_WORD = KorD_Words };

    public enum BusShape { RECTANGLE, ROUNDED_RECTANGLE, PENTAGON, HOURGLASS };
    /// <summary>
    /// INFORMATION aliases STATUS, which is 1, so it adds no new value. The members before it run
    /// from 0 for DEBUG to 10 for DEBUG_ERROR.
    /// </summary>
    public enum DebugModeType { DEBUG, STATUS, Error, Low, modOff, Exception, DebugModeNone, Log, ErrorMessage, Normal, DEBUG_ERROR, INFORMATION = STATUS };
    public enum BusType { BUS_8B10B, BUS_DESC, OTHER }

    public enum CC
    {
        FILLER = 60,
        MARKER_1 = 124,
        MARKER_0 = 188,
        MARKER_2 = 220
    };

    /// <summary>
    /// There are thirty-two members for each suffix, ordered by suffix and then by number. A
    /// member's value is the suffix times 32 plus the number: D3_1 is 1*32+3 = 35, and D31_7 is
    /// 255, so every value fits in one byte.
    /// </summary>
    public enum D
    {
        D0_0, D1_0, D2_0, D3_0, D4_0, D5_0, D6_0, D7_0,
        D8_0, D9_0, D10_0, D11_0, D12_0, D13_0, D14_0, D15_0,
        D16_0, D17_0, D18_0, D19_0, D20_0, D21_0, D22_0, D23_0,
        D24_0, D25_0, D26_0, D27_0, D28_0, D29_0, D30_0, D31_0,
        D0_1, D1_1, D2_1, D3_1, D4_1, D5_1, D6_1, D7_1,
        D8_1, D9_1, D10_1, D11_1, D12_1, D13_1, D14_1, D15_1,
        D16_1, D17_1, D18_1, D19_1, D20_1, D21_1, D22_1, D23_1,
        D24_1, D25_1, D26_1, D27_1, D28_1, D29_1, D30_1, D31_1,
        D0_2, D1_2, D2_2, D3_2, D4_2, D5_2, D6_2, D7_2,
        D8_2, D9_2, D10_2, D11_2, D12_2, D13_2, D14_2, D15_2,
        D16_2, D17_2, D18_2, D19_2, D20_2, D21_2, D22_2, D23_2,
        D24_2, D25_2, D26_2, D27_2, D28_2, D29_2, D30_2, D31_2,
        D0_3, D1_3, D2_3, D3_3, D4_3, D5_3, D6_3, D7_3,
        D8_3, D9_3, D10_3, D11_3, D12_3, D13_3, D14_3, D15_3,
        D16_3, D17_3, D18_3, D19_3, D20_3, D21_3, D22_3, D23_3,
        D24_3, D25_3, D26_3, D27_3, D28_3, D29_3, D30_3, D31_3,
        D0_4, D1_4, D2_4, D3_4, D4_4, D5_4, D6_4, D7_4,
        D8_4, D9_4, D10_4, D11_4, D12_4, D13_4, D14_4, D15_4,
        D16_4, D17_4, D18_4, D19_4, D20_4, D21_4, D22_4, D23_4,
        D24_4, D25_4, D26_4, D27_4, D28_4, D29_4, D30_4, D31_4,
        D0_5, D1_5, D2_5, D3_5, D4_5, D5_5, D6_5, D7_5,
        D8_5, D9_5, D10_5, D11_5, D12_5, D13_5, D14_5, D15_5,
        D16_5, D17_5, D18_5, D19_5, D20_5, D21_5, D22_5, D23_5,
        D24_5, D25_5, D26_5, D27_5, D28_5, D29_5, D30_5, D31_5,
        D0_6, D1_6, D2_6, D3_6, D4_6, D5_6, D6_6, D7_6,
        D8_6, D9_6, D10_6, D11_6, D12_6, D13_6, D14_6, D15_6,
        D16_6, D17_6, D18_6, D19_6, D20_6, D21_6, D22_6, D23_6,
        D24_6, D25_6, D26_6, D27_6, D28_6, D29_6, D30_6, D31_6,
        D0_7, D1_7, D2_7, D3_7, D4_7, D5_7, D6_7, D7_7,
        D8_7, D9_7, D10_7, D11_7, D12_7, D13_7, D14_7, D15_7,
        D16_7, D17_7, D18_7, D19_7, D20_7, D21_7, D22_7, D23_7,
        D24_7, D25_7, D26_7, D27_7, D28_7, D29_7, D30_7, D31_7
    };

    public enum CONDITION_OPERATOR
    {
        /*! Equal to. */
        EQUAL,
        /*! Less than. */
        LESS_THAN,
        /*! Less or equal to. */
        LESS_OR_EQUAL,
        /*! Greater than. */
        GREATER,
        /*! Greater or equal to. */
        GREATER_OR_EQUAL,
        /*! Not equal to. */
        NOT_EQUAL,
        /*! NOT */
        NOT
    };
    /// <summary>
    /// All four Agilent enums put an unknown member first, at 0, so an unset field of these types
    /// reads as unknown.
    /// </summary>
    public enum AgilentWavefromType
    {
        UNKNOWN, NORMAL, PEAK_DETECT, AVERAGE, HORZ_HISTOGRAM, VERT_HISTOGRAM, LOGIC
    };
    public enum AgilentWfmUnits
    {
        UNKNOWN, VOLT, SECOND, CONSTANT, AMP, DECIBEL
    };
    /// <summary>
    /// Internal, so it is usable only inside this assembly.
    /// </summary>
    internal enum AgilentBufferType
    {
        UnKnown, Normal_32_Bit, Maximum_Float_Data, Minimum_Float_Data,
        Time_Float_Data, Counts_32_Bit_Float_Data, Digital_UnSigned_8_Bit
    };
    public enum AgilentDataType {DATA_UNKNOWN,DATA_NORMAL, DATA_MAX, DATA_MIN, DATA_TIME, DATA_COUNTS, DATA_LOGIC};

    /// <summary>
    /// Developer and User have fixed values. The members after User count up from it by one, so
    /// ModeTest is 30401031 and DT100G2 is 30401035.
    /// </summary>
    public enum AppMode { Developer = 10106501, User = 30401030, ModeTest, PropertyTemplate, DT400G1, DT400G2, DT100G2 }
    public enum AcqMode
    {
        /*! slower probability to miss a glitch, because the device acquires and displays all the samples */
        SAMPLE_RTIME = 0,
        /*! faster probability to miss a glitch, because the device only acquires and displays the extreme values min and max */
        PEAK_DETECT = 1,
        /*! the device acquires all the samples but computes an average of all the acquired voltages to display and acquire each data point */
        HIGH_RES = 2
    };
}
