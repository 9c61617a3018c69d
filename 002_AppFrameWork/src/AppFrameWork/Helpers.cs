/*
 * Static helpers that decode numbers and text from byte buffers at a given offset and byte order,
 * scale values by an SI prefix and render them in engineering notation with a unit suffix, render
 * integers in several bases or as ASCII control-code names, and compute a 16-bit CRC. The volt,
 * time and throughput formatters remove the sign, call FormatNumber, which calls
 * ConvertToBaseUnits, and then add the sign and suffix back. Two pieces of static state are
 * shared: the host used for debug logging, and NO_DECIMAL_DIGITS, which sets FormatNumber's
 * precision. Initialize must run before any call that can reach a logging path.
 */
using System;
using System.Text;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Management;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using AppFrameWork;

namespace AppFrameWork
{
    public static class Helpers
    {
        /// <summary>
        /// Used only to write debug log entries from catch blocks and from FormatNumber's
        /// invalid-input paths. It stays null until Initialize assigns it.
        /// </summary>
        public static Host m_Host;

        // Constants
        public static int NO_DECIMAL_DIGITS = 8;

        /* Initialize */
        public static bool Initialize(Host host)
        {
            // Stores the host as given and always returns true, including for a null host.
            m_Host = host;
            return true;
        }

        /* Converts 8 bytes of the byte array starting at index "start" to the double and return the same */
        public static double GetDoubleFromByte(byte[] byteArray, int start, bool isLittleEndian)
        {
            byte[] Individualvalue = new byte[8];
            double value;
            // If fewer than 8 bytes remain, the method returns -1.0; for example, start 4 on a
            // 10-byte array gives 4 + 8 = 12 > 10. A negative start can pass this check and is
            // handled by the catch below, which returns 0.
            if (start + 8 > byteArray.Length)
            {
                return -1.0;
            }
            try
            {
                if (isLittleEndian == false)
                {
                    Individualvalue[7] = byteArray[start];
                    Individualvalue[6] = byteArray[start + 1];
                    Individualvalue[5] = byteArray[start + 2];
                    Individualvalue[4] = byteArray[start + 3];
                    Individualvalue[3] = byteArray[start + 4];
                    Individualvalue[2] = byteArray[start + 5];
                    Individualvalue[1] = byteArray[start + 6];
                    Individualvalue[0] = byteArray[start + 7];
                }
                else
                {
                    Individualvalue[0] = byteArray[start];
                    Individualvalue[1] = byteArray[start + 1];
                    Individualvalue[2] = byteArray[start + 2];
                    Individualvalue[3] = byteArray[start + 3];
                    Individualvalue[4] = byteArray[start + 4];
                    Individualvalue[5] = byteArray[start + 5];
                    Individualvalue[6] = byteArray[start + 6];
                    Individualvalue[7] = byteArray[start + 7];
                }
                // The 8 bytes are reinterpreted as an IEEE 754 double, so some byte patterns
                // decode to NaN or infinity without any exception.
                value = BitConverter.ToDouble(Individualvalue, 0);
            }
            catch (Exception e)
            {
                // An index that throws is logged, and 0 is returned, unlike the -1.0 returned for
                // a short buffer above.
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Error in Byte to Double Conversion", e);
                value = 0;
            }
            return value;
        }

        /* Converts 4 bytes of the byte array starting at index "start" to the Int 32 value and return the same */
        public static int GetInt32FromByteArray(byte[] byteArray, int start, bool isLittleEndian)
        {
            //Bytes and the bits are mentioned as per Big Endian format.
            int value = 0;
            try
            {
                // Example with bytes 12 34 56 78 (hex) at start: big-endian gives 0x12345678 and
                // little-endian gives 0x78563412. A most significant byte of 0x80 or above sets
                // the sign bit, so FF FF FF FF gives -1.
                if (isLittleEndian == false)
                {
                    value = byteArray[start + 3];
                    value += byteArray[start + 2] << 8;
                    value += byteArray[start + 1] << 16;
                    value += byteArray[start] << 24;
                }
                else
                {
                    value = byteArray[start];
                    value += byteArray[start + 1] << 8;
                    value += byteArray[start + 2] << 16;
                    value += byteArray[start + 3] << 24;
                }
            }
            catch (Exception e)
            {
                // There is no bounds check beforehand. A read past the end throws, is logged here,
                // and the value summed before the failing read is returned; if the first read
                // fails, that value is 0.
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ERROR:WfmReader:GetInt32: Can not convert the byte Array to Int: Index=" + start, e);
            }
            return value;
        }

        /* Converts numberOfBytes of the byte array starting at index "start" to the String value and return the same */
        public static string GetStringFromByteArray(byte[] byteArray, int start, int numberOfBytes)
        {
            // ASCII decoding turns each byte above 0x7F into '?' and keeps zero bytes as '\0'
            // characters. Trailing padding is not trimmed.
            System.Text.Encoding encoding = Encoding.ASCII;
            // A negative numberOfBytes throws here, outside the try, so the exception reaches the
            // caller.
            byte[] newByteArray = new byte[numberOfBytes];
            try
            {
                // If the copy fails, the zero-filled buffer is still decoded. The result is then
                // numberOfBytes '\0' characters, not an empty string.
                Buffer.BlockCopy(byteArray, start, newByteArray, 0, numberOfBytes);
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ERROR:WfmReader:GetString: Can not convert the byte Array to String: Index=" + start, e);
            }
            return encoding.GetString(newByteArray);
        }

        /* Converts 2 bytes of the byte array starting at index "start" to the unsigned short int value and return the same */
        public static ushort GetUShortFromByteArray(byte[] byteArray, int start, bool isLittleEndian)
        {
            ushort value = 0;
            // There is no try, so an index past the end throws to the caller. Example with bytes
            // {0x01, 0x02}: little-endian gives 0x0201 = 513 and big-endian gives 0x0102 = 258.
            if (isLittleEndian)
            {
                value = byteArray[start];
                value += (ushort)(byteArray[start + 1] << 8);
            }
            else
            {
                value = byteArray[start + 1];
                value += (ushort)(byteArray[start] << 8);
            }
            return value;
        }

        /// <summary>
        /// Multiplies by the power of ten named by the prefix. For example, 2.5 MILLI gives 0.0025
        /// and 3 KILO gives 3000. Any unit without a case, including SECONDS, is returned
        /// unchanged.
        /// </summary>
        public static double ConvertToBaseUnits(double value, Units inUnits)
        {
            double retVal = 0.0;
            switch (inUnits)
            {
                case Units.GIGA:
                    retVal = value * 1E+9;
                    break;

                case Units.MEGA:
                    retVal = value * 1E+6;
                    break;

                case Units.KILO:
                    retVal = value * 1E+3;
                    break;

                case Units.BASE_UNIT:
                    retVal = value * 1E+0;
                    break;

                case Units.MILLI:
                    retVal = value * 1E-3;
                    break;

                case Units.MICRO:
                    retVal = value * 1E-6;
                    break;

                case Units.NANO:
                    retVal = value * 1E-9;
                    break;

                case Units.PICO:
                    retVal = value * 1E-12;
                    break;

                case Units.FEMTO:
                    retVal = value * 1E-15;
                    break;

                default:
                    retVal = value;
                    break;
            }
            return retVal;
        }

        public static string FormatVolt(double value, Units inUnits)
        {
            string retVal = "";
            try
            {
                // The sign is removed because FormatNumber's fixed character positions assume a
                // non-negative value; it is restored before the suffix. Trace: -0.0025 in
                // BASE_UNIT becomes 0.0025, then "2.50000000E-3", then exponent case 3 gives
                // "2.50000000 m", and the result is "-2.50000000 mV".
                bool ifNegative = false;
                if (value < 0)
                {
                    ifNegative = true;
                    value *= -1;
                }
                // When FormatNumber returns "" (for example for NaN), the result is just "V" or
                // "-V".
                retVal = FormatNumber(value, inUnits);
                if (ifNegative)
                {
                    retVal = "-" + retVal + "V";
                }
                else
                {
                    retVal += "V";
                }
                if (retVal[retVal.Length - 1] == '.')
                {
                    retVal = retVal.Remove(retVal.Length - 1, 1);
                }
            }
            catch (Exception e)
            {
                // On an exception, retVal is returned as it was last assigned.
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "FormatVolt", e);
            }
            return retVal;
        }

        /// <summary>
        /// Same sign handling as FormatVolt with an "S" suffix, but without its own try, because
        /// FormatNumber catches its own errors. Trace: 1.5e-6 becomes "1.50000000E-6", exponent
        /// case 6 gives "1.50000000 µ", and the result is "1.50000000 µS".
        /// </summary>
        public static string FormatTime(double value, Units inUnits)
        {
            bool ifNegative = false;
            if (value < 0)
            {
                ifNegative = true;
                value *= -1;
            }
            string retVal = FormatNumber(value, inUnits);
            if (ifNegative)
            {
                retVal = "-" + retVal + "S";
            }
            else
            {
                retVal += "S";
            }
            return retVal;
        }

        /// <summary>
        /// Trace: 1.25e7 becomes "1.25000000E+7". Case 7 removes the point to get "125000000" and
        /// reinserts it after two digits, giving "12.5000000 M". The result is "12.5000000 MB/s".
        /// </summary>
        public static string FormatThroughput(double value, Units inUnits)
        {
            bool ifNegative = false;
            if (value < 0)
            {
                ifNegative = true;
                value *= -1;
            }
            string retVal = FormatNumber(value, inUnits);
            if (ifNegative)
            {
                retVal = "-" + retVal + "B/s";
            }
            else
            {
                retVal += "B/s";
            }
            return retVal;
        }

        /// <summary>
        /// Produces engineering notation. The value is formatted in scientific notation, and the
        /// exponent then decides where the point moves and which prefix is added. An exponent
        /// remainder of 0, 1 or 2 (mod 3) shifts the point 0, 1 or 2 places right for positive
        /// powers, and 0, 2 or 1 places for negative powers. Exponent / 3 picks K, M, G or m, µ, n,
        /// p, f. The prefix is added with a leading space, and callers append the unit.
        /// </summary>
        public static string FormatNumber(double value, Units inUnits)
        {
            string retVal = "";
            try
            {
                double newValue = value;
                // SECONDS is treated like BASE_UNIT and left unscaled.
                if (inUnits != Units.BASE_UNIT && inUnits != Units.SECONDS)
                {
                    newValue = ConvertToBaseUnits(value, inUnits);
                }
                string fractionalString = "";
                // The fraction has NO_DECIMAL_DIGITS zeros, giving "0.00000000E+0" for 8. The
                // field is public and static, so changing it affects every later call.
                fractionalString = fractionalString.PadRight(Helpers.NO_DECIMAL_DIGITS, '0');
                // Rounding to NO_DECIMAL_DIGITS happens here, so the exponent is the rounded one.
                // For example, 999.9999999999 becomes "1.00000000E+3" and renders as "1.00000000
                // K".
                retVal = newValue.ToString("0." + fractionalString + "E+0");
                // A non-negative result has the layout: one integer digit, '.', NO_DECIMAL_DIGITS
                // digits, 'E', a sign, then the exponent digits. With 8 digits, IndexSeperation is
                // 13, the shortest valid length. Index 10 (IndexSeperation - 3) is 'E', index 11
                // is the sign, and the exponent starts at index 12. "1.23450000E+3" has exactly 13
                // characters.
                int IndexSeperation = Helpers.NO_DECIMAL_DIGITS + 5;
                // NaN and infinity format to short strings such as "NaN", fail this check, and
                // make the method return "" after logging.
                if (retVal.Length < IndexSeperation)
                {
                    m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Invalid value passed : " + value + ", Modified : " + retVal);
                    return "";
                }
                int power = 0;
                // The substring starts after the sign, so power holds only the magnitude;
                // "1.0E-12"-style input gives 12. The sign is read separately just below.
                if (!int.TryParse(retVal.Substring(IndexSeperation - 1), out power))
                {
                    m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Invalid exponential power : " + retVal);
                    return "";
                }
                StringBuilder sb = new StringBuilder(retVal);
                // The positive-exponent cases cover 0 to 11. A larger exponent matches no case,
                // and the scientific string is returned as is, e.g. "1.00000000E+12".
                if (retVal[IndexSeperation - 2] == '+')
                {
                    switch (power)
                    {
                        case 0:
                            // Every case first removes 'E' and everything after it, keeping the
                            // mantissa. Here, 7.25 gives "7.25000000".
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            retVal = sb.ToString();
                            break;

                        case 1:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            // With 8 digits the mantissa already has 10 characters, so no padding
                            // is added. Trace for 12.345: "1.23450000" loses its '.' to become
                            // "123450000", and the point is reinserted at index 2, giving
                            // "12.3450000".
                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');

                            retVal = sb.ToString();
                            break;

                        case 2:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            // Padding only matters when NO_DECIMAL_DIGITS is small. With 1 digit,
                            // 120 formats to "1.2E+2", the mantissa "1.2" is padded to "1.20" and
                            // becomes "120", and that is too short for the insert, so the result
                            // is "120".
                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');

                            retVal = sb.ToString();
                            break;

                        case 3:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            // An exponent that is a multiple of three keeps the mantissa unchanged
                            // and adds only the prefix. For example, 1234.5 gives "1.23450000 K".
                            sb.Append(" K");
                            retVal = sb.ToString();
                            break;

                        case 4:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" K");

                            retVal = sb.ToString();
                            break;

                        case 5:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            sb.Append(" K");

                            retVal = sb.ToString();
                            break;

                        case 6:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            // Example: 3.3e6 gives "3.30000000 M".
                            sb.Append(" M");
                            retVal = sb.ToString();
                            break;

                        case 7:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" M");

                            retVal = sb.ToString();
                            break;

                        case 8:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            sb.Append(" M");

                            retVal = sb.ToString();
                            break;

                        case 9:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            // Example: 2e9 gives "2.00000000 G". The cases with remainders 1 and 2
                            // (mod 3) for G move the point as in the K cases.
                            sb.Append(" G");
                            retVal = sb.ToString();
                            break;

                        case 10:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" G");

                            retVal = sb.ToString();
                            break;

                        case 11:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            sb.Append(" G");

                            retVal = sb.ToString();
                            break;
                    }
                }
                else
                {
                    //Negative Power
                    switch (power)
                    {
                        case 0:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            retVal = sb.ToString();
                            break;

                        // For negative powers the shifts are reversed compared with the positive
                        // branch. Exponent -1 needs hundreds of milli, so the point goes after
                        // three digits. Examples: 0.5 gives "500.000000 m", 0.05 gives "50.0000000
                        // m" and 0.005 gives "5.00000000 m".
                        case 1:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            sb.Append(" m");

                            retVal = sb.ToString();
                            break;

                        case 2:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" m");

                            retVal = sb.ToString();
                            break;

                        case 3:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            sb.Append(" m");
                            retVal = sb.ToString();
                            break;

                        case 4:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            // Example: 5e-4 gives "500.000000 µ".
                            sb.Append(" µ");

                            retVal = sb.ToString();
                            break;

                        case 5:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" µ");

                            retVal = sb.ToString();
                            break;

                        case 6:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            sb.Append(" µ");
                            retVal = sb.ToString();
                            break;

                        case 7:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            // Example: 2e-7 gives "200.000000 n".
                            sb.Append(" n");

                            retVal = sb.ToString();
                            break;

                        case 8:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" n");

                            retVal = sb.ToString();
                            break;

                        case 9:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            sb.Append(" n");
                            retVal = sb.ToString();
                            break;

                        case 10:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            sb.Append(" p");

                            retVal = sb.ToString();
                            break;

                        case 11:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" p");

                            retVal = sb.ToString();
                            break;

                        case 12:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            // Example: 3.3e-12 gives "3.30000000 p".
                            sb.Append(" p");
                            retVal = sb.ToString();
                            break;

                        case 13:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 4)
                                sb.Append('0', 4 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 3)
                                sb.Insert(3, '.');
                            sb.Append(" f");

                            retVal = sb.ToString();
                            break;

                        case 14:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));

                            if (sb.Length < 3)
                                sb.Append('0', 3 - sb.Length);
                            sb.Remove(1, 1);
                            if (sb.Length > 2)
                                sb.Insert(2, '.');
                            sb.Append(" f");

                            retVal = sb.ToString();
                            break;

                        case 15:
                            sb.Remove(IndexSeperation - 3, retVal.Length - (IndexSeperation - 3));
                            // Exponent -15 is the smallest handled. 1e-15 gives "1.00000000 f",
                            // while 1e-16 matches no case and stays "1.00000000E-16".
                            sb.Append(" f");
                            retVal = sb.ToString();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and retVal keeps its last assigned value.
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ModuleHelper : FormatNumber() : ", ex);
            }
            return retVal;
        }

        public static string ConvertFormat(NumberFormat fmt, int val)
        {
            // The decimal text is the starting value, so it is the result for any format without a
            // branch and whenever an exception is swallowed below.
            string valStr = val.ToString();
            try
            {
                if (fmt == NumberFormat.HEX)
                {
                    // Uppercase hex without zero padding: 255 gives "0xFF". A negative value shows
                    // its two's complement, so -1 gives "0xFFFFFFFF".
                    valStr = "0x" + string.Format("{0:X}", val);
                }
                else if (fmt == NumberFormat.Decimal)
                {
                    valStr = val.ToString();
                }
                else if (fmt == NumberFormat.Binary)
                {
                    // Example: 5 gives "b101"; a negative value gives all 32 two's-complement
                    // bits.
                    valStr = "b" + Convert.ToString(val, 2);
                }
                else if (fmt == NumberFormat.Octal)
                {
                    // Example: 8 gives "O10".
                    valStr = "O" + Convert.ToString(val, 8);
                }
                else if (fmt == NumberFormat.ASCII)
                {
                    // Convert.ToChar throws above 0xFFFF, and the empty catch then leaves the
                    // decimal string. Values below 33 that match no case, which are the
                    // negatives, give "NA".
                    if (val >= 33)
                    {
                        // The character is padded with a space on each side, so 65 gives " A ".
                        valStr = " " + Convert.ToChar(val) + " ";
                    }
                    else
                    {
                        // Codes 0 to 31 map to control-character names, and 32 maps to "(space)".
                        switch (val)
                        {
                            case 0x00:
                                valStr = "NUL";
                                break;

                            case 0x01:
                                valStr = "SOH";
                                break;

                            case 0x02:
                                valStr = "STH";
                                break;

                            case 0x03:
                                valStr = "ETX";
                                break;

                            case 0x04:
                                valStr = "EOT";
                                break;

                            case 0x05:
                                valStr = "ENQ";
                                break;

                            case 0x06:
                                valStr = "ACK";
                                break;

                            case 0x07:
                                valStr = "BEL";
                                break;

                            case 0x08:
                                valStr = "BS";
                                break;

                            case 0x09:
                                valStr = "TAB";
                                break;

                            case 0x0A:
                                valStr = "LF";
                                break;

                            case 0x0B:
                                valStr = "VT";
                                break;

                            case 0x0C:
                                valStr = "FF";
                                break;

                            case 0x0D:
                                valStr = "CR";
                                break;

                            case 0x0E:
                                valStr = "SO";
                                break;

                            case 0x0F:
                                valStr = "SI";
                                break;

                            case 0x10:
                                valStr = "DLE";
                                break;

                            case 0x11:
                                valStr = "DC1";
                                break;

                            case 0x12:
                                valStr = "DC2";
                                break;

                            case 0x13:
                                valStr = "DC3";
                                break;

                            case 0x14:
                                valStr = "DC4";
                                break;

                            case 0x15:
                                valStr = "NAK";
                                break;

                            case 0x16:
                                valStr = "SYN";
                                break;

                            case 0x17:
                                valStr = "ETB";
                                break;

                            case 0x18:
                                valStr = "CAN";
                                break;

                            case 0x19:
                                valStr = "EM";
                                break;

                            case 0x1A:
                                valStr = "SUB";
                                break;

                            case 0x1B:
                                valStr = "ESC";
                                break;

                            case 0x1C:
                                valStr = "FS";
                                break;

                            case 0x1D:
                                valStr = "GS";
                                break;

                            case 0x1E:
                                valStr = "RS";
                                break;

                            case 0x1F:
                                valStr = "US";
                                break;

                            case 0x20:
                                valStr = "(space)";
                                break;

                            default:
                                valStr = "NA";
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return valStr;
        }

        /// <summary>
        /// A bit-serial CRC using the 0x1021 polynomial, with reg as the starting register. Each
        /// element contributes its low 17 bits, most significant first (bit 16 down to bit 0); any
        /// higher bits are ignored.
        /// </summary>
        public static int Compute_CRC_16_BITS(int[] input, int reg)
        {
            int crcReg = reg;
            try
            {
                int poly = 0x1021;

                for (int j = 0; j < input.Length; j++)
                {
                    for (int i = 0; i < 17; i++)
                    {
                        // Each step XORs the register's top bit (bit 15) with the data bit. The
                        // register shifts left, and if that XOR was 1 the polynomial is folded in.
                        bool bit = ((input[j] >> (16 - i)) & 1) == 1;
                        bool c15 = ((crcReg >> 15) & 1) == 1;
                        // The register is not masked inside the inner loop. Bits pushed above bit
                        // 15 never feed back, because only bit 15 is read, so masking once per
                        // element is enough.
                        crcReg <<= 1;
                        if (c15 ^ bit)
                            crcReg ^= poly;
                    }
                    crcReg &= 0xffff;

                }
                // The result is complemented and masked to 0 to 0xFFFF. Trace: input {0} with reg
                // 0 keeps the register at 0 through all 17 steps and returns 0xFFFF. Empty input
                // returns the complement of reg, so 0xFFFF gives 0.
                crcReg = ~crcReg;
                crcReg &= 0xffff;

            }
            catch (Exception ex)
            {
                // A null input throws at input.Length. The exception is logged at STATUS level,
                // and reg is returned unchanged and uncomplemented.
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "HostHelper : Compute_CRC_16_BITS() -> ", ex);
            }
            return crcReg;
        }


    }
}
