/*
 * Holds enumerations for reference levels, markers, scope properties, sequence operations and
 * coded symbol values. Most members take default values; RefType and RD fix theirs explicitly, and
 * SYNC and K build each value from two hexadecimal parts.
 */
namespace AppFrameWork
{
    public enum RefType
    {
        /// <summary>
        /// The explicit values 0 and 1 keep the numeric form fixed even if members are reordered.
        /// </summary>
        ABSOLUTE = 0,
        PERCENTAGE = 1
    }
    public enum MarkerPair
    {
        SINGLE,
        PAIR
    }

    public enum MarkerType
    {
        HORIZONTAL,
        VERTICAL
    }

    public enum RD
    {
        /// <summary>
        /// ERROR takes 0, so a default-initialized RD field reads as ERROR.
        /// </summary>
        ERROR = 0,
        RDN = 1,
        RDP = 2,
        NEUTRAL = 3
    }

    public enum SCOPEPROPERTIES
    {
        PROPERTY_AUTO_SETUP_TYPE,
        PROPERTY_SET_DURATION_AVAILABLE,
        PROPERTY_SET_DURATION_STRING,
        PROPERTY_SET_DURATION_UNIT,
        PROPERTY_SAMPLE_RATE_AVAILABLE,
        PROPERTY_SAMPLE_RATE_STRING,
        PROPERTY_SAMPLE_RATE_UNIT,
        PROPERTY_SCOPE_SETUP_FILE_LOCATION,
    }

    /// <summary>
    /// OPERATION values run 0 to 4 in declaration order, so inserting a member shifts every later
    /// one.
    /// </summary>
    public enum OPERATION
    {
        EXECUTE_ALWAYS,
        EXECUTE_UNTIL,
        EXECUTE_IF,
        JUMP_IF,
        SKIP_IF
    };

    /// <summary>
    /// Every value is a low part plus a high part. The first number in the name sits in the low
    /// five bits, and the second, times 0x20, sits in the three bits above. For example, S21_5 =
    /// 0x15 + 0xA0 = 0xB5, and S1_2 = 0x41 + 0 = 0x41.
    /// </summary>
    public enum SYNC
    {
        S1_2 = ((0x40 + 0x01) + 0),
        S10_0 = (0x0A + 0),
        S10_1 = ((0x20 + 0x0A) + 0),
        S10_2 = (0x0A + 0x40),
        S10_4 = (0x0A + 0x80),
        S10_5 = (0x0A + 0xA0),
        S10_6 = (0x0A + 0xC0),
        S11_5 = (0x0B + 0xA0),
        S12_2 = (0x0C + 0x40),
        S13_5 = (0x0D + 0xA0),
        S15_2 = (0x0F + 0x40),
        S16_2 = (0x10 + 0x40),
        S18_2 = (0x12 + 0x40),
        S19_5 = (0x13 + 0xA0),
        S2_0 = (0x02 + 0),
        S2_2 = ((0x40 + 0x02) + 0),
        S2_4 = (0x02 + 0x80),
        S2_5 = (0x02 + 0xA0),
        S2_6 = (0x02 + 0xC0),
        S20_2 = (0x14 + 0x40),
        S21_0 = (0x15 + 0),
        S21_1 = ((0x20 + 0x15) + 0),
        S21_2 = (0x15 + 0x40),
        S21_3 = (0x15 + 0x60),
        S21_4 = (0x15 + 0x80),
        S21_5 = (0x15 + 0xA0),
        S21_6 = (0x15 + 0xC0),
        S21_7 = (0x15 + 0xE0),
        S22_0 = (0x16 + 0),
        S22_1 = ((0x20 + 0x16) + 0),
        S22_2 = (0x16 + 0x40),
        S22_4 = (0x16 + 0x80),
        S22_5 = (0x16 + 0xA0),
        S23_5 = (0x17 + 0xA0),
        S25_5 = (0x19 + 0xA0),
        S26_0 = (0x1A + 0),
        S26_1 = ((0x20 + 0x1A) + 0),
        S26_2 = (0x1A + 0x40),
        S26_4 = (0x1A + 0x80),
        S26_5 = (0x1A + 0xA0),
        S27_5 = (0x1B + 0xA0),
        S29_5 = (0x1D + 0xA0),
        S31_0 = (0x1F + 0),
        S31_2 = (0x1F + 0x40),
        S31_4 = (0x1F + 0x80),
        S31_5 = (0x1F + 0xA0),
        S31_6 = (0x1F + 0xC0),
        S4_0 = (0x04 + 0),
        S4_2 = (0x04 + 0x40),
        S4_4 = (0x04 + 0x80),
        S4_5 = (0x04 + 0xA0),
        S4_6 = (0x04 + 0xC0),
        S5_2 = (0x05 + 0x40),
        S5_5 = (0x05 + 0xA0),
        S5_6 = (0x05 + 0xC0),
        S6_2 = (0x06 + 0x40),
        S9_2 = (0x09 + 0x40),
        S9_5 = (0x09 + 0xA0),
        S9_6 = (0x09 + 0xC0)
    };

    /// <summary>
    /// K follows the same layout as SYNC. K28_0 through K28_7 step by 0x20 from 0x1C to 0xFC, and
    /// the other four all use the top high part 0xE0.
    /// </summary>
    public enum K
    {
        K28_0 = (0x1C + 0x00),
        K28_1 = (0x1C + 0x20),
        K28_2 = (0x1C + 0x40),
        K28_3 = (0x1C + 0x60),
        K28_4 = (0x1C + 0x80),
        K28_5 = (0x1C + 0xA0),
        K28_6 = (0x1C + 0xC0),
        K28_7 = (0x1C + 0xE0),
        K23_7 = (0x17 + 0xE0),
        K27_7 = (0x1B + 0xE0),
        K29_7 = (0x1D + 0xE0),
        K30_7 = (0x1E + 0xE0)
    };

}
