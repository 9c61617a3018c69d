/*
 * Defines the TSI_ numbering used across the program as compile-time constants on one static
 * class: result and error codes, test identifiers, bit flags, and configuration item identifiers
 * grouped in numeric blocks. Most values are int. Values at or above 0x80000000 are uint because
 * they exceed int.MaxValue. Four helpers add an offset to a fixed base, and the static long fields
 * at the end are set from them during type initialization. Several names share one value, so a
 * number read back does not always map to a single name.
 */
namespace TSItypes
{
	/// <summary>
	/// Static holder only. Const members are copied into calling assemblies at compile time, so
	/// changing a value here needs a rebuild of every assembly that uses it. The static long fields
	/// at the end are read at run time instead.
	/// </summary>
	public static class TsiConstants
	{
		/// <summary>
		/// Declared uint, unlike the neighbouring codes. Comparing it with an int expression makes
		/// C# promote both sides to long.
		/// </summary>
		public const uint TSI_CURRENT_VERSION = 12;
		/// <summary>
		/// Zero is success. Every error code below is negative, running from -1 to -74 with no
		/// gaps, so a test for a value less than TSI_SUCCESS catches all of them. For example, -31
		/// is TSI_ERROR_TIMEOUT.
		/// </summary>
		public const int TSI_SUCCESS = 0;
		public const int TSI_ERROR_NOT_INITIALIZED = -1;
		public const int TSI_ERROR_COMPATIBILITY_MISMATCH = -2;
		public const int TSI_ERROR_NOT_COMPATIBLE = -3;
		public const int TSI_ERROR_DLL_NOT_FOUND = -4;
		public const int TSI_ERROR_DLL_VERSION_READ = -5;
		public const int TSI_ERROR_OUT_OF_MEMORY = -6;
		public const int TSI_ERROR_FUNCTION_NOT_FOUND = -7;
		public const int TSI_ERROR_ACCESS_DENIED = -8;
		public const int TSI_ERROR_NO_REFERENCES = -9;
		public const int TSI_ERROR_DEVICE_INDEX_OUT_OF_RANGE = -10;
		public const int TSI_ERROR_INVALID_PARAMETER = -11;
		public const int TSI_ERROR_INPUT_ENABLED = -12;
		public const int TSI_ERROR_INPUT_DISABLED = -13;
		public const int TSI_ERROR_INPUT_ENABLE_FAILED = -14;
		public const int TSI_ERROR_OPEN_DEVICE = -15;
		public const int TSI_ERROR_INPUT_SELECT = -16;
		public const int TSI_ERROR_NOT_IMPLEMENTED = -17;
		public const int TSI_ERROR_UNEXPECTED_ITEM_SIZE = -18;
		public const int TSI_ERROR_UNSUPPORTED_CONFIG_ID = -19;
		public const int TSI_ERROR_CONFIGURATION_ITEM_NOT_SET = -20;
		public const int TSI_ERROR_FILE_CREATE = -21;
		public const int TSI_ERROR_FILE_WRITE = -22;
		public const int TSI_ERROR_FILE_OPEN = -23;
		public const int TSI_ERROR_FILE_READ = -24;
		public const int TSI_ERROR_INVALID_FILE = -25;
		public const int TSI_ERROR_DATA_CORRUPTED = -26;
		public const int TSI_ERROR_FORMAT_MISMATCH = -27;
		public const int TSI_ERROR_UNSUPPORTED_TEST = -28;
		public const int TSI_ERROR_COMPARE_FAILED = -29;
		public const int TSI_ERROR_NO_REFERENCE_FRAME = -30;
		public const int TSI_ERROR_TIMEOUT = -31;
		public const int TSI_ERROR_NO_DATA_AVAILABLE = -32;
		public const int TSI_ERROR_CONFIG_ITEM_ACCESS = -33;
		public const int TSI_ERROR_PRESENT_GRAPHICS = -34;
		public const int TSI_ERROR_UNSUPPORTED_FORMAT = -35;
		
		/// <summary>
		/// Each further code is one below the previous, so a name's value can be read off its
		/// position: TSI_ERROR_DEVICE_SPECIFIC is the 36th error code and has -36.
		/// </summary>
		public const int TSI_ERROR_DEVICE_SPECIFIC = -36;
		public const int TSI_ERROR_DISK_FILE_IO = -37;
		public const int TSI_ERROR_INTERNAL = -38;
		public const int TSI_ERROR_CONFIGURATION_ITEM_VALUE = -39;
		public const int TSI_ERROR_CAPTURE_BROKEN = -40;
		public const int TSI_ERROR_OS_ERROR = -41;
		public const int TSI_ERROR_DATA_PROTECTION_ENABLED = -42;
		public const int TSI_ERROR_TEST_REQUIREMENTS_NOT_MET = -43;
		public const int TSI_ERROR_UNSUPPORTED_COLORSPACE = -44;
		public const int TSI_ERROR_NO_DEVICE_SELECTED = -45;
		public const int TSI_ERROR_INVALID_ACCESS_MODE = -46;
		public const int TSI_ERROR_OUTPUT_ENABLED = -47;
		public const int TSI_ERROR_OPERATION_DATA_LOSS = -48;
		public const int TSI_ERROR_BAD_FW_VERSION = -49;
		public const int TSI_ERROR_INVALID_HANDLE = -50;
		public const int TSI_ERROR_OUTPUT_DISABLED = -51;
		public const int TSI_ERROR_OUTPUT_SELECT = -52;
		public const int TSI_ERROR_OUTPUT_ENABLE_FAILED = -53;
		public const int TSI_ERROR_NOT_SUPPORTED = -54;
		public const int TSI_ERROR_ALREADY_STARTED = -55;
		public const int TSI_ERROR_ALREADY_STOPPED = -56;
		public const int TSI_ERROR_CAPTURE_PRIORITY = -57;
		public const int TSI_ERROR_IN_SCRIPT = -58;
		public const int TSI_ERROR_NOTHING_TO_UPDATE = -59;
		public const int TSI_ERROR_IMPROPERLY_INITIALIZED = -60;
		public const int TSI_ERROR_INVALID_INITIALIZATION_SEQUENCE = -61;
		/// <summary>
		/// The sequence continues to TSI_ERROR_OUT_OF_RANGE at -74, the most negative error code
		/// defined here and the lower bound of the error range.
		/// </summary>
		public const int TSI_ERROR_REPORT_INCOMPLETE = -62;                 
		public const int TSI_ERROR_FX3_RESET = -63;                         
		public const int TSI_ERROR_DEVICE_REINIT = -64;                     
		public const int TSI_ERROR_CRC_READ = -65;                          
		public const int TSI_ERROR_ARC_CONTROL = -66;                       
		public const int TSI_ERROR_PDC_HW_CONTROL = -67;                    
		public const int TSI_ERROR_PDC_HW_STATUS = -68;                     
		public const int TSI_ERROR_TEST_START = -69;                        
		public const int TSI_ERROR_UNEXPECTED_IDLE_TEST_STATE = -70;        
		public const int TSI_ERROR_INVALID_TEST_RESULT = -71;               
		public const int TSI_ERROR_DEVICE_DETACHED = -72;                   
		public const int TSI_ERROR_DEVICE_NOT_RESPONDING = -73;             
		public const int TSI_ERROR_OUT_OF_RANGE = -74;                      

		/// <summary>
		/// Test outcome values are not ordered by severity: passed is 0, failed is 1 and not
		/// started is 2. TSI_TEST_NOT_PASSED repeats 1, so a result of 1 matches both
		/// TSI_TEST_FAILED and TSI_TEST_NOT_PASSED.
		/// </summary>
		public const int TSI_TEST_NOT_STARTED = 2;
		public const int TSI_TEST_FAILED = 1;
		public const int TSI_TEST_PASSED = 0;
		public const int TSI_TEST_NOT_PASSED = 1;
		/// <summary>
		/// The TSI_OFMODE_ values are a plain sequence from 1 to 3, not bit flags. OR-ing two of
		/// them gives another member (1 | 2 = 3), so they only make sense as single choices.
		/// </summary>
		public const int TSI_OFMODE_RUN_EXTERNAL = 1;
		public const int TSI_OFMODE_RUN_INTERNAL = 2;
		public const int TSI_OFMODE_RUN_CALL_PROCEEDURE = 3;
		/// <summary>
		/// TSI_FLAG_AUTOMATIC is zero, so a bitwise AND can never detect it; it only equals a flags
		/// value with no other bit set. The other TSI_FLAG_ values are distinct single bits that
		/// can be OR-ed, e.g. VIDEO | AUDIO | CEC = 0x7.
		/// </summary>
		public const int TSI_FLAG_AUTOMATIC = 0x00000000;
		public const int TSI_FLAG_VIDEO = 0x00000001;
		public const int TSI_FLAG_AUDIO = 0x00000002;
		public const int TSI_FLAG_CEC = 0x00000004;
		/// <summary>
		/// Declared uint because 0x80000000 is above int.MaxValue. AND-ing an int flags word with
		/// it makes C# promote both operands to long, and a non-zero result still shows that bit 31
		/// was set.
		/// </summary>
		public const uint TSI_FLAG_ERROR = 0x80000000;
		/// <summary>
		/// QUEUED, CAPTURE_STOP, CAPTURE_START and HDCP_PROTECTED take bits 4 to 7. Bit 3 (0x8) is
		/// not assigned among these flags.
		/// </summary>
		public const int TSI_FLAG_QUEUED = 0x00000010;
		public const int TSI_FLAG_CAPTURE_STOP = 0x00000020;
		public const int TSI_FLAG_CAPTURE_START = 0x00000040;
		public const int TSI_FLAG_HDCP_PROTECTED = 0x00000080;
		/// <summary>
		/// TSI_NAME_SIZE is uint while TSI_SN_SIZE is int. Arithmetic that mixes the two widens to
		/// long.
		/// </summary>
		public const uint TSI_NAME_SIZE = 128;
		public const int TSI_SN_SIZE = 16;
		/// <summary>
		/// The frame format codes 1 to 3 mix declarations, with PPM as uint. A switch over an int
		/// can use BMP and BMP_LOSSLESS as case labels directly, but PPM needs a cast because C#
		/// has no implicit uint-to-int constant conversion.
		/// </summary>
		public const int TSI_FRAME_FORMAT_BMP = 1;
		public const uint TSI_FRAME_FORMAT_PPM = 2;
		public const int TSI_FRAME_FORMAT_BMP_LOSSLESS = 3;
		/// <summary>
		/// The TSI_DEVCAP_ values are the single bits 1, 2, 4, 8 and 16 and can be combined into
		/// one capability mask.
		/// </summary>
		public const int TSI_DEVCAP_VIDEO_CAPTURE = 1;
		public const int TSI_DEVCAP_AUDIO_CAPTURE = 2;
		public const int TSI_DEVCAP_CEC_IO = 4;
		public const int TSI_DEVCAP_CTS = 8;
		public const int TSI_DEVCAP_SOURCE = 16;
		/// <summary>
		/// Evaluates to 1 | 2 | 4 | 8 = 15 (0xF). TSI_DEVCAP_SOURCE (16) is not part of it, so a
		/// mask holding only the source bit, AND-ed with ALL_CAPS, gives zero.
		/// </summary>
		public const int TSI_DEVCAP_ALL_CAPS = (TSI_DEVCAP_CEC_IO | TSI_DEVCAP_AUDIO_CAPTURE | TSI_DEVCAP_VIDEO_CAPTURE 
											   | TSI_DEVCAP_CTS);

		/// <summary>
		/// The first five test ids are small sequential numbers. Later ones put a group number in
		/// the upper 16 bits and an index in the lower 16 bits, e.g. 0x00020003 is index 3 of group
		/// 0x0002.
		/// </summary>
		public const int TSI_TEST_NONE = 0;
		public const int TSI_TEST_VIDEO_NO_PXL_TOLERANCE = 1;
		public const int TSI_TEST_VIDEO_PXL_TOLERANCE = 2;
		public const int TSI_TEST_AUDIO_KILOHERTZ = 3;
		public const int TSI_TEST_CEC_DISCOVERY = 4;
		/// <summary>
		/// Group 0x0002 holds the HDMI_EL tests. Their indices do not follow declaration order
		/// (TMDS is 1, HPD is 2), so the numbers, not the listing order, identify each test.
		/// </summary>
		public const int TSI_TEST_HDMI_EL_POWER_LINE = 0x00020000;
		public const int TSI_TEST_HDMI_EL_HPD_LINE = 0x00020002;
		public const int TSI_TEST_HDMI_EL_DDC_CEC_LINES = 0x00020003;
		public const int TSI_TEST_HDMI_EL_TMDS_LINES = 0x00020001;
		public const int TSI_TEST_HDMI_CEC = 0x00050000;
		/// <summary>
		/// DP_EL tests use group 0x0001 and DP_SIMPLE_LINK uses 0x0007. TSI_TEST_DP_EL_HPD_LINE has
		/// index 0, so it equals its group value 0x00010000.
		/// </summary>
		public const int TSI_TEST_DP_EL_MAIN_LINK = 0x00010001;
		public const int TSI_TEST_DP_EL_AUX_LINE = 0x00010002;
		public const int TSI_TEST_DP_EL_HPD_LINE = 0x00010000;
		public const int TSI_TEST_DP_SIMPLE_LINK = 0x00070000;
		/// <summary>
		/// The USBC tests share group 0x000c with indices 0 to 3.
		/// </summary>
		public const int TSI_TEST_USBC_CC_VCON = 0x000c0000;
		public const int TSI_TEST_USBC_SBU_DP_AUX = 0x000c0001;
		public const int TSI_TEST_USBC_DUT_PWR_SINK = 0x000c0002;
		public const int TSI_TEST_USBC_DUT_PWR_SOURCE = 0x000c0003;
		/// <summary>
		/// Groups 0x0006 and 0x000b hold the same four CRC test names at indices 0 to 3, so index n
		/// in one group pairs by name with index n in the other. The unprefixed TSI_TEST_ CRC
		/// constants further down reuse the 0x0006 values.
		/// </summary>
		public const int TSI_TEST_DP_VIDEO_CRC_SINGLE_REF = 0x00060000;
		public const int TSI_TEST_DP_CRC_VIDEO_STABILITY = 0x00060001;
		public const int TSI_TEST_DP_CRC_VIDEO_SEQUENCE = 0x00060002;
		public const int TSI_TEST_DP_CRC_CONT_VIDEO_SEQUENCE = 0x00060003;
		public const int TSI_TEST_HD_VIDEO_CRC_SINGLE_REF = 0x000b0000;
		public const int TSI_TEST_HD_CRC_VIDEO_STABILITY = 0x000b0001;
		public const int TSI_TEST_HD_CRC_VIDEO_SEQUENCE = 0x000b0002;
		public const int TSI_TEST_HD_CRC_CONT_VIDEO_SEQUENCE = 0x000b0003;
		/// <summary>
		/// Group 0x000e holds 39 test ids, indices 0x00 to 0x26, assigned in listing order. Each id
		/// is 0x000e0000 plus its zero-based position; e.g. 4_3_1_1 is the 13th entry and has
		/// 0x000e000c.
		/// </summary>
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_1_1 = 0x000e0000;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_1_2 = 0x000e0001;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_1 = 0x000e0002;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_2 = 0x000e0003;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_3 = 0x000e0004;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_4 = 0x000e0005;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_5 = 0x000e0006;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_6 = 0x000e0007;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_7 = 0x000e0008;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_8 = 0x000e0009;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_9 = 0x000e000a;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_2_2_10 = 0x000e000b;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_1 = 0x000e000c;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_2 = 0x000e000d;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_3 = 0x000e000e;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_4 = 0x000e000f;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_5 = 0x000e0010;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_6 = 0x000e0011;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_7 = 0x000e0012;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_8 = 0x000e0013;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_9 = 0x000e0014;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_10 = 0x000e0015;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_1_11 = 0x000e0016;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_2_1 = 0x000e0017;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_2_2 = 0x000e0018;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_2_3 = 0x000e0019;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_2_4 = 0x000e001a;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_2_5 = 0x000e001b;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_3_3_1 = 0x000e001c;
		/// <summary>
		/// The 4_4 and 400 entries continue the same count without a break, ending at 0x000e0026.
		/// </summary>
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_4_1_1 = 0x000e001d;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_4_1_2 = 0x000e001e;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_4_1_3 = 0x000e001f;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_4_2 = 0x000e0020;
		public const int TSI_DP14_LL_CTS_SRC_DUT_4_4_3 = 0x000e0021;
		public const int TSI_DP14_LL_CTS_SRC_DUT_400_1_1 = 0x000e0022;
		public const int TSI_DP14_LL_CTS_SRC_DUT_400_1_2 = 0x000e0023;
		public const int TSI_DP14_LL_CTS_SRC_DUT_400_1_3 = 0x000e0024;
		public const int TSI_DP14_LL_CTS_SRC_DUT_400_2_1 = 0x000e0025;
		public const int TSI_DP14_LL_CTS_SRC_DUT_400_2_2 = 0x000e0026;


		/// <summary>
		/// Private nested enum, reachable only inside TsiConstants. Members without an explicit
		/// value take the previous value plus one. That gives RGB 0 to 2, YUV444 0x100 and 0x101,
		/// YUV422 0x200 and 0x201, YUV420 0x300 and 0x301, and I420 0x310 to 0x313.
		/// </summary>
		private enum PixelFormat : int
		{
			RGB_8bit,
			RGB_16bit,
			RGB_10_12bit,
			YUV444_8_bit = 0x100,
			YUV444_16_bit,
			YUV422_8_bit = 0x200,
			YUV422_16_bit,
			YUV420_8_bit = 0x300,
			YUV420_16_bit,
			/// <summary>
			/// Starting at 0x310 keeps I420 in the 0x3xx block while staying clear of YUV420's
			/// 0x300 and 0x301. The next three members become 0x311, 0x312 and 0x313.
			/// </summary>
			I420_8_bit  = 0x0310,
			I420_10_bit,
			I420_12_bit,
			I420_16_bit
		}
		/// <summary>
		/// TSI_ELF_ values use the same high-byte blocks as the enum above (0x0xx, 0x1xx, 0x2xx,
		/// 0x3xx), but the low values differ. Here 2 and 3 are the RGBA names, whereas the enum's
		/// value 2 is RGB_10_12bit, so equal numbers in the two sets do not carry equal names.
		/// </summary>
		public const int TSI_ELF_RGB_080808 = 0;
		public const int TSI_ELF_RGB_161616 = 1;
		public const int TSI_ELF_RGBA_080808A = 2;
		public const int TSI_ELF_RGBA_161616A = 3;
		public const int TSI_ELF_YCbCr_080808 = 0x100;
		public const int TSI_ELF_YCbCr_161616 = 0x101;
		public const int TSI_ELF_YCbYCr_08 = 0x200;
		public const int TSI_ELF_YCbYCr_16 = 0x201;
		public const int TSI_ELF_YYCbYYCr_08 = 0x300;
		public const int TSI_ELF_YYCbYYCr_16 = 0x301;


		/// <summary>
		/// Access bits for configuration items: RO and WO are bits 0 and 1. The higher bits 0x4 to
		/// 0x20 are separate bits that can be OR-ed with either.
		/// </summary>
		public const int TSI_CI_RO = 0x0001;
		public const int TSI_CI_WO = 0x0002;
		/// <summary>
		/// RO | WO = 3. A test (access &amp; TSI_CI_RW) == TSI_CI_RW requires both bits, while a
		/// non-zero result needs only one of them.
		/// </summary>
		public const int TSI_CI_RW = (TSI_CI_RO | TSI_CI_WO);
		public const int TSI_CI_CRO = 0x0004;
		public const int TSI_CI_STROBE = 0x0008;
		public const int TSI_CI_NOLOAD = 0x0010;
		public const int TSI_CI_NOSAVE = 0x0020;
		/// <summary>
		/// Sits alone at 0x7F000001, far above the small item ids around it.
		/// </summary>
		public const int TSI_PARAGRP_REFERENCE_1 = 0x7F000001;
		/// <summary>
		/// Declared uint because the all-ones pattern exceeds int.MaxValue. An unchecked conversion
		/// to int gives -1; a checked one throws OverflowException.
		/// </summary>
		public const uint TSI_INVALID_CONFIG_ITEM = 0xFFFFFFFF;
		/// <summary>
		/// These four repeat the values of TSI_TEST_DP_VIDEO_CRC_SINGLE_REF through
		/// TSI_TEST_DP_CRC_CONT_VIDEO_SEQUENCE, so either name yields the same id.
		/// </summary>
		public const int TSI_TEST_VIDEO_CRC_SINGLE_REF = 0x00060000;
		public const int TSI_TEST_CRC_VIDEO_STABILITY = 0x00060001;
		public const int TSI_TEST_CRC_VIDEO_SEQUENCE = 0x00060002;
		public const int TSI_TEST_CRC_CONT_VIDEO_SEQUENCE = 0x00060003;
		/// <summary>
		/// Aliases. 19, 20 and 22 equal TSI_REF1_ELEMENT_WIDTH, _ELEMENT_HEIGHT and _ELEMENT_FORMAT
		/// below. 0x204, 0x205 and 0x207 equal the matching TSI_R_INPUT_ELEMENT_ ids.
		/// </summary>
		public const int TSI_REF1_PIXELS_PER_ELEMENT = 19;
		public const int TSI_REF1_LINES_PER_ELEMENT = 20;
		public const int TSI_REF1_PIXEL_FORMAT = 22;
		public const int TSI_R_INPUT_PIXELS_PER_ELEMENT = 0x204;
		public const int TSI_R_INPUT_LINES_PER_ELEMENT = 0x205;
		public const int TSI_R_INPUT_PIXEL_FORMAT = 0x207;

		//
		//	DP - Source Configuration
		//
		public const int TSI_SRC_DP_LINK_CFG_LANES = 0x0780;
		/// <summary>
		/// The TSI_SRC_DP_ ids 0x0780 to 0x0792 are numerically identical to the TSI_DPTX_ ids with
		/// the same suffix further down. The TSI_DPTX_ set continues to 0x0797 with DPCD and AUX
		/// swing items that have no TSI_SRC_DP_ counterpart.
		/// </summary>
		public const int TSI_SRC_DP_LINK_CFG_BIT_RATE = 0x0781;
		public const int TSI_SRC_DP_CFG_FLAGS = 0x0782;
		public const int TSI_SRC_DP_OVERRIDE_VOLTAGE_SWING = 0x0783;
		public const int TSI_SRC_DP_OVERRIDE_PRE_EMPHASIS = 0x0784;
		public const int TSI_SRC_DP_LINK_PATTERN = 0x0785;
		public const int TSI_W_SRC_DP_COMMAND = 0x0786;
		public const int TSI_R_SRC_DP_HPD_STATUS = 0x0787;
		public const int TSI_R_SRC_DP_LT_RESULT = 0x0788;
		public const int TSI_R_SRC_DP_LINK_STATUS_BITS = 0x0789;
		public const int TSI_R_SRC_DP_LINK_STATUS_VOLT_SWING = 0x078a;
		public const int TSI_R_SRC_DP_LINK_STATUS_LANE_COUNT = 0x078b;
		public const int TSI_R_SRC_DP_LINK_STATUS_BIT_RATE = 0x078c;
		public const int TSI_R_SRC_DP_LINK_STATUS_PRE_EMP = 0x078d;
		/// <summary>
		/// Three per-channel CRC reads at consecutive ids. The DPRX and HDRX CRC sets later follow
		/// the same R, G, B order.
		/// </summary>
		public const int TSI_R_SRC_DP_CRC_R = 0x0790;
		public const int TSI_R_SRC_DP_CRC_G = 0x0791;
		public const int TSI_R_SRC_DP_CRC_B = 0x0792;
		/// <summary>
		/// Aliases of TSI_EXPORT_ELEMENT_WIDTH, _ELEMENT_HEIGHT and _ELEMENT_FORMAT (0x1093, 0x1094
		/// and 0x1096).
		/// </summary>
		public const int TSI_EXPORT_PIXELS_PER_ELEMENT = 0x1093;
		public const int TSI_EXPORT_LINES_PER_ELEMENT = 0x1094;
		public const int TSI_EXPORT_PIXEL_FORMAT = 0x1096;
		/// <summary>
		/// Same value as TSI_EDID_TE_INPUT (0x1100).
		/// </summary>
		public const int TSI_CURRENT_SINK_EDID = 0x00001100;
		/// <summary>
		/// Same value as TSI_PG_PREDEF_PATTERN_SELECT (0x0711).
		/// </summary>
		public const int TSI_W_PG_PREDEF_PATTERN_SELECT = 0x0711;
		/// <summary>
		/// Declared uint, with the same value as TSI_FW_VERSION_TEXT (0x80000005), so both names
		/// select one item.
		/// </summary>
		public const uint TSI_DEVICE_FIRMWARE_INFO = 0x80000005;

		/// <summary>
		/// Equals TSI_GENERIC_STATUS (0x210), defined a few lines below.
		/// </summary>
		public const int TSI_R_GENERIC_STATUS = 0x210;
		/// <summary>
		/// The reference frame items 16 to 23 and the export items 0x1090 to 0x1097 share one field
		/// order, so a field's offset from its group start is the same in both. COLOR_DEPTH is 16 +
		/// 5 = 21 here and 0x1090 + 5 = 0x1095 for export.
		/// </summary>
		public const int TSI_REF1_WIDTH = 16;
		public const int TSI_REF1_HEIGHT = 17;
		public const int TSI_REF1_ELEMENT_SIZE = 18;
		public const int TSI_REF1_ELEMENT_WIDTH = 19;
		public const int TSI_REF1_ELEMENT_HEIGHT = 20;
		public const int TSI_REF1_COLOR_DEPTH = 21;
		public const int TSI_REF1_ELEMENT_FORMAT = 22;
		public const int TSI_REF1_FRAME_DATA = 23;
		/// <summary>
		/// The input items follow the same order but insert TSI_R_INPUT_FREQ at 0x202, which shifts
		/// every later field by one. COLOR_DEPTH therefore sits at 0x200 + 6 = 0x206, not base + 5.
		/// INTERLACE and HDCP_PROTECTION extend the block to 0x20A.
		/// </summary>
		public const int TSI_R_INPUT_WIDTH = 0x200;
		public const int TSI_R_INPUT_HEIGHT = 0x201;
		public const int TSI_R_INPUT_FREQ = 0x202;
		public const int TSI_R_INPUT_ELEMENT_SIZE = 0x203;
		public const int TSI_R_INPUT_ELEMENT_WIDTH = 0x204;
		public const int TSI_R_INPUT_ELEMENT_HEIGHT = 0x205;
		public const int TSI_R_INPUT_COLOR_DEPTH = 0x206;
		public const int TSI_R_INPUT_ELEMENT_FORMAT = 0x207;
		public const int TSI_R_INPUT_INTERLACE = 0x208;
		public const int TSI_R_INPUT_FRAME_DATA = 0x209;
		public const int TSI_R_INPUT_HDCP_PROTECTION = 0x20A;
		public const int TSI_GENERIC_STATUS = 0x210;
		/// <summary>
		/// 0x211 to 0x219 follow directly after the generic status item. The two test result items
		/// are at 0x21E and 0x21F.
		/// </summary>
		public const int TSI_R_UNITS_PRESENT = 0x211;
		public const int TSI_W_FORCE_HOT_PLUG_STATE = 0x212;
		public const int TSI_CABLE_STATUS = 0x213;
		public const int TSI_SRC_TYPE = 0x214;
		public const int TSI_TS_OF_MODE = 0x215;
		public const int TSI_TS_OF_REQ_ID = 0x216;
		public const int TSI_TS_OF_EXT_APP = 0x217;
		public const int TSI_TS_OF_CALLBACK = 0x218;
		public const int TSI_W_TS_ABORT_TEST = 0x219;
		public const int TSI_R_TS_EXTENDED_RESULT_CODE = 0x21E;
		public const int TSI_R_TS_EXTENDED_RESULTS = 0x21F;
		/// <summary>
		/// Audio input properties use 0x220 to 0x222, and the capture mask is at 0x238.
		/// </summary>
		public const int TSI_R_AUDIO_CHANNELS = 0x220;
		public const int TSI_R_AUDIO_SAMPLE_RATE = 0x221;
		public const int TSI_R_AUDIO_SAMPLE_SIZE = 0x222;
		public const int TSI_CAPTURE_AUDIO_MASK = 0x238;
		/// <summary>
		/// The TSI_VX1_ items occupy 0x240 to 0x248 in declaration order.
		/// </summary>
		public const int TSI_VX1_SIGNAL_COLOR_DEPTH = 0x240;
		public const int TSI_VX1_SIGNAL_CHANNELS_PER_UNIT = 0x241;
		public const int TSI_VX1_SIGNAL_SYNC_MODE = 0x242;
		public const int TSI_VX1_HTPDN_CONTROL = 0x243;
		public const int TSI_VX1_LOCKN_CONTROL = 0x244;
		public const int TSI_VX1_LOCKN_DELAY = 0x245;
		public const int TSI_VX1_VIDEO_VALID_DELAY = 0x246;
		public const int TSI_VX1_FRAME_COMBINE_METHOD = 0x247;
		public const int TSI_VX1_SECTION_COUNT = 0x248;
		/// <summary>
		/// The base and the command item share 0x260, and the stream reads follow one per id up to
		/// 0x270. The frame rate and color items sit apart, at 0x47f and 0x480 to 0x482.
		/// </summary>
		public const int TSI_DPRX_MSA_BASE = 0x260;
		public const int TSI_W_DPRX_MSA_COMMAND = 0x260;
		public const int TSI_R_DPRX_MSA_STREAM_COUNT = 0x261;
		public const int TSI_R_DPRX_MSA_DATA = 0x262;
		public const int TSI_DPRX_MSA_STREAM_SELECT = 0x263;
		public const int TSI_R_DPRX_MSA_N_VIDEO = 0x264;
		public const int TSI_R_DPRX_MSA_M_VIDEO = 0x265;
		public const int TSI_R_DPRX_MSA_HTOTAL = 0x266;
		public const int TSI_R_DPRX_MSA_VTOTAL = 0x267;
		public const int TSI_R_DPRX_MSA_HACTIVE = 0x268;
		public const int TSI_R_DPRX_MSA_VACTIVE = 0x269;
		public const int TSI_R_DPRX_MSA_HSYNC_WIDTH = 0x26a;
		public const int TSI_R_DPRX_MSA_VSYNC_WIDTH = 0x26b;
		public const int TSI_R_DPRX_MSA_HSTART = 0x26c;
		public const int TSI_R_DPRX_MSA_VSTART = 0x26d;
		/// <summary>
		/// Worked example: for a read value of 0x1A2B, MISC0 is value &amp; 0xFF = 0x2B and MISC1
		/// is (value &gt;&gt; 8) &amp; 0xFF = 0x1A.
		/// </summary>
		public const int TSI_R_DPRX_MSA_MISC = 0x26e;    // Lower 8 is MISC0, Upper 8 is MISC1
		public const int TSI_R_DPRX_MSA_VBID = 0x26f;
		public const int TSI_R_DPRX_MSA_PORT_NUMBER = 0x270;
		public const int TSI_R_DPRX_MSA_FRATE = 0x47f;		// DPRX VFREQ events and polling (8888.88 Hz)
		public const int TSI_R_DPRX_MSA_COLOR_DEPTH = 0x0480;
		public const int TSI_R_DPRX_MSA_COLOR_MODE = 0x0481;
		public const int TSI_R_DPRX_MSA_COLORIMETRY = 0x0482;
		/// <summary>
		/// HDCP status and command pairs: 1X at 0x280/0x281 and 2X at 0x290/0x291. In each pair the
		/// status id is one below the command id.
		/// </summary>
		public const int TSI_R_HDCP_1X_STATUS = 0x280;
		public const int TSI_W_HDCP_1X_COMMAND = 0x281;
		public const int TSI_R_HDCP_2X_STATUS = 0x290;
		public const int TSI_W_HDCP_2X_COMMAND = 0x291;
		/// <summary>
		/// Audio generator control and status come first, at 0x2f0 and 0x2f1, followed by the
		/// signal and format parameters through 0x2f8.
		/// </summary>
		public const int TSI_W_AUDGEN_CONTROL = 0x2f0;
		public const int TSI_R_AUDGEN_STATUS = 0x2f1;
		public const int TSI_AUDGEN_SIGNAL_TYPE = 0x2f2;
		public const int TSI_AUDGEN_SIGNAL_FREQ = 0x2f3;
		public const int TSI_AUDGEN_SIGNAL_BLOCK = 0x2f4;
		public const int TSI_AUDGEN_SIGNAL_VOLUME = 0x2f5;
		public const int TSI_AUDGEN_CHANNEL_COUNT = 0x2f6;
		public const int TSI_AUDGEN_SAMPLE_RATE = 0x2f7;
		public const int TSI_AUDGEN_SAMPLE_SIZE = 0x2f8;
		/// <summary>
		/// Capture status, command and configuration use 0x300 to 0x302. The video capture reads
		/// start at 0x320 and the audio capture reads at 0x340.
		/// </summary>
		public const int TSI_R_CAP_STATUS = 0x300;
		public const int TSI_W_CAP_COMMAND = 0x301;
		public const int TSI_CAP_CONFIG = 0x302;
		public const int TSI_R_VIDCAP_WIDTH = 0x320;
		public const int TSI_R_VIDCAP_HEIGHT = 0x321;
		public const int TSI_R_VIDCAP_DATA_FORMAT = 0x323;
		public const int TSI_R_VIDCAP_FRAME_DATA = 0x324;
		public const int TSI_R_VIDCAP_MIN_BUFFER_SIZE = 0x325;
		public const int TSI_R_VIDCAP_TIMESTAMP = 0x326;
		public const int TSI_R_VIDCAP_COLOR_MODE = 0x327;
		public const int TSI_R_VIDCAP_COLORIMETRY = 0x328;
		public const int TSI_R_VIDCAP_FRAME_COUNTER = 0x329;
		public const int TSI_R_VIDCAP_HEADER = 0x32a;
		public const int TSI_R_VIDCAP_PROCESSED_FRAME_DATA = 0x32b;
		public const int TSI_R_VIDCAP_PROCESSED_FRAME_SIZE = 0x32c;
		public const int TSI_VIDCAP_FRAME_PROCESSING_METHOD = 0x32d;
		public const int TSI_VIDCAP_CUSTOM_CONVERSION = 0x32e;
		public const int TSI_VIDCAP_CUSTOM_CLAMPS = 0x32f;
		public const int TSI_R_AUDCAP_CHANNEL_COUNT = 0x340;
		public const int TSI_R_AUDCAP_SAMPLE_COUNT = 0x341;
		public const int TSI_R_AUDCAP_SAMPLE_SIZE = 0x343;
		public const int TSI_R_AUDCAP_SAMPLE_FORMAT = 0x344;
		public const int TSI_R_AUDCAP_FRAME_DATA = 0x345;
		public const int TSI_R_AUDCAP_SAMPLE_RATE = 0x346;
		public const int TSI_R_AUDCAP_SAMPLE_DATA = 0x347;
		public const int TSI_R_AUDCAP_TIMESTAMP = 0x348;
		public const int TSI_R_AUDCAP_FRAME_COUNTER = 0x349;
		public const int TSI_R_AUDCAP_CHANNEL_STS = 0x34A;
		public const int TSI_R_AUDCAP_MIN_BUFFER_SIZE = 0x34B;
		/// <summary>
		/// Event reads and event capture controls share the block from 0x360 to 0x367.
		/// </summary>
		public const int TSI_R_EVENT_SIZE = 0x360;
		public const int TSI_R_EVENT_DATA = 0x361;
		public const int TSI_EVCAP_HDMI_PACKETS_EN = 0x362;
		public const int TSI_EVCAP_SDP_PACKETS_EN = 0x363;
		public const int TSI_EVCAP_EVENT_SRC_EN = 0x364;
		public const int TSI_R_EVCAP_DATA = 0x365;
		public const int TSI_R_EVCAP_COUNT = 0x366;
		public const int TSI_EVCAP_CTRL = 0x367;

		/// <summary>
		/// Equals the OR of every UCD_ bit below: 0x3 for DPOUT, 0x1F0 for DPIN, 0x7000 for HDIN,
		/// 0x30000 for HDOUT, 0x100000 for USBCOUT and 0x7F000000 for the seven FWLOG bits.
		/// Together these give 0x7F1371F3. Bit 31 is never used, so every mask here stays a
		/// positive int.
		/// </summary>
		public const int UCD_ALL_EVENTS = 0x7F1371F3;
		/// <summary>
		/// The OR of the seven UCD_FWLOG_ bits, 0x01000000 through 0x40000000.
		/// </summary>
		public const int UCD_FW_EVENTS = 0x7F000000;
		/// <summary>
		/// A zero mask: AND-ing it with any value gives zero.
		/// </summary>
		public const int UCD_NO_EVENTS = 0;
		public const int UCD_DPOUT_HPD = 0x00000001;
		public const int UCD_DPOUT_AUX = 0x00000002;
		public const int UCD_DPIN_EV_HPD = 0x00000010;
		public const int UCD_DPIN_EV_AUX = 0x00000020;
		public const int UCD_DPIN_EV_SDP = 0x00000040;
		public const int UCD_DPIN_EV_MSA_CHANGE = 0x00000080;
		public const int UCD_DPIN_EV_VBID_CHANGE = 0x00000100;
		public const int UCD_HDIN_EV_HPD = 0x00001000;
		public const int UCD_HDIN_EV_HDMI = 0x00002000;
		public const int UCD_HDIN_EV_I2C = 0x00004000;
		public const int UCD_HDOUT_EV_HPD = 0x00010000;
		public const int UCD_HDOUT_EV_I2C = 0x00020000;
		public const int UCD_USBCOUT_EV_PD = 0x00100000;
		/// <summary>
		/// The log level bits take one bit each, from CRIT at bit 24 to VERBOSE at bit 30, so
		/// several levels can be OR-ed into one mask.
		/// </summary>
		public const int UCD_FWLOG_CRIT = 0x01000000;
		public const int UCD_FWLOG_ERROR = 0x02000000;
		public const int UCD_FWLOG_WARNING = 0x04000000;
		public const int UCD_FWLOG_NOMINAL = 0x08000000;
		public const int UCD_FWLOG_INFO = 0x10000000;
		public const int UCD_FWLOG_DEBUG = 0x20000000;
		public const int UCD_FWLOG_VERBOSE = 0x40000000;
		/// <summary>
		/// The base and TSI_R_MEMORY_SIZE share 0x880, and the memory items run consecutively to
		/// 0x886.
		/// </summary>
		public const int TSI_MEMORY_BASE = 0x880;		// Memory manager
		public const int TSI_R_MEMORY_SIZE = 0x880;
		public const int TSI_R_MEMORY_MAX_BLOCK_AMOUNT = 0x881;
		public const int TSI_W_MEMORY_RESET = 0x882;
		public const int TSI_MEMORY_LAYOUT = 0x883;
		public const int TSI_MEMORY_BLOCK_INDEX = 0x884;
		public const int TSI_W_MEMORY_WRITE = 0x885;
		public const int TSI_MEMORY_BLOCK_TYPE = 0x886;
		/// <summary>
		/// Sink commands use 0x1 to 0x5 and source commands 0x101 to 0x107. A source command whose
		/// name also exists for the sink is that sink value plus 0x100, e.g. 0x1 and 0x101 for
		/// loading test keys.
		/// </summary>
		public const int H1_SINK_LOAD_TEST_KEYS = 0x1;		// Sink only commands
		public const int H1_SINK_LOAD_PROD_KEYS = 0x2;
		public const int H1_SINK_UNLOAD_KEYS = 0x3;
		public const int H1_SINK_SET_CAPABLE = 0x4;
		public const int H1_SINK_CLEAR_CAPABLE = 0x5;
		public const int H1_SOURCE_LOAD_TEST_KEYS = 0x101;		// Source only commands
		public const int H1_SOURCE_LOAD_PROD_KEYS = 0x102;
		public const int H1_SOURCE_UNLOAD_KEYS = 0x103;
		public const int H1_SOURCE_AUTHENTICATE = 0x104;
		public const int H1_SOURCE_DE_AUTHENTICATE = 0x105;
		public const int H1_SOURCE_ENABLE_ENCRYPT = 0x106;
		public const int H1_SOURCE_DISABLE_ENCRYPT = 0x107;
		/// <summary>
		/// The combined H1_ names reuse the sink values 0x1 to 0x5 unchanged, so each equals its
		/// H1_SINK_ counterpart.
		/// </summary>
		public const int H1_LOAD_TEST_KEYS = 0x1;		// Commands applicable to source & sink
		public const int H1_LOAD_PROD_KEYS = 0x2;
		public const int H1_UNLOAD_KEYS = 0x3;
		public const int H1_SET_CAPABLE = 0x4;
		public const int H1_CLEAR_CAPABLE = 0x5;
		/// <summary>
		/// H2_ commands use the same numbers as the matching H1_ names; H2_SOURCE_AUTHENTICATE and
		/// H1_SOURCE_AUTHENTICATE are both 0x104. The H2 list begins at 0x2.
		/// </summary>
		public const int H2_SINK_LOAD_PROD_KEYS = 0x2;		// Sink only commands
		public const int H2_SINK_UNLOAD_KEYS = 0x3;
		public const int H2_SINK_SET_CAPABLE = 0x4;
		public const int H2_SINK_CLEAR_CAPABLE = 0x5;
		public const int H2_SOURCE_LOAD_PROD_KEYS = 0x102;		// Source only commands
		public const int H2_SOURCE_UNLOAD_KEYS = 0x103;
		public const int H2_SOURCE_AUTHENTICATE = 0x104;
		public const int H2_SOURCE_DE_AUTHENTICATE = 0x105;
		public const int H2_SOURCE_ENABLE_ENCRYPT = 0x106;
		public const int H2_SOURCE_DISABLE_ENCRYPT = 0x107;
		public const int H2_LOAD_PROD_KEYS = 0x2;		// Commands applicable to source & sink
		public const int H2_UNLOAD_KEYS = 0x3;
		public const int H2_SET_CAPABLE = 0x4;
		public const int H2_CLEAR_CAPABLE = 0x5;
		/// <summary>
		/// LVDS items use 0x2A0 to 0x2A2.
		/// </summary>
		public const int TSI_LVDS_CHANNELS = 0x2A0;		// RO
		public const int TSI_LVDS_SIGNAL_COLOR_DEPTH = 0x2A1;
		public const int TSI_LVDS_MAPPING_MODE = 0x2A2;
		/// <summary>
		/// DPRX link items run one per id from 0x02b0 to 0x02c7. AUX swing capability and control
		/// follow at 0x02d0 and 0x02d1.
		/// </summary>
		public const int TSI_R_DPRX_LINK_STATUS_FLAGS = 0x02b0;
		public const int TSI_R_DPRX_LT_STATUS_FLAGS = 0x02b1;
		public const int TSI_R_DPRX_LINK_VOLTAGE_SWING = 0x02b2;
		public const int TSI_R_DPRX_LINK_PRE_EMPHASIS = 0x02b3;
		public const int TSI_R_DPRX_LINK_LANE_COUNT = 0x02b4;
		public const int TSI_R_DPRX_LINK_RATE = 0x02b5;
		public const int TSI_R_DPRX_VC_COUNT = 0x02b6;
		public const int TSI_R_DPRX_VC_DATA = 0x02b7;
		public const int TSI_R_DPRX_ERROR_COUNTS = 0x02b8;
		public const int TSI_W_DPRX_DPCD_BASE = 0x02b9;
		public const int TSI_DPRX_DPCD_DATA = 0x02ba;
		public const int TSI_DPRX_LOG_CTRL = 0x02bb;
		public const int TSI_DPRX_FEC_CTRL = 0x02bc;
		public const int TSI_DPRX_DSC_CTRL = 0x02bd;
		public const int TSI_DPRX_MSA_SIZE = 0x02be;
		public const int TSI_DPRX_MSA_LOG = 0x02bf;
		public const int TSI_DPRX_MAX_LANES = 0x02c0;
		public const int TSI_DPRX_MAX_LINK_RATE = 0x02c1;
		public const int TSI_DPRX_LINK_FLAGS = 0x02c2;
		public const int TSI_DPRX_STREAM_SELECT = 0x02c3;
		/// <summary>
		/// Per-channel CRC reads in R, G, B order, like the TSI_R_DPTX_CRC_ and TSI_R_HDRX_CRC_
		/// sets.
		/// </summary>
		public const int TSI_R_DPRX_CRC_R = 0x02c4;
		public const int TSI_R_DPRX_CRC_G = 0x02c5;
		public const int TSI_R_DPRX_CRC_B = 0x02c6;
		public const int TSI_R_DPRX_HW_CAPS = 0x02c7;
		public const int TSI_R_DPRX_AUX_SWING_CAPS = 0x02d0;
		public const int TSI_DPRX_AUX_SWING_CTRL = 0x02d1;
		/// <summary>
		/// USBC items run one per id from 0x0600 to 0x0618.
		/// </summary>
		public const int TSI_W_USBC_CABLE_CONTROL = 0x0600;
		public const int TSI_W_USBC_INITIAL_ROLE = 0x0601;
		public const int TSI_USBC_DP_ALT_MODE_SETUP = 0x0602;
		public const int TSI_W_USBC_ROLE_CONTROL = 0x0603;
		public const int TSI_W_USBC_DP_ALT_MODE_COMMAND = 0x0604;
		public const int TSI_R_USBC_TE_HW_CONFIGURATION = 0x0605;
		public const int TSI_R_USBC_CABLE_STATUS = 0x0606;
		public const int TSI_R_USBC_ROLE_STATUS = 0x0607;
		public const int TSI_R_USBC_DP_ALT_MODE_STATUS = 0x0608;
		public const int TSI_R_USBC_POWER_STATUS = 0x0609;
		public const int TSI_R_USBC_POWER_SOURCE_PDO = 0x060a;
		public const int TSI_R_USBC_POWER_SINK_RDO = 0x060b;
		public const int TSI_R_USBC_IDO_TABLE = 0x060c;
		public const int TSI_USBC_EPU_LOAD_CONTROL = 0x060d;
		public const int TSI_USBC_PWR_CONTRACT_CONTROL = 0x060e;
		public const int TSI_USBC_PWR_CONTRACT_SELECT = 0x060f;
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO = 0x0610;
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO = 0x0611;
		public const int TSI_R_USBC_PWR_REMOTE_SINK_PDO = 0x0612;
		public const int TSI_R_USBC_PWR_REMOTE_SOURCE_PDO = 0x0613;
		public const int TSI_R_USBC_PD_STATUS = 0x0614;
		public const int TSI_W_USBC_PD_COMMAND = 0x0615;
		public const int TSI_USBC_RESISTANCE_CTRL = 0x0616;
		public const int TSI_R_USBC_INT_RESISTANCE_STATUS = 0x0617;
		public const int TSI_R_USBC_EXT_RESISTANCE_STATUS = 0x0618;
		/// <summary>
		/// USBC power items occupy 0x0FE0 to 0x0FF1. Source PDO fields are at 0x0FE1 to 0x0FE8 and
		/// sink PDO fields at 0x0FE9 to 0x0FEF.
		/// </summary>
		public const int TSI_USBC_PWR_COMMAND = 0x0FE0;				// IDLE | NEGOTIATION | RENEGOTIATION 
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_SELECT = 0x0FE1;    	// 0...core->power.lpdo.cnt - 1
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_TYPE = 0x0FE2;      	// TYPE_FIXED_SUPPLY | TYPE_VARIABLE_SUPPLY_NON_BATTERY | TYPE_VARIABLE_SUPPLY_BATTERY
		/// <summary>
		/// 1023 is the largest value of a 10-bit field (2^10 - 1). In 10 mA units it corresponds to
		/// 10230 mA.
		/// </summary>
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_MAX_CURRENT = 0x0FE3;	// Max: 1023 (etValue 10 mA units)		
		/// <summary>
		/// In 50 mV units, 1023 corresponds to 51150 mV.
		/// </summary>
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_VOLTAGE = 0x0FE4;   	// Max: 1023 (ETValue 50 mV units) 
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_PEAK_CURRENT = 0x0FE5; 	// TYPE_PEAK_CURRENT1 | TYPE_PEAK_CURRENT2
		/// <summary>
		/// In 250 mW units, 1023 corresponds to 255750 mW.
		/// </summary>
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_MAX_POWER = 0x0FE6;  	// Max: 1023 (ETValue 250 mW units) 
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_MAX_VOLTAGE = 0x0FE7;  	// Max: 1023 (ETValue 50 mV units) 	
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_MIN_VOLTAGE = 0x0FE8;  	// Max: 1023 (ETValue 50 mV units) 	

		/// <summary>
		/// The sink PDO items mirror the source list but have no PEAK_CURRENT entry. That makes
		/// seven sink fields (0x0FE9 to 0x0FEF) against eight source fields.
		/// </summary>
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_SELECT = 0x0FE9;     	// 0...core->power.lpdo.cnt - 1
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_TYPE = 0x0FEA;       	// TYPE_FIXED_SUPPLY | TYPE_VARIABLE_SUPPLY_NON_BATTERY | TYPE_VARIABLE_SUPPLY_BATTERY 
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_MAX_CURRENT = 0x0FEB; 	// Max: 1023 (etValue 10 mA units)			
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_VOLTAGE = 0x0FEC;    	// Max: 1023 (etValue 50 mV units) 
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_MAX_POWER = 0x0FED;    	// Max: 1023 (ETValue 250 mW units) 
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_MAX_VOLTAGE = 0x0FEE;   	// Max: 1023 (ETValue 50 mV units)
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_MIN_VOLTAGE = 0x0FEF;   	// Max: 1023 (ETValue 50 mV units)

		/// <summary>
		/// Bits 25 to 29 form a five-bit field holding values 0 to 31. There is one such item for
		/// the source PDO and one for the sink PDO.
		/// </summary>
		public const int TSI_USBC_PWR_LOCAL_SOURCE_PDO_FIXED_SUPPLY_BITS_25_TO_29 = 0x0FF0;
		public const int TSI_USBC_PWR_LOCAL_SINK_PDO_FIXED_SUPPLY_BITS_25_TO_29 = 0x0FF1;
		/// <summary>
		/// Pattern generator items run one per id from 0x0700 to 0x0719. The chained data and frame
		/// type items follow at 0x720 and 0x721.
		/// </summary>
		public const int TSI_PG_ENABLED_STREAM_COUNT = 0x0700;
		public const int TSI_R_PG_MAX_STREAM_COUNT = 0x0701;
		public const int TSI_PG_STREAM_SELECT = 0x0702;
		public const int TSI_W_PG_COMMAND = 0x0703;
		/// <summary>
		/// The custom timing set is eight consecutive items: four horizontal (0x0704 to 0x0707) and
		/// four vertical (0x0708 to 0x070B), both in total, start, active, sync width order.
		/// </summary>
		public const int TSI_PG_CUSTOM_TIMING_HTOTAL = 0x0704;		// pixel
		public const int TSI_PG_CUSTOM_TIMING_HSTART = 0x0705;
		public const int TSI_PG_CUSTOM_TIMING_HACTIVE = 0x0706;
		public const int TSI_PG_CUSTOM_TIMING_HSYNCW = 0x0707;
		public const int TSI_PG_CUSTOM_TIMING_VTOTAL = 0x0708;		// line	
		public const int TSI_PG_CUSTOM_TIMING_VSTART = 0x0709;
		public const int TSI_PG_CUSTOM_TIMING_VACTIVE = 0x070A;
		public const int TSI_PG_CUSTOM_TIMING_VSYNCW = 0x070B;
		public const int TSI_PG_CUSTOM_TIMING_FLAGS = 0x070C;
		public const int TSI_PG_CUSTOM_TIMING_FIELD_RATE = 0x070D;	// field/frame rate
		public const int TSI_R_PG_PREDEF_TIMING_COUNT = 0x070E;		// Count of timing types available
		public const int TSI_W_PG_PREDEF_TIMING_SELECT = 0x070F;	// Select timing type for output [0-n]
		public const int TSI_R_PG_PREDEF_PATTERN_COUNT = 0x0710;
		public const int TSI_PG_PREDEF_PATTERN_SELECT = 0x0711;
		public const int TSI_R_PG_PREDEF_PATTERN_NAME = 0x0712;
		public const int TSI_R_PG_PREDEF_PATTERN_ID = 0x0713;
		public const int TSI_PG_PREDEF_PATTERN_PARAMS = 0x0714;
		public const int TSI_PG_CUSTOM_PATTERN_WIDTH = 0x0715;
		public const int TSI_PG_CUSTOM_PATTERN_HEIGHT = 0x0716;
		public const int TSI_PG_CUSTOM_PATTERN_PIXEL_FORMAT = 0x0717;
		public const int TSI_PG_CUSTOM_PATTERN_DATA = 0x0718;
		public const int TSI_PG_CUSTOM_PATTERN_INDEX = 0x0719;

		public const int TSI_PG_CUSTOM_PATTERN_CHAINED_DATA = 0x720;
		public const int TSI_PG_CUSTOM_PATTERN_FRAME_TYPE = 0x721;
		/// <summary>
		/// Same numbers as the TSI_SRC_DP_ set from 0x0780 to 0x0792, so either name works for
		/// those items.
		/// </summary>
		public const int TSI_DPTX_LINK_CFG_LANES = 0x0780;
		public const int TSI_DPTX_LINK_CFG_BIT_RATE = 0x0781;
		public const int TSI_DPTX_CFG_FLAGS = 0x0782;
		public const int TSI_DPTX_OVERRIDE_VOLTAGE_SWING = 0x0783;
		public const int TSI_DPTX_OVERRIDE_PRE_EMPHASIS = 0x0784;
		public const int TSI_DPTX_DP_LINK_PATTERN = 0x0785;
		public const int TSI_W_DPTX_COMMAND = 0x0786;
		public const int TSI_R_DPTX_HPD_STATUS = 0x0787;
		public const int TSI_R_DPTX_LT_RESULT = 0x0788;
		public const int TSI_R_DPTX_LINK_STATUS_BITS = 0x0789;
		public const int TSI_R_DPTX_LINK_STATUS_VOLT_SWING = 0x078a;
		public const int TSI_R_DPTX_LINK_STATUS_LANE_COUNT = 0x078b;
		public const int TSI_R_DPTX_LINK_STATUS_BIT_RATE = 0x078c;
		public const int TSI_R_DPTX_LINK_STATUS_PRE_EMP = 0x078d;
		public const int TSI_R_DPTX_CRC_R = 0x0790;
		public const int TSI_R_DPTX_CRC_G = 0x0791;
		public const int TSI_R_DPTX_CRC_B = 0x0792;
		/// <summary>
		/// 0x0793 to 0x0797 exist only under the TSI_DPTX_ names.
		/// </summary>
		public const int TSI_W_DPTX_DPCD_BASE = 0x0793;
		public const int TSI_DPTX_DPCD_DATA = 0x0794;
		public const int TSI_R_DPTX_HW_CAPS = 0x0795;
		public const int TSI_R_DPTX_AUX_SWING_CAPS = 0x0796;
		public const int TSI_DPTX_AUX_SWING_CTRL = 0x0797;
		/// <summary>
		/// HDMI source control, status and capability items use 0x0800 to 0x0802.
		/// </summary>
		public const int TSI_W_SRC_HDMI_CONTROL = 0x0800;
		public const int TSI_R_SRC_HDMI_STATUS = 0x0801;
		public const int TSI_R_SRC_HDMI_DUT_CAPS = 0x0802;
		/// <summary>
		/// HDTX log control bits: HPD is bit 0 and I2C is bit 1. The HDRX set below puts I2C at bit
		/// 2, so the two sets cannot be swapped for one another.
		/// </summary>
		public const int TSI_HDTX_LOG_CTRL_VALUE_HPD = 0x00000001;
		public const int TSI_HDTX_LOG_CTRL_VALUE_I2C = 0x00000002;
		/// <summary>
		/// TSI_PLAYBACK_START and TSI_PLAYBACK_ENABLE_VIDEO are both 1 and STOP is 0, so a stored 1
		/// matches either name. The ENABLE_ values are single bits that can be OR-ed, e.g. video
		/// plus audio is 0x5.
		/// </summary>
		public const int TSI_PLAYBACK_STOP = 0x00000000;
		public const int TSI_PLAYBACK_START = 0x00000001;
		public const int TSI_PLAYBACK_ENABLE_VIDEO = 0x00000001;
		public const int TSI_PLAYBACK_ENABLE_PACKETS = 0x00000002;
		public const int TSI_PLAYBACK_ENABLE_AUDIO = 0x00000004;
		/// <summary>
		/// HDRX link status, link control, ARC status and the three CRC reads use 0x0810 to 0x0815.
		/// </summary>
		public const int TSI_R_HDRX_LINK_STATUS = 0x0810;
		public const int TSI_W_HDRX_LINK_CONTROL = 0x0811;
		public const int TSI_R_HDRX_ARC_STATUS = 0x0812;
		public const int TSI_R_HDRX_CRC_R = 0x0813;
		public const int TSI_R_HDRX_CRC_G = 0x0814;
		public const int TSI_R_HDRX_CRC_B = 0x0815;
		public const int TSI_R_SINK_HDMI_FPERIOD = 0x0816;		// Frame period (Period in LCNT 27MHz of one refresh in 8888.88 Hz)
		public const int TSI_R_SINK_HDMI_VIDEO_MODE = 0x0817;		// FVA factor
		/// <summary>
		/// The base equals the command item at 0x0820, and the timing reads follow at 0x0821 to
		/// 0x082c.
		/// </summary>
		public const int TSI_HDRX_TIM_BASE = 0x0820;
		public const int TSI_W_HDRX_TIM_COMMAND = 0x0820;
		public const int TSI_R_HDRX_TIM_HTOTAL = 0x0821;
		public const int TSI_R_HDRX_TIM_VTOTAL = 0x0822;
		public const int TSI_R_HDRX_TIM_HACTIVE = 0x0823;
		public const int TSI_R_HDRX_TIM_VACTIVE = 0x0824;
		public const int TSI_R_HDRX_TIM_HSTART = 0x0825;
		public const int TSI_R_HDRX_TIM_VSTART = 0x0826;
		public const int TSI_R_HDRX_TIM_HSYNC_WIDTH = 0x0827;
		public const int TSI_R_HDRX_TIM_VSYNC_WIDTH = 0x0828;
		public const int TSI_R_HDRX_TIM_COLOR_DEPTH = 0x0829;
		public const int TSI_R_HDRX_TIM_FRATE = 0x082a;
		public const int TSI_R_HDRX_TIM_COLOR_MODE = 0x082b;
		public const int TSI_R_HDRX_TIM_COLORIMETRY = 0x082c;
		/// <summary>
		/// The HDRX log bits 1, 2 and 4 can be OR-ed into one value, e.g. HPD | I2C = 5.
		/// </summary>
		public const int TSI_HDRX_LOG_CTRL_VALUE_HPD = 0x00000001;
		public const int TSI_HDRX_LOG_CTRL_VALUE_INFO = 0x00000002;
		public const int TSI_HDRX_LOG_CTRL_VALUE_I2C = 0x00000004;
		/// <summary>
		/// ARC control sits alone at 0x1210.
		/// </summary>
		public const int TSI_W_ARC_CONTROL = 0x1210;


		/// <summary>
		/// Test setting ids 0x1000 to 0x1009 are declared uint, while those from 0x1080 on are int.
		/// Comparing one kind with the other widens to long.
		/// </summary>
		public const uint TSI_TEST_LENGTH = 0x1000;
		public const uint TSI_LIM_FRAME_MISMATCHES = 0x1001;
		public const uint TSI_LIM_PIXEL_MISMATCHES = 0x1002;
		public const uint TSI_PIXEL_TOLERANCE = 0x1003;
		public const uint TSI_R_VIDEO_TEST_RAW_RESULTS_DATA = 0x1008;
		public const uint TSI_HDCP_REQUIREMENT = 0x1009;
		/// <summary>
		/// Auto-save and export items: 0x1080 to 0x1082 hold the limits and target folder, then
		/// 0x108e to 0x1097 hold the export access and frame fields.
		/// </summary>
		public const int TSI_MAX_AUTO_SAVE_FAILED = 0x1080;
		public const int TSI_FAILED_FRAME_TARGET_FOLDER = 0x1081;
		public const int TSI_MAX_EXPORT_FAILED = 0x1082;
		public const int TSI_EXPORTED = 0x108e;
		public const int TSI_EXPORT_ACCESS_INDEX = 0x108f;
		public const int TSI_EXPORT_WIDTH = 0x1090;
		public const int TSI_EXPORT_HEIGHT = 0x1091;
		public const int TSI_EXPORT_ELEMENT_SIZE = 0x1092;
		public const int TSI_EXPORT_ELEMENT_WIDTH = 0x1093;
		public const int TSI_EXPORT_ELEMENT_HEIGHT = 0x1094;
		public const int TSI_EXPORT_COLOR_DEPTH = 0x1095;
		public const int TSI_EXPORT_ELEMENT_FORMAT = 0x1096;
		public const int TSI_EXPORT_FRAME_DATA = 0x1097;
		/// <summary>
		/// The audio test settings take consecutive ids 0x2020 to 0x2024.
		/// </summary>
		public const int TSI_EXPECTED_SAMPLE_RATE = 0x2020;
		public const int TSI_EXPECTED_AUDIO_FREQUENCY = 0x2021;
		public const int TSI_AUDIO_FREQUENCY_TOLERANCE = 0x2022;
		public const int TSI_AUDIO_GLITCH_DETECT_TRESHOLD = 0x2023;
		public const int TSI_AUDIO_GLITCHES_ALLOWED = 0x2024;
		/// <summary>
		/// The two frame blank items are 0x2030 and 0x203f, fifteen ids apart.
		/// </summary>
		public const int TSI_FRAME_BLANK_TOP = 0x2030;
		public const int TSI_FRAME_BLANK_BOT = 0x203f;
		/// <summary>
		/// The input and output EDID items differ by one. The input value also appears as
		/// TSI_CURRENT_SINK_EDID.
		/// </summary>
		public const int TSI_EDID_TE_INPUT = 0x00001100;
		public const int TSI_EDID_TE_OUTPUT = 0x00001101;
		public const int TSI_HDCP_CAPABILITY = 0x1200;
		public const int TSI_HPD_LENGTH = 0x1201;
		/// <summary>
		/// The block spans 0xF800 to 0xFFD0 inclusive: 0xFFD0 - 0xF800 + 1 = 0x7D1 = 2001 ids,
		/// which equals TSI_R_TDATA_BLOCK_WORD_COUNT.
		/// </summary>
		public const int TSI_R_TDATA_BLOCK_FIRST = 0xF800;
		public const int TSI_R_TDATA_BLOCK_LAST = 0xFFD0;
		public const int TSI_R_TDATA_BLOCK_WORD_COUNT = 0x07D1;
		public const int TSI_R_TDATA_BLOCK_SIZE = 0xFFFF;
		/// <summary>
		/// The first id of the block, equal to TSI_R_TDATA_BLOCK_FIRST.
		/// </summary>
		public const int TSI_R_TDATA_GENERIC_STRUCT_VERSION = 0xF800;
		/// <summary>
		/// The USBC names below reuse 0xF801 onward in three overlapping sets: EL VCC/VCONN, VAUX,
		/// and EL VBUS/GND. 0xF801 alone matches TSI_R_TDATA_USBC_EL_VCC1, TSI_R_TDATA_USBC_VAUX1_P
		/// and TSI_R_TDATA_USBC_EL_VBUS_V, so the number cannot tell them apart.
		/// </summary>
		public const int TSI_R_TDATA_USBC_EL_VCC1 = 0xf801;
		public const int TSI_R_TDATA_USBC_EL_VCONN1 = 0xf802;
		public const int TSI_R_TDATA_USBC_EL_VCC2 = 0xf803;
		public const int TSI_R_TDATA_USBC_EL_VCONN2 = 0xf804;
		public const int TSI_R_TDATA_USBC_VAUX1_P = 0xf801;
		public const int TSI_R_TDATA_USBC_VAUX1_N = 0xf802;
		public const int TSI_R_TDATA_USBC_VAUX2_P = 0xf803;
		public const int TSI_R_TDATA_USBC_VAUX2_N = 0xf804;
		/// <summary>
		/// This set reaches furthest, using 0xF801 to 0xF809: one VBUS voltage, four VBUS currents
		/// and four GND currents.
		/// </summary>
		public const int TSI_R_TDATA_USBC_EL_VBUS_V = 0xF801;
		public const int TSI_R_TDATA_USBC_EL_VBUS_I1 = 0xF802;
		public const int TSI_R_TDATA_USBC_EL_VBUS_I2 = 0xF803;
		public const int TSI_R_TDATA_USBC_EL_VBUS_I3 = 0xF804;
		public const int TSI_R_TDATA_USBC_EL_VBUS_I4 = 0xF805;
		public const int TSI_R_TDATA_USBC_EL_GND_I1 = 0xF806;
		public const int TSI_R_TDATA_USBC_EL_GND_I2 = 0xF807;
		public const int TSI_R_TDATA_USBC_EL_GND_I3 = 0xF808;
		public const int TSI_R_TDATA_USBC_EL_GND_I4 = 0xF809;

		/// <summary>
		/// The ADC range holds 0x120ff - 0x12000 + 1 = 256 ids, which equals TSI_R_ADC_WORD_COUNT
		/// (0x0100).
		/// </summary>
		public const int TSI_R_ADC_FIRST = 0x12000;			/* 73728 */
		public const int TSI_R_ADC_LAST = 0x120ff;			/* 73983 */
		public const int TSI_R_ADC_WORD_COUNT = 0x0100;
		/// <summary>
		/// ADC control and timeout sit just past the range end, at 0x12100 and 0x12101, so they
		/// fall outside the read ids.
		/// </summary>
		public const int TSI_W_USBC_ADC_CTRL = 0x12100;		/* STOP = 0, START = 1 */
		public const int TSI_W_USBC_ADC_TIMEOUT = 0x12101;
		/// <summary>
		/// Same value as TSI_R_ADC_VBUS_CURRENT (0x12001), the second ADC id.
		/// </summary>
		public const int TSI_R_USBC_ADC_DATA = 0x12001;
		/// <summary>
		/// A plain count, not an id. Its value, six, matches the number of named TSI_R_ADC_ items
		/// from 0x12000 to 0x12005.
		/// </summary>
		public const int TSI_R_USBC_ADC_BLOCK_SIZE = 6;			
		public const int TSI_R_ADC_VBUS_VOLTAGE = 0x12000;
		public const int TSI_R_ADC_VBUS_CURRENT = 0x12001;
		public const int TSI_R_ADC_VCC1_VOLTAGE = 0x12002;
		public const int TSI_R_ADC_VCC2_VOLTAGE = 0x12003;
		public const int TSI_R_ADC_VCONN_VOLTAGE = 0x12004;
		public const int TSI_R_ADC_VCONN_CURRENT = 0x12005;

		/// <summary>
		/// The test configuration groups from here share the 0x0001xxxx range in 0x100 steps: DVI
		/// RX at 0x00010000, DP RX at 0x00010100, HDMI RX at 0x00010200, and so on. In this stretch
		/// every _BASE has the same value as the first item of its block.
		/// </summary>
		public const int TSI_DVI_RX_BASE = 0x00010000;
		public const int TSI_DVI_RX_TEST_TIMEOUT = 0x00010000;
		public const int TSI_DVI_RX_POWER_LOW_LIMIT = 0x00010001;
		public const int TSI_DVI_RX_POWER_HIGH_LIMIT = 0x00010002;
		public const int TSI_DVI_RX_LINK_LOW_LIMIT = 0x00010003;
		public const int TSI_DVI_RX_LINK_HIGH_LIMIT = 0x00010004;
		public const int TSI_DVI_RX_HPD_ZERO_LOW_LIMIT = 0x00010005;
		public const int TSI_DVI_RX_HPD_ZERO_HIGH_LIMIT = 0x00010006;
		public const int TSI_DVI_RX_HPD_ONE_LOW_LIMIT = 0x00010007;
		public const int TSI_DVI_RX_HPD_ONE_HIGHT_LIMIT = 0x00010008;
		public const int TSI_DVI_RX_DDC_LOW_LIMIT = 0x00010009;
		public const int TSI_DVI_RX_DDC_HIGH_LIMIT = 0x0001000a;
		public const int TSI_DP_RX_BASE = 0x00010100;
		public const int TSI_DP_RX_TEST_TIMEOUT = 0x00010100;
		public const int TSI_DP_RX_LINKS_LOW_VOLTAGE = 0x00010101;
		public const int TSI_DP_RX_LINKS_HI_VOLTAGE = 0x00010102;
		public const int TSI_DP_RX_HPD_ZERO_LOW_VOLTAGE = 0x00010103;
		public const int TSI_DP_RX_HPD_ZERO_HI_VOLTAGE = 0x00010104;
		public const int TSI_DP_RX_HPD_ONE_LOW_VOLTAGE = 0x00010105;
		public const int TSI_DP_RX_HPD_ONE_HI_VOLTAGE = 0x00010106;
		public const int TSI_DP_RX_AUX_P_IDLE_LOW_VOLTAGE = 0x00010107;
		public const int TSI_DP_RX_AUX_P_IDLE_HI_VOLTAGE = 0x00010108;
		public const int TSI_DP_RX_AUX_N_IDLE_LOW_VOLTAGE = 0x00010109;
		public const int TSI_DP_RX_AUX_N_IDLE_HI_VOLTAGE = 0x0001010A;
		public const int TSI_DP_RX_AUX_P_TRIG_VOLTAGE = 0x0001010B;
		public const int TSI_DP_RX_AUX_N_TRIG_VOLTAGE = 0x0001010C;
		public const int TSI_DP_RX_AUX_SIGNAL_CAPT_TIMEOUT = 0x0001010D;
		public const int TSI_DP_RX_AUX_SIGNAL_CAPT_TRIES = 0x0001010E;
		public const int TSI_DP_RX_MAX_DUT_MAX_LANES = 0x0001010F;
		public const int TSI_DP_RX_MAX_DUT_LANE_RATE = 0x00010110;
		public const int TSI_HDMI_RX_BASE = 0x00010200;
		public const int TSI_HDMI_RX_TIMEOUT = 0x00010200;
		public const int TSI_HDMI_RX_POWER_LOW_LIMIT = 0x00010201;
		public const int TSI_HDMI_RX_POWER_HIGH_LIMIT = 0x00010202;
		public const int TSI_HDMI_RX_LINK_LOW_LIMIT = 0x00010203;
		public const int TSI_HDMI_RX_LINK_HIGH_LIMIT = 0x00010204;
		public const int TSI_HDMI_RX_HPD_ZERO_LOW_LIMIT = 0x00010205;
		public const int TSI_HDMI_RX_HPD_ZERO_HIGH_LIMIT = 0x00010206;
		public const int TSI_HDMI_RX_HPD_ONE_LOW_LIMIT = 0x00010207;
		public const int TSI_HDMI_RX_HPD_ONE_HIGHT_LIMIT = 0x00010208;
		public const int TSI_HDMI_RX_DDC_LOW_LIMIT = 0x00010209;
		public const int TSI_HDMI_RX_DDC_HIGH_LIMIT = 0x0001020a;
		public const int TSI_HDMI_RX_CEC_ZERO_LOW_LIMIT = 0x0001020b;
		public const int TSI_HDMI_RX_CEC_ZERO_HIGH_LIMIT = 0x0001020c;
		public const int TSI_HDMI_RX_CEC_ONE_LOW_LIMIT = 0x0001020d;
		public const int TSI_HDMI_RX_CEC_ONE_HIGH_LIMIT = 0x0001020e;
		/// <summary>
		/// The CRC settings occupy 0x00010300 to 0x0001030a. The CRC read items start at
		/// 0x00010380, halfway into the same 0x100 block.
		/// </summary>
		public const int TSI_CRC_VIDEO_BASE = 0x00010300;
		public const int TSI_CRC_TIMEOUT = 0x00010300;
		public const int TSI_CRC_FRAMES_TO_TEST = 0x00010301;
		public const int TSI_CRC_LIM_FRAME_MISMATCHES = 0x00010302;
		public const int TSI_CRC_REF_WIDTH = 0x00010303;
		public const int TSI_CRC_REF_HEIGHT = 0x00010304;
		public const int TSI_CRC_REF_COLORDEPTH = 0x00010305;
		public const int TSI_CRC_REFERENCE_CRC_VALUES = 0x00010306;
		public const int TSI_CRC_REQUIRED_FRAME_RATE = 0x00010307;
		public const int TSI_CRC_FRAME_RATE_TOLERANCE = 0x00010308;
		public const int TSI_CRC_MOTION_TEST_ITERATIONS = 0x00010309;
		public const int TSI_CRC_COLOR_FORMAT = 0x0001030a;
		public const int TSI_R_CRC_VIDEO_BASE = 0x00010380;
		public const int TSI_R_CRC_CAPTURE = 0x00010380;
		/// <summary>
		/// The CEC and USBC EL blocks follow at 0x00010400 and 0x00010500, each with its timeout as
		/// the base item.
		/// </summary>
		public const int TSI_HDMI_RX_CEC_BASE = 0x00010400;
		public const int TSI_HDMI_RX_CEC_TIMEOUT = 0x00010400;
		public const int TSI_HDMI_RX_CEC_LOCAL_PHY_ADDR = 0x00010401;
		public const int TSI_USBC_EL_BASE = 0x00010500;
		public const int TSI_USBC_EL_TIMEOUT = 0x00010500;
		public const int TSI_USBC_EL_DUT_CAPS = 0x00010501;
		public const int TSI_USBC_EL_REPLUG_TIME = 0x00010502;
		public const int TSI_USBC_EL_DUT_ATTACH_TIMEOUT = 0x00010503;
		public const int TSI_USBC_EL_PWR_CONTRACT_TIMEOUT = 0x00010504;
		public const int TSI_USBC_EL_CC_LOW_VOLTAGE_1 = 0x00010505;
		public const int TSI_USBC_EL_CC_HI_VOLTAGE_1 = 0x00010506;
		public const int TSI_USBC_EL_CC_LOW_VOLTAGE_2 = 0x00010507;
		public const int TSI_USBC_EL_CC_HI_VOLTAGE_2 = 0x00010508;
		public const int TSI_USBC_EL_CC_LOW_VOLTAGE_3 = 0x00010509;
		public const int TSI_USBC_EL_CC_HI_VOLTAGE_3 = 0x0001050a;
		public const int TSI_USBC_EL_VCON_LOW_VOLTAGE = 0x0001050b;
		public const int TSI_USBC_EL_VCON_HI_VOLTAGE = 0x0001050c;
		public const int TSI_USBC_EL_DP_ALT_TIMEOUT = 0x0001050d;
		public const int TSI_USBC_EL_AUX_P_IDLE_LOW_VOLTAGE = 0x0001050e;
		public const int TSI_USBC_EL_AUX_P_IDLE_HI_VOLTAGE = 0x0001050f;
		public const int TSI_USBC_EL_AUX_N_IDLE_LOW_VOLTAGE = 0x00010510;
		public const int TSI_USBC_EL_AUX_N_IDLE_HI_VOLTAGE = 0x00010511;
		public const int TSI_USBC_EL_VBUS_LOW_VOLTAGE = 0x00010512;
		public const int TSI_USBC_EL_VBUS_HI_VOLTAGE = 0x00010513;
		public const int TSI_USBC_EL_VBUS_CURRENT_MAX_DEV = 0x00010514;
		public const int TSI_USBC_EL_GND_CURRENT_MAX_DEV = 0x00010515;
		public const int TSI_USBC_EL_PWR_MEASURE_DELAY = 0x00010516;
		public const int TSI_USBC_EL_MIN_DUT_CURRENT = 0x00010517;
		/// <summary>
		/// Each infoframe id is the range start plus a low byte: 0x00 to 0x0F for the first sixteen
		/// names, and 0x81 to 0x85 plus 0x87 for the rest. For example, TSI_R_HDMI_INFOFRAME_AVI is
		/// 0x00011000 + 0x82. The range end 0x000110ff leaves room for 256 such ids.
		/// </summary>
		public const int TSI_R_HDMI_INFOFRAME_BASE = 0x00011000;
		public const int TSI_R_HDMI_INFOFRAME_RANGE_START = 0x00011000;
		public const int TSI_R_HDMI_INFOFRAME_RANGE_END = 0x000110ff;
		public const int TSI_R_HDMI_INFOFRAME_NULL = 0x00011000;
		public const int TSI_R_HDMI_INFOFRAME_ACR = 0x00011001;
		public const int TSI_R_HDMI_INFOFRAME_ASP = 0x00011002;
		public const int TSI_R_HDMI_INFOFRAME_GCP = 0x00011003;
		public const int TSI_R_HDMI_INFOFRAME_ACP = 0x00011004;
		public const int TSI_R_HDMI_INFOFRAME_ISRC1 = 0x00011005;
		public const int TSI_R_HDMI_INFOFRAME_ISRC2 = 0x00011006;
		public const int TSI_R_HDMI_INFOFRAME_OBA = 0x00011007;
		public const int TSI_R_HDMI_INFOFRAME_DTS = 0x00011008;
		public const int TSI_R_HDMI_INFOFRAME_HBR = 0x00011009;
		public const int TSI_R_HDMI_INFOFRAME_GMP = 0x0001100A;
		public const int TSI_R_HDMI_INFOFRAME_3D_ASP = 0x0001100B;
		public const int TSI_R_HDMI_INFOFRAME_3D_OBA = 0x0001100C;
		public const int TSI_R_HDMI_INFOFRAME_AMP = 0x0001100D;
		public const int TSI_R_HDMI_INFOFRAME_MST_ASP = 0x0001100E;
		public const int TSI_R_HDMI_INFOFRAME_MST_OBA = 0x0001100F;
		public const int TSI_R_HDMI_INFOFRAME_VSI = 0x00011081;
		public const int TSI_R_HDMI_INFOFRAME_AVI = 0x00011082;
		public const int TSI_R_HDMI_INFOFRAME_SPD = 0x00011083;
		public const int TSI_R_HDMI_INFOFRAME_AIF = 0x00011084;
		public const int TSI_R_HDMI_INFOFRAME_MPEG = 0x00011085;
		public const int TSI_R_HDMI_INFOFRAME_DRM = 0x00011087;
		/// <summary>
		/// The update-flags item is 0x00011100, one past the range end, so it is not an infoframe
		/// id.
		/// </summary>
		public const int TSI_R_HDMI_INFOFRAME_UPDATE_FLAGS = 0x00011100;
		/// <summary>
		/// The USBC DP source and sink DUT limits use the same six offsets, min/max pairs for VBUS,
		/// GND and VCONN, at 0x00011300 and 0x00011400. Each sink id is therefore its source id
		/// plus 0x100.
		/// </summary>
		public const int TSI_USBC_DP_SRC_DUT_BASE = 0x00011300;
		public const int TSI_USBC_DP_SRC_DUT_VBUS_MIN = 0x00011300;
		public const int TSI_USBC_DP_SRC_DUT_VBUS_MAX = 0x00011301;
		public const int TSI_USBC_DP_SRC_DUT_GND_MIN = 0x00011302;
		public const int TSI_USBC_DP_SRC_DUT_GND_MAX = 0x00011303;
		public const int TSI_USBC_DP_SRC_DUT_VCONN_MIN = 0x00011304;
		public const int TSI_USBC_DP_SRC_DUT_VCONN_MAX = 0x00011305;
		public const int TSI_USBC_DP_SINK_DUT_BASE = 0x00011400;
		public const int TSI_USBC_DP_SINK_DUT_VBUS_MIN = 0x00011400;
		public const int TSI_USBC_DP_SINK_DUT_VBUS_MAX = 0x00011401;
		public const int TSI_USBC_DP_SINK_DUT_GND_MIN = 0x00011402;
		public const int TSI_USBC_DP_SINK_DUT_GND_MAX = 0x00011403;
		public const int TSI_USBC_DP_SINK_DUT_VCONN_MIN = 0x00011404;
		public const int TSI_USBC_DP_SINK_DUT_VCONN_MAX = 0x00011405;
		/// <summary>
		/// The SDP range mirrors the infoframe one: 256 ids from 0x00011500 to 0x000115ff, with an
		/// update-flags item at 0x00011600, one past the end.
		/// </summary>
		public const int TSI_R_DP_SDP_BASE = 0x00011500;
		public const int TSI_R_DP_SDP_RANGE_START = 0x00011500;
		public const int TSI_R_DP_SDP_RANGE_END = 0x000115ff;
		public const int TSI_R_DP_SDP_UPDATE_FLAGS = 0x00011600;
		/// <summary>
		/// The DP_LTT items use offsets 0, 1, 2 and 5 to 7 of their block.
		/// </summary>
		public const int TSI_DP_LTT_BASE = 0x00010700;
		public const int TSI_DP_LTT_TIMEOUT = 0x00010700;
		public const int TSI_DP_LTT_MAX_LANE_COUNT = 0x00010701;
		public const int TSI_DP_LTT_MAX_RATE = 0x00010702;
		public const int TSI_DP_LTT_HPD_PULSE_DURATION = 0x00010705;
		public const int TSI_DP_LTT_LT_START_TIMEOUT = 0x00010706;
		public const int TSI_DP_LTT_TEST_LOOP_DELAY = 0x00010707;
		/// <summary>
		/// The TSI_VD_ items start a separate range at 0x00100000.
		/// </summary>
		public const int TSI_VD_BASE = 0x00100000;
		public const int TSI_VD_OUTPUT_WIDTH = 0x00100000;
		public const int TSI_VD_OUTPUT_HEIGHT = 0x00100001;
		public const int TSI_VD_OUTPUT_SRC_FILE = 0x00100002;
		public const int TSI_VD_VIN_MOTION = 0x00100003;
		/// <summary>
		/// This base and the HDCP2 bases below lie within TSI_GT_CONFIG_START to TSI_GT_CONFIG_END.
		/// Masking with TSI_GT_SET_MASK gives 0x010e0005 &amp; 0x00FF0000 = 0x000e0000, the same
		/// upper half as the TSI_DP14_LL_CTS_SRC_DUT_ test ids.
		/// </summary>
		public const int TSI_DP14_SRCCTS_BASE = 0x010e0000;
		public const int TSI_DP14_SRCCTS_TIMEOUT = 0x010e0000;
		public const int TSI_DP14_SRCCTS_MAX_LANES = 0x010e0001;
		public const int TSI_DP14_SRCCTS_MAX_LINK_RATE = 0x010e0002;
		public const int TSI_DP14_SRCCTS_DUT_CAPS = 0x010e0003;
		public const int TSI_DP14_SRCCTS_DUT_TA = 0x010e0004;
		public const int TSI_DP14_SRCCTS_LONG_HPD_PULSE = 0x010e0005;
		public const int TSI_DP14_SRCCTS_LT_START_TIMEOUT = 0x010e0006;
		public const int TSI_DP14_SRCCTS_TEST_CYCLE_DELAY = 0x010e0007;
		public const int TSI_DP14_SRCCTS_COLOR_FORMATS = 0x010e0008;
		public const int TSI_DP14_SRCCTS_FAILSAFE_MODE = 0x010e0009;
		public const int TSI_DP14_SRCCTS_MAX_RESOLUTION = 0x010e000a;
		/// <summary>
		/// The audio settings start at offset 0x10 of the block.
		/// </summary>
		public const int TSI_DP14_SRCCTS_MIN_SAMPLE_RATE = 0x010e0010;
		public const int TSI_DP14_SRCCTS_MAX_SAMPLE_RATE = 0x010e0011;
		/// <summary>
		/// Channel count and allocation alternate: CHANNELSk is 0x010e0012 + 2(k - 1) and CH_ALLOCk
		/// is one more, so pair 4 sits at 0x18 and 0x19.
		/// </summary>
		public const int TSI_DP14_SRCCTS_CHANNELS1 = 0x010e0012;
		public const int TSI_DP14_SRCCTS_CH_ALLOC1 = 0x010e0013;
		public const int TSI_DP14_SRCCTS_CHANNELS2 = 0x010e0014;
		public const int TSI_DP14_SRCCTS_CH_ALLOC2 = 0x010e0015;
		public const int TSI_DP14_SRCCTS_CHANNELS3 = 0x010e0016;
		public const int TSI_DP14_SRCCTS_CH_ALLOC3 = 0x010e0017;
		public const int TSI_DP14_SRCCTS_CHANNELS4 = 0x010e0018;
		public const int TSI_DP14_SRCCTS_CH_ALLOC4 = 0x010e0019;
		public const int TSI_DP14_SRCCTS_AUDIO_TEST_PATTERN = 0x010e001a;
		public const int TSI_DP14_SRCCTS_EDID_SAMPLE_SIZE = 0x010e001b;
		/// <summary>
		/// The lane/rate grid has three lanes per rate: id = 0x010e0020 + 3 × rate + lane. Rate
		/// runs 0 MOST_PACKED, 1 RBB, 2 HBR, 3 HBR2, 4 HBR3, and lane is 0 for 1L, 1 for 2L, 2 for
		/// 4L. For example, 4L_HBR2 is 0x20 + 9 + 2 = 0x2b.
		/// </summary>
		public const int TSI_DP14_SRCCTS_1L_MOST_PACKED = 0x010e0020;
		public const int TSI_DP14_SRCCTS_2L_MOST_PACKED = 0x010e0021;
		public const int TSI_DP14_SRCCTS_4L_MOST_PACKED = 0x010e0022;
		public const int TSI_DP14_SRCCTS_1L_RBB = 0x010e0023;
		public const int TSI_DP14_SRCCTS_2L_RBB = 0x010e0024;
		public const int TSI_DP14_SRCCTS_4L_RBB = 0x010e0025;
		public const int TSI_DP14_SRCCTS_1L_HBR = 0x010e0026;
		public const int TSI_DP14_SRCCTS_2L_HBR = 0x010e0027;
		public const int TSI_DP14_SRCCTS_4L_HBR = 0x010e0028;
		public const int TSI_DP14_SRCCTS_1L_HBR2 = 0x010e0029;
		public const int TSI_DP14_SRCCTS_2L_HBR2 = 0x010e002a;
		public const int TSI_DP14_SRCCTS_4L_HBR2 = 0x010e002b;
		public const int TSI_DP14_SRCCTS_1L_HBR3 = 0x010e002c;
		public const int TSI_DP14_SRCCTS_2L_HBR3 = 0x010e002d;
		public const int TSI_DP14_SRCCTS_4L_HBR3 = 0x010e002e;
		/// <summary>
		/// COLOR_MODE_n is 0x010e0038 + n for n from 0 to 31, so COLOR_MODE_31 is 0x38 + 0x1F =
		/// 0x57.
		/// </summary>
		public const int TSI_DP14_SRCCTS_COLOR_MODE_0 = 0x010e0038;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_1 = 0x010e0039;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_2 = 0x010e003a;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_3 = 0x010e003b;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_4 = 0x010e003c;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_5 = 0x010e003d;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_6 = 0x010e003e;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_7 = 0x010e003f;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_8 = 0x010e0040;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_9 = 0x010e0041;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_10 = 0x010e0042;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_11 = 0x010e0043;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_12 = 0x010e0044;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_13 = 0x010e0045;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_14 = 0x010e0046;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_15 = 0x010e0047;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_16 = 0x010e0048;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_17 = 0x010e0049;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_18 = 0x010e004a;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_19 = 0x010e004b;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_20 = 0x010e004c;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_21 = 0x010e004d;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_22 = 0x010e004e;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_23 = 0x010e004f;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_24 = 0x010e0050;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_25 = 0x010e0051;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_26 = 0x010e0052;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_27 = 0x010e0053;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_28 = 0x010e0054;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_29 = 0x010e0055;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_30 = 0x010e0056;
		public const int TSI_DP14_SRCCTS_COLOR_MODE_31 = 0x010e0057;
		/// <summary>
		/// The HDCP2 test bases step through the second byte: 0x0f, then 0x11 to 0x15. Each base
		/// equals its TIMEOUT item, and 0x010f0000 &amp; TSI_GT_SET_MASK gives 0x000f0000.
		/// </summary>
		public const int TSI_TEST_HDCP2_1A_BASE = 0x010f0000;
		public const int TSI_TEST_CFG_HDCP2_1A_TIMEOUT = 0x010f0000;
		public const int TSI_TEST_CFG_HDCP2_1A_REVOKEID = 0x010f0001;
		public const int TSI_TEST_CFG_HDCP2_1A_SRC_DUT_CAP = 0x010f0002;
		public const int TSI_TEST_HDCP2_1B_BASE = 0x01110000;
		public const int TSI_TEST_CFG_HDCP2_1B_TIMEOUT = 0x01110000;
		public const int TSI_TEST_HDCP2_2C_BASE = 0x01120000;
		public const int TSI_TEST_CFG_HDCP2_2C_TIMEOUT = 0x01120000;
		public const int TSI_TEST_HDCP2_3A_BASE = 0x01130000;
		public const int TSI_TEST_CFG_HDCP2_3A_TIMEOUT = 0x01130000;
		public const int TSI_TEST_HDCP2_3B_BASE = 0x01140000;
		public const int TSI_TEST_CFG_HDCP2_3B_TIMEOUT = 0x01140000;
		public const int TSI_TEST_HDCP2_3C_BASE = 0x01150000;
		public const int TSI_TEST_CFG_HDCP2_3C_TIMEOUT = 0x01150000;
		/// <summary>
		/// The TSI_W_SCRI_ items at 0x70000001 and 0x70000002 are still below int.MaxValue, so they
		/// stay int.
		/// </summary>
		public const int TSI_W_SCRI_DELAY = 0x70000001;
		public const int TSI_W_SCRI_TEST_SYSTEM_MODE = 0x70000002;
		/// <summary>
		/// From 0x80000001 on, the values exceed int.MaxValue (0x7FFFFFFF), so they are declared
		/// uint; stored as int they would be negative.
		/// </summary>
		public const uint TSI_VERSION_TEXT = 0x80000001;
		public const uint TSI_LOG_FILE = 0x80000002;
		public const uint TSI_GLOBAL_DEVICE_CONFIG_TARGET = 0x80000003;
		public const uint TSI_GLOBAL_LEGACY_DEVICE_HANDLE = 0x80000004;
		/// <summary>
		/// Read only. Returns firmware version as text.
		/// </summary>

		public const uint TSI_FW_VERSION_TEXT = 0x80000005;
		/// <summary>
		/// The device items continue the 0x8000000x sequence after the firmware version text at
		/// 0x80000005.
		/// </summary>
		public const uint TSI_DEVICE_RELOAD_FW = 0x80000006;
		public const uint TSI_DEVICE_HW_RESET = 0x80000007;
		public const uint TSI_DEVICE_MINIMUM_TEST_TIMEOUT = 0x80000008;
		public const uint TSI_DSC_BLOCK_NO = 0x80000009;
		// License
		public const uint TSI_R_LC_COUNT = 0x80000010;
		/// <summary>
		/// The license items 0x80000010 to 0x80000016 are uint for the same reason as the
		/// 0x8000000x items above.
		/// </summary>
		public const uint TSI_W_LC_SELECT = 0x80000011;
		public const uint TSI_R_LC_CODE = 0x80000012;
		public const uint TSI_R_LC_NAME = 0x80000013;
		public const uint TSI_R_LC_GET_KEY = 0x80000014;
		public const uint TSI_W_LC_ADD_KEY = 0x80000015;
		public const uint TSI_W_LC_REMOVE_KEY = 0x80000016;
		/// <summary>
		/// The GT range spans 0x01000000 to 0x01ffffff, 16,777,216 ids. TSI_GT_SET_MASK keeps bits
		/// 16 to 23, the byte that differs between the groups in this range; e.g. 0x010e0001 gives
		/// 0x000e0000.
		/// </summary>
		public const int TSI_GT_CONFIG_START = 0x01000000;
		public const int TSI_GT_CONFIG_END = 0x01ffffff;
		public const int TSI_GT_SET_MASK = 0x00FF0000;
		/// <summary>
		/// Both CI count items fall inside the GT range. Their masked set byte is 0x00, unlike the
		/// 0x0e and higher groups above.
		/// </summary>
		public const int TSI_R_GT_NORMAL_CONFIG_CI_COUNT = 0x1000FF0;
		public const int TSI_GT_EXTENDED_CONFIG_CI_COUNT = 0x1000FF1;
		/// <summary>
		/// Normal items run from 0x0 to 0xc7f, 3200 ids, and extended items from 0x1000 to 0xFFFF,
		/// 61440 ids. The ids 0xc80 to 0xfff lie between the two.
		/// </summary>
		public const int TSI_GT_CFG_FIRST = 0x00000000;
		public const int TSI_GT_CFG_LAST = 0x00000c7f;
		public const int TSI_GT_CFG_EXT_FIRST = 0x00001000;
		public const int TSI_GT_CFG_EXT_LAST = 0x0000FFFF;
		/// <summary>
		/// The base equals TSI_VR_ADDR, and the items use consecutive ids from 0x0FF00000 to
		/// 0x0FF00009.
		/// </summary>
		public const int TSI_VR_BASE = 0x0FF00000;
		public const int TSI_VR_ADDR = 0x0FF00000;
		public const int TSI_VR_READ = 0x0FF00001;
		public const int TSI_VR_FREAD = 0x0FF00002;
		public const int TSI_VR_WRITE = 0x0FF00003;
		public const int TSI_VR_FWRITE = 0x0FF00004;
		public const int TSI_VR_FWDATA = 0x0FF00005;
		public const int TSI_VR_VBULK = 0x0FF00006;
		public const int TSI_VR_ABULK = 0x0FF00007;
		public const int TSI_FPGA_RESET = 0x0FF00008;
		public const int TSI_USB_BLOCK_SIZE = 0x0FF00009;
		public const uint TSI_TEMP_BASE = 0xDEF570D0;

		/// <summary>
		/// Adds offset to a fixed base and returns a long. The offset is not checked, so a negative
		/// value gives an address below the base. For example, TSI_INPUT(1) is 0x50099001.
		/// </summary>
		public static long TSI_INPUT(int offset)
		{
			// The long literal makes the addition 64-bit, so no int offset can overflow it.
			return 0x50099000L + offset;
		}
		/// <summary>
		/// Same pattern with base 0x50024000, e.g. TSI_HDTX(0x22) = 0x50024022.
		/// </summary>
		public static long TSI_HDTX(int offset)
		{
			return 0x50024000L + offset;
		}
		/// <summary>
		/// Base 0x5002B000, e.g. TSI_PLAYBACK(14) = 0x5002B00E.
		/// </summary>
		public static long TSI_PLAYBACK(int offset)
		{
			return 0x5002B000L + offset;
		}
		/// <summary>
		/// Base 0x50023000, e.g. TSI_HDRX(0x2a) = 0x5002302A.
		/// </summary>
		public static long TSI_HDRX(int offset)
		{
			return 0x50023000L + offset;
		}
		/// <summary>
		/// These are static fields, not const, because their values come from method calls. They
		/// are set during type initialization, so they cannot serve as switch case labels or
		/// attribute arguments.
		/// </summary>
		public static long TSI_R_INPUT_COLORIMETRY = TSI_INPUT(0);		// Read colorimetry info
		public static long TSI_R_INPUT_COLOR_MODE = TSI_INPUT(1);		// Read color mode info
		/// <summary>
		/// The control write and the status read both resolve to 0x50024000, and only the direction
		/// of the access separates them. SINK_FEATURE_W and SINK_STATUS_R likewise share offset 2.
		/// </summary>
		public static long TSI_HDTX_CONTROL_W = TSI_HDTX(0);
		public static long TSI_HDTX_STATUS_R = TSI_HDTX(0);
		public static long TSI_HDTX_SINK_CAPS_R = TSI_HDTX(1);
		public static long TSI_HDTX_SINK_FEATURE_W = TSI_HDTX(2);
		public static long TSI_HDTX_SINK_STATUS_R = TSI_HDTX(2);
		public static long TSI_HDTX_HPD_STATUS_R = TSI_HDTX(0xD);
		public static long TSI_HDTX_EVENTS_R = TSI_HDTX(0xE);
		/// <summary>
		/// The offsets are not contiguous here: 0x22 and 0x23, then 0x25 to 0x29, then 0x2B.
		/// </summary>
		public static long TSI_HDTX_LOG_CTRL_RW = TSI_HDTX(0x22);
		public static long TSI_HDTX_PKT_INFO_R = TSI_HDTX(0x23);
		public static long TSI_HDTX_FRL_CAPABILITY_RW = TSI_HDTX(0x25);
		public static long TSI_HDTX_FRL_STATUS_R = TSI_HDTX(0x26);
		public static long TSI_HDTX_FRL_PATTERN_R = TSI_HDTX(0x27);
		public static long TSI_HDTX_FRL_TIMERS_RW = TSI_HDTX(0x28);
		public static long TSI_HDTX_LANES_ERR_COUNTERS_R = TSI_HDTX(0x29);
		public static long TSI_HDTX_CAPABILITY_R = TSI_HDTX(0x2B);
		/// <summary>
		/// The playback and scenario items use offsets 0 to 14 in order, giving 0x5002B000 to
		/// 0x5002B00E.
		/// </summary>
		public static long TSI_PLAYBACK_CONTROL = TSI_PLAYBACK(0);				// W	
		public static long TSI_PLAYBACK_CONFIG = TSI_PLAYBACK(1);				// W
		public static long TSI_PLAYBACK_PACKET_BLOCK = TSI_PLAYBACK(2);			// W
		public static long TSI_PLAYBACK_STEP_R = TSI_PLAYBACK(3);				// RO
		public static long TSI_SCENARIO_STEP_AMOUNT = TSI_PLAYBACK(4);			// RO
		public static long TSI_SCENARIO_CURRENT_STEP = TSI_PLAYBACK(5);			// WO
		public static long TSI_SCENARIO_STEP_IMAGE_INDEX = TSI_PLAYBACK(6);		// RO
		public static long TSI_SCENARIO_STEP_REPETITION = TSI_PLAYBACK(7);		// RO
		public static long TSI_SCENARIO_STEP_COLOR_FORMAT = TSI_PLAYBACK(8);	// RO
		public static long TSI_SCENARIO_STEP_COLOR_DEPTH = TSI_PLAYBACK(9);		// RO
		public static long TSI_SCENARIO_STEP_VRR = TSI_PLAYBACK(10);			// RO
		public static long TSI_SCENARIO_STEP_FLAGS = TSI_PLAYBACK(11);			// RO
		public static long TSI_SCENARIO_STEP_PACKETS_ADD = TSI_PLAYBACK(12);	// WO
		public static long TSI_SCENARIO_STEP_PACKETS_CLEAR = TSI_PLAYBACK(13);	// WO
		public static long TSI_SCENARIO_STRING = TSI_PLAYBACK(14);				// WO
		/// <summary>
		/// HDTX and HDRX use different bases, 0x50024000 and 0x50023000, so equal offsets give
		/// different addresses. Within HDRX, HPD control and HPD status share offset 2
		/// (0x50023002).
		/// </summary>
		public static long TSI_HDRX_EVENTS_R = TSI_HDRX(0);
		public static long TSI_HDRX_LINK_STATUS_R = TSI_HDRX(1);
		public static long TSI_HDRX_HPD_CTRL_W = TSI_HDRX(2);
		public static long TSI_HDRX_HPD_STATUS_R = TSI_HDRX(2);
		public static long TSI_HDRX_LOG_IF_SEL_RW = TSI_HDRX(0x21);		
		public static long TSI_HDRX_LOG_CTRL_RW = TSI_HDRX(0x23);
		public static long TSI_HDRX_FRL_CAPABILITY_RW = TSI_HDRX(0x24);
		public static long TSI_HDRX_FRL_PATTERN_RW = TSI_HDRX(0x25);
		public static long TSI_HDRX_FRL_FFE_R = TSI_HDRX(0x26);
		public static long TSI_HDRX_LANES_ERR_COUNTERS_R = TSI_HDRX(0x27);
		public static long TSI_HDRX_CAPABILITY_R = TSI_HDRX(0x29);
		public static long TSI_HDRX_BEHAVIOR_RW = TSI_HDRX(0x2a);
	}
}
