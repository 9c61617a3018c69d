/*
 * Builds lookup tables that turn each byte into two 10-bit codes, one for each disparity column
 * (m_RDN and m_RDP). It also builds reverse tables that map a 10-bit code back to its byte, for
 * ordinary bytes (the D tables) and for twelve control bytes (the K tables). The constructor
 * allocates the data arrays and then runs GenerateDTables and GenerateKTable, and every lookup
 * reads the tables those two fill. The encoders choose a column from the static m_LastParity and
 * update it, so the running disparity is shared by every SerDes instance and the order of calls
 * decides which code each byte gets. The decoders index the reverse tables directly by the 10-bit
 * value.
 */
using System;

namespace AppFrameWork
{
    /// <summary>
    /// Summary description for SerDes.
    /// </summary>
    public class SerDes
    {
        /// <summary>
        /// Code of each byte in the N column, indexed by byte value 0..255 and filled by
        /// GenerateDTables.
        /// </summary>
        uint[] m_RDN;
        /// <summary>
        /// Code of each byte in the P column, indexed the same way as m_RDN.
        /// </summary>
        uint[] m_RDP;
        /// <summary>
        /// Per-byte flag, 0 or 1: the two sub-block flags added with only the low bit kept. The
        /// one-argument Get10BitDVal flips m_LastParity when the flag is 1.
        /// </summary>
        short[] m_RDVal;
        /// <summary>
        /// Bound on how many m_AllDWords entries IsAvailable scans.
        /// </summary>
        int m_AllWordCount = 0;

        /// <summary>
        /// 32 six-bit patterns indexed by the low five bits of a byte. The N-named table feeds the
        /// m_RDP column and the P-named table feeds the m_RDN column.
        /// </summary>
        uint[] m_WordDpatN;
        uint[] m_WordDpatP;
        /// <summary>
        /// Per-pattern flag, 1 or 0, that decides in GenerateDTables which 4-bit table is paired
        /// with which column.
        /// </summary>
        ushort[] m_WordDpatrd;
        /// <summary>
        /// Nine 4-bit patterns indexed by the top three bits of a byte; index 8 is reached only as
        /// dpat + 1 when the top bits are 7.
        /// </summary>
        uint[] m_WordXpatn;
        uint[] m_WordXpatp;
        /// <summary>
        /// Per-pattern flags for the 4-bit tables, added into m_RDVal.
        /// </summary>
        ushort[] m_WordXpatrd;
        /// <summary>
        /// Reverse map from a 10-bit code (index 0..1199) to its byte, or -1 when no byte produces
        /// that code.
        /// </summary>
        int[] m_AllDWords;
        uint[] m_WordValue;
        /// <summary>
        /// Name of each byte such as D28.5; entries 256 and 257 keep Bad Word.
        /// </summary>
        string[] m_WordDNames;

        /// <summary>
        /// Reverse map from a 10-bit code to one of the twelve control bytes, or -1.
        /// </summary>
        int[] m_AllKWords;
        uint[] m_KRDP;
        uint[] m_KRDN;
        /// <summary>
        /// Per-byte flag for control bytes: 0 keeps the column, 1 flips m_LastParity, and -1 marks
        /// a byte with no control code.
        /// </summary>
        short[] m_KRDVal;
        string[] m_WordKNames;

        /// <summary>
        /// Running disparity, static and so shared by all instances, starting at -1. In the
        /// one-argument encoders, -1 selects the N column and any other value selects the P column.
        /// </summary>
        public static int m_LastParity = -1;

        /// <summary>
        /// The public method to be called to encode an 8-bit value, 
        /// under RD conditions to a 10-bit, encoded integer value, 
        /// which can be serialized to the particular port.
        /// </summary>
        /// <param name="i8Bit">
        /// The Integer 8-Bit value to be encoded
        /// </param>
        /// <param name="parity">
        /// The RD under which the i8Bit value is to be encoded, 
        /// a -1 value indicates that the i8Bit val is to be encoded 
        /// in RD-, while a +1 denotes that the i8Bit is to be encoded in RD+ 
        /// </param>
        /// <returns>
        /// Returns the 10 Bit Integer value of the i8Bit encoded 
        /// under the specified RD, or -1 for any other parity value.
        /// If a valid 10-Bit encoded integer word is returned, the 
        /// "m_LastParity" field also shows the specified RD conditions.
        /// </returns>
        public int Get10BitDVal(int i8Bit, int parity)
        {
            int retval = -1;
           
            // Masking keeps the index in 0..255, so 0x1BC is encoded as 0xBC rather than reading
            // past the table.
            i8Bit &= 0xFF;
                if (parity == -1)
                {
                    retval = (int)m_RDN[i8Bit];
                    m_LastParity = -1;
                }
                else if (parity == 1)
                { 
                    retval = (int)m_RDP[i8Bit];
                    m_LastParity = 1;
                }
            // For a parity other than -1 or 1 both branches are skipped, so -1 comes back and
            // m_LastParity keeps its old value.
            return retval;
        }

        /// <summary>
        /// Encodes a byte under the running disparity instead of one the caller gives. The column
        /// comes from m_LastParity as it stood before the call, and m_LastParity is rewritten
        /// afterwards, so successive calls must follow the order in which the bytes are sent.
        /// </summary>
        public int Get10BitDVal(int i8Bit)
        {
            int retval = -1;

           
            i8Bit &= 0xFF;
             // An m_RDVal of 0 keeps the current disparity column. A nonzero value also uses the
             // current column and then flips m_LastParity. For example, with m_LastParity at -1 and
             // m_RDVal at 1, the byte is read from m_RDN and m_LastParity becomes 1.
             int parity = m_RDVal[i8Bit];
            
                // Byte 0 has m_RDVal 0, so with m_LastParity at -1 it returns m_RDN[0], which is
                // 628, and the parity stays -1.
                if (parity == 0)
                {
                    
                    // Any m_LastParity other than -1 reads the P column and is set to 1.
                    if (m_LastParity == -1)
                    {
                        retval = (int)m_RDN[i8Bit];
                        m_LastParity = -1;
                    }
                    else
                    {
                        retval = (int)m_RDP[i8Bit];
                        m_LastParity = 1;
                    }
                }
                else
                {
                    // Mirror of the flip example: with m_LastParity at 1 and m_RDVal at 1, the
                    // code comes from m_RDP and m_LastParity becomes -1.
                    if (m_LastParity == -1)
                    {
                        retval = (int)m_RDN[i8Bit];
                        m_LastParity = 1;
                    }
                    else
                    {
                        retval = (int)m_RDP[i8Bit];
                        m_LastParity = -1;
                    }
                }
           

            return retval;
        }

        /// <summary>
        /// Applies the same column rule over the control tables and shares m_LastParity with the
        /// data encoders, so control and data codes can be mixed in one stream. Only the twelve
        /// bytes set in GenerateKTable have codes. Any other byte has m_KRDVal -1, takes the flip
        /// branch and returns 0.
        /// </summary>
        public int Get10BitKVal(int i8Bit)
        {
            int retval = -1;

            i8Bit &= 0xFF;
            // The column choice is driven by m_KRDVal, the control-word table.
            int parity = m_KRDVal[i8Bit];

            if (parity == 0)
            {

                if (m_LastParity == -1)
                {
                    retval = (int)m_KRDN[i8Bit];
                    m_LastParity = -1;
                }
                else
                {
                    retval = (int)m_KRDP[i8Bit];
                    m_LastParity = 1;
                }
            }
            else
            {
                // For example, 0xBC (188) from m_LastParity -1 has m_KRDVal 1, so it returns
                // m_KRDN[188], binary 0011111010, and m_LastParity becomes 1.
                if (m_LastParity == -1)
                {
                    retval = (int)m_KRDN[i8Bit];
                    m_LastParity = 1;
                }
                else
                {
                    retval = (int)m_KRDP[i8Bit];
                    m_LastParity = -1;
                }
            }


            return retval;
        }

        /// <summary>
        /// No masking: for 188 this returns D28.5, and any value outside 0..257 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetDValue(int word)
        {
            return m_WordDNames[word];
        }

        /// <summary>
        /// GenerateKTable makes this array 256 long: bytes without a control code give Bad Word,
        /// and values outside 0..255 throw.
        /// </summary>
        public string GetKValue(int word)
        {
            return m_WordKNames[word];
        }

        /// <summary>
        /// The public method to check the RD under which a given 10-Bit 
        /// encoded data word is encoded.
        /// </summary>
        /// <param name="i10BitVal">
        /// The 10-Bit encoded integer value to be checked.
        /// </param>
        /// <returns>
        /// Returns NEUTRAL if the word is the same in both RDs, RDP or RDN 
        /// for the matching RD, and ERROR if the i10Bit word is not a valid data word.
        /// </returns>
        /// 
        public RD GetDataRD(int i10BitVal)
        {
            // Starts as ERROR, so a code with no byte, or one that matches neither column, falls
            // through to it.
            RD retval = RD.ERROR;

            // m_AllDWords has 1200 entries, so an i10BitVal outside 0..1199 throws
            // IndexOutOfRangeException.
            if ((m_AllDWords[i10BitVal] >= 0) && (m_AllDWords[i10BitVal] <= 255))
            {
                // A byte whose two columns hold the same code is NEUTRAL. For example, byte 35 has
                // 793 in both columns.
                if (m_RDP[m_AllDWords[i10BitVal]] == m_RDN[m_AllDWords[i10BitVal]])
                {
                    retval = RD.NEUTRAL;
                }
                else 
                {
                    // Otherwise the column holding the code decides: for byte 0, the code 395
                    // gives RDP and 628 gives RDN.
                    if (m_RDP[m_AllDWords[i10BitVal]] == i10BitVal)
                    {
                        retval = RD.RDP;
                    }
                    else
                    {
                        if (m_RDN[m_AllDWords[i10BitVal]] == i10BitVal)
                        {
                            retval = RD.RDN;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Decodes a 10-bit code by trying the control map first, so a code found there is reported
        /// as control, and then the data map. A result of -1 means neither map knows the code, and
        /// values outside 0..1199 throw.
        /// </summary>
        public int Get8BitData(int i10BitVal, out bool isControl)
        {
            int retval = -1;
            isControl = false;
            if ((m_AllKWords[i10BitVal] >= 0) && (m_AllKWords[i10BitVal] <= 255))
            {
                retval = m_AllKWords[i10BitVal];
                // The twelve cases are the bytes GenerateKTable fills, for example 0xBC (188),
                // named K28.5.
                switch (retval)
                {
                    case 0xBC:
                    case 0x7C:
                    case 0x3C:
                    case 0xDC:
                    case 0x1C:
                    case 0x5C:
                    case 0x9C:
                    case 0xFC:
                    case 0xF7:
                    case 0xFB:
                    case 0xFD:
                    case 0xFE:
                        {
                            isControl = true;
                            return retval;
                        }
                    default:
                        {
                        }
                        break;
                }
                
            }
            // Reached when the control map had no listed byte; retval becomes the data byte only
            // when the data map holds the code.
            if ((m_AllDWords[i10BitVal] >= 0) && (m_AllDWords[i10BitVal] <= 255))
            {
                retval = m_AllDWords[i10BitVal];
            }
            return retval;
        }

        /// <summary>
        /// Every disparity other than RD.RDP, including NEUTRAL and ERROR, selects the m_RDN column
        /// and sets m_LastParity to -1. After masking, it therefore always returns a table entry.
        /// </summary>
        public int Get10BitData(int i8BitVal, RD disparity)
        {
            int retval = -1;

            i8BitVal &= 0xFF;
            if (disparity == RD.RDP)
            {
                retval = (int)m_RDP[i8BitVal];
                m_LastParity = 1;
            }
            else
            {
                retval = (int)m_RDN[i8BitVal];
                m_LastParity = -1;
            }
            return retval;
        }
     
        /// <summary>
        /// Linear scan of the first m_AllWordCount entries of m_AllDWords, stopping at the first
        /// match. It compares the stored byte values, not 10-bit codes, with checkVal.
        /// </summary>
        private bool IsAvailable(uint checkVal)
        {
            int j;
            bool present = false;
            j = 0;
            while ((j < m_AllWordCount) && (!present))
            {
                if (m_AllDWords[j] == checkVal)
                {
                    present = true;
                }
                j++;
            }
            return (present);
        }

        /// <summary>
        /// Fills the control tables for twelve bytes, each with an N and a P code, and registers
        /// both codes in m_AllKWords so that either one decodes to the same byte. It allocates its
        /// own arrays, replacing the 258-entry ones made by the constructor with 256-entry ones. An
        /// exception leaves the tables partly filled and is discarded.
        /// </summary>
        private void GenerateKTable()
        {
            try
            {
                m_WordKNames = new string[256];
                m_KRDN = new uint[256];
                m_KRDP = new uint[256];
                m_KRDVal = new short[256];

                // 1200 entries cover every 10-bit code from 0 to 1023.
                m_AllKWords = new int[1200];
                for (int i = 0; i < m_AllKWords.Length; i++)
                {
                    m_AllKWords[i] = -1;
                }

                // Every byte starts as Bad Word with zero codes and flag -1; only the entries set
                // below are overwritten.
                for (int i = 0; i < m_KRDN.Length; i++)
                {
                    m_KRDN[i] = 0;
                    m_KRDP[i] = 0;
                    m_AllKWords[i] = -1;
                    m_KRDVal[i] = -1;
                    m_WordKNames[i] = "Bad Word";
                }
                // Each block sets one byte. Byte 28 is 0x1C, and its name follows the data naming:
                // the low five bits, then the top three bits (28 & 0x1F = 28, 28 >> 5 = 0).
                int retval = 28;
                m_WordKNames[retval] = "K28.0";
                m_KRDN[retval] = Convert.ToUInt32("0011110100", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100001011", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 0;
                retval = 60;
                m_WordKNames[retval] = "K28.1";
                m_KRDN[retval] = Convert.ToUInt32("0011111001", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100000110", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                // A flag of 1 makes Get10BitKVal flip m_LastParity after this byte; the bytes set
                // to 0 keep it.
                m_KRDVal[retval] = 1;
                retval = 92;
                m_WordKNames[retval] = "K28.2";
                m_KRDN[retval] = Convert.ToUInt32("0011110101", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100001010", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 1;
                retval = 124;
                m_WordKNames[retval] = "K28.3";
                m_KRDN[retval] = Convert.ToUInt32("0011110011", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100001100", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 1;
                retval = 156;
                m_WordKNames[retval] = "K28.4";
                m_KRDN[retval] = Convert.ToUInt32("0011110010", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100001101", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 0;
                retval = 188;
                m_WordKNames[retval] = "K28.5";
                m_KRDN[retval] = Convert.ToUInt32("0011111010", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100000101", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 1;
                retval = 220;
                m_WordKNames[retval] = "K28.6";
                m_KRDN[retval] = Convert.ToUInt32("0011110110", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100001001", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 1;
                retval = 252;
                m_WordKNames[retval] = "K28.7";
                m_KRDN[retval] = Convert.ToUInt32("0011111000", 2);
                m_KRDP[retval] = Convert.ToUInt32("1100000111", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 0;

                // The last four bytes, 0xF7, 0xFB, 0xFD and 0xFE, complete the twelve that
                // Get8BitData's switch lists.
                retval = 247;
                m_WordKNames[retval] = "K23.7";
                m_KRDN[retval] = Convert.ToUInt32("1110101000", 2);
                m_KRDP[retval] = Convert.ToUInt32("0001010111", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 0;
                retval = 251;
                m_WordKNames[retval] = "K27.7";
                m_KRDN[retval] = Convert.ToUInt32("1101101000", 2);
                m_KRDP[retval] = Convert.ToUInt32("0010010111", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 0;
                retval = 253;
                m_WordKNames[retval] = "K29.7";
                m_KRDN[retval] = Convert.ToUInt32("1011101000", 2);
                m_KRDP[retval] = Convert.ToUInt32("0100010111", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 0;
                retval = 254;
                m_WordKNames[retval] = "K30.7";
                m_KRDN[retval] = Convert.ToUInt32("0111101000", 2);
                m_KRDP[retval] = Convert.ToUInt32("1000010111", 2);
                m_AllKWords[m_KRDN[retval]] = retval;
                m_AllKWords[m_KRDP[retval]] = retval;
                m_KRDVal[retval] = 0;
            }
            catch (Exception)
            {
            }
            return;
        }
        /// <summary>
        /// Fills the data tables. Each byte is split into its low five bits, which pick a 6-bit
        /// pattern, and its top three bits, which pick a 4-bit pattern, and the two are joined as
        /// (six &lt;&lt; 4) + four for each column. It writes into arrays the constructor has
        /// already allocated, and an exception stops the fill and is discarded.
        /// </summary>
        private void GenerateDTables()
        {
            try
            {
                m_WordDpatN[0] = Convert.ToUInt32("011000", 2);
                m_WordDpatN[1] = Convert.ToUInt32("100010", 2);
                m_WordDpatN[2] = Convert.ToUInt32("010010", 2);
                m_WordDpatN[3] = Convert.ToUInt32("110001", 2);
                m_WordDpatN[4] = Convert.ToUInt32("001010", 2);
                m_WordDpatN[5] = Convert.ToUInt32("101001", 2);
                m_WordDpatN[6] = Convert.ToUInt32("011001", 2);
                m_WordDpatN[7] = Convert.ToUInt32("000111", 2);
                m_WordDpatN[8] = Convert.ToUInt32("000110", 2);
                m_WordDpatN[9] = Convert.ToUInt32("100101", 2);
                m_WordDpatN[10] = Convert.ToUInt32("010101", 2);
                m_WordDpatN[11] = Convert.ToUInt32("110100", 2);
                m_WordDpatN[12] = Convert.ToUInt32("001101", 2);
                m_WordDpatN[13] = Convert.ToUInt32("101100", 2);
                m_WordDpatN[14] = Convert.ToUInt32("011100", 2);
                m_WordDpatN[15] = Convert.ToUInt32("101000", 2);
                m_WordDpatN[16] = Convert.ToUInt32("100100", 2);
                m_WordDpatN[17] = Convert.ToUInt32("100011", 2);
                m_WordDpatN[18] = Convert.ToUInt32("010011", 2);
                m_WordDpatN[19] = Convert.ToUInt32("110010", 2);
                m_WordDpatN[20] = Convert.ToUInt32("001011", 2);
                m_WordDpatN[21] = Convert.ToUInt32("101010", 2);
                m_WordDpatN[22] = Convert.ToUInt32("011010", 2);
                m_WordDpatN[23] = Convert.ToUInt32("000101", 2);
                m_WordDpatN[24] = Convert.ToUInt32("001100", 2);
                m_WordDpatN[25] = Convert.ToUInt32("100110", 2);
                m_WordDpatN[26] = Convert.ToUInt32("010110", 2);
                m_WordDpatN[27] = Convert.ToUInt32("001001", 2);
                m_WordDpatN[28] = Convert.ToUInt32("001110", 2);
                m_WordDpatN[29] = Convert.ToUInt32("010001", 2);
                m_WordDpatN[30] = Convert.ToUInt32("100001", 2);
                m_WordDpatN[31] = Convert.ToUInt32("010100", 2);
                m_WordDpatP[0] = Convert.ToUInt32("100111", 2);
                m_WordDpatP[1] = Convert.ToUInt32("011101", 2);
                m_WordDpatP[2] = Convert.ToUInt32("101101", 2);
                m_WordDpatP[3] = Convert.ToUInt32("110001", 2);
                m_WordDpatP[4] = Convert.ToUInt32("110101", 2);
                m_WordDpatP[5] = Convert.ToUInt32("101001", 2);
                m_WordDpatP[6] = Convert.ToUInt32("011001", 2);
                m_WordDpatP[7] = Convert.ToUInt32("111000", 2);
                m_WordDpatP[8] = Convert.ToUInt32("111001", 2);
                m_WordDpatP[9] = Convert.ToUInt32("100101", 2);
                m_WordDpatP[10] = Convert.ToUInt32("010101", 2);
                m_WordDpatP[11] = Convert.ToUInt32("110100", 2);
                m_WordDpatP[12] = Convert.ToUInt32("001101", 2);
                m_WordDpatP[13] = Convert.ToUInt32("101100", 2);
                m_WordDpatP[14] = Convert.ToUInt32("011100", 2);
                m_WordDpatP[15] = Convert.ToUInt32("010111", 2);
                m_WordDpatP[16] = Convert.ToUInt32("011011", 2);
                m_WordDpatP[17] = Convert.ToUInt32("100011", 2);
                m_WordDpatP[18] = Convert.ToUInt32("010011", 2);
                m_WordDpatP[19] = Convert.ToUInt32("110010", 2);
                m_WordDpatP[20] = Convert.ToUInt32("001011", 2);
                m_WordDpatP[21] = Convert.ToUInt32("101010", 2);
                m_WordDpatP[22] = Convert.ToUInt32("011010", 2);
                m_WordDpatP[23] = Convert.ToUInt32("111010", 2);
                m_WordDpatP[24] = Convert.ToUInt32("110011", 2);
                m_WordDpatP[25] = Convert.ToUInt32("100110", 2);
                m_WordDpatP[26] = Convert.ToUInt32("010110", 2);
                m_WordDpatP[27] = Convert.ToUInt32("110110", 2);
                m_WordDpatP[28] = Convert.ToUInt32("001110", 2);
                m_WordDpatP[29] = Convert.ToUInt32("101110", 2);
                m_WordDpatP[30] = Convert.ToUInt32("011110", 2);
                m_WordDpatP[31] = Convert.ToUInt32("101011", 2);

                m_WordDpatrd[0] = 1;
                m_WordDpatrd[1] = 1;
                m_WordDpatrd[2] = 1;
                m_WordDpatrd[3] = 0;
                m_WordDpatrd[4] = 1;
                m_WordDpatrd[5] = 0;
                m_WordDpatrd[6] = 0;
                m_WordDpatrd[7] = 0;
                m_WordDpatrd[8] = 1;
                m_WordDpatrd[9] = 0;
                m_WordDpatrd[10] = 0;
                m_WordDpatrd[11] = 0;
                m_WordDpatrd[12] = 0;
                m_WordDpatrd[13] = 0;
                m_WordDpatrd[14] = 0;
                m_WordDpatrd[15] = 1;
                m_WordDpatrd[16] = 1;
                m_WordDpatrd[17] = 0;
                m_WordDpatrd[18] = 0;
                m_WordDpatrd[19] = 0;
                m_WordDpatrd[20] = 0;
                m_WordDpatrd[21] = 0;
                m_WordDpatrd[22] = 0;
                m_WordDpatrd[23] = 1;
                m_WordDpatrd[24] = 1;
                m_WordDpatrd[25] = 0;
                m_WordDpatrd[26] = 0;
                m_WordDpatrd[27] = 1;
                m_WordDpatrd[28] = 0;
                m_WordDpatrd[29] = 1;
                m_WordDpatrd[30] = 1;
                m_WordDpatrd[31] = 1;

                // Indexed by the top three bits of the byte. Index 8 is read only through dpat + 1
                // when dpat is 7.
                m_WordXpatn[0] = Convert.ToUInt32("0100", 2);
                m_WordXpatn[1] = Convert.ToUInt32("1001", 2);
                m_WordXpatn[2] = Convert.ToUInt32("0101", 2);
                m_WordXpatn[3] = Convert.ToUInt32("0011", 2);
                m_WordXpatn[4] = Convert.ToUInt32("0010", 2);
                m_WordXpatn[5] = Convert.ToUInt32("1010", 2);
                m_WordXpatn[6] = Convert.ToUInt32("0110", 2);
                m_WordXpatn[7] = Convert.ToUInt32("0001", 2);
                m_WordXpatn[8] = Convert.ToUInt32("1000", 2);
                m_WordXpatp[0] = Convert.ToUInt32("1011", 2);
                m_WordXpatp[1] = Convert.ToUInt32("1001", 2);
                m_WordXpatp[2] = Convert.ToUInt32("0101", 2);
                m_WordXpatp[3] = Convert.ToUInt32("1100", 2);
                m_WordXpatp[4] = Convert.ToUInt32("1101", 2);
                m_WordXpatp[5] = Convert.ToUInt32("1010", 2);
                m_WordXpatp[6] = Convert.ToUInt32("0110", 2);
                m_WordXpatp[7] = Convert.ToUInt32("1110", 2);
                m_WordXpatp[8] = Convert.ToUInt32("0111", 2);
                m_WordXpatrd[0] = 1;
                m_WordXpatrd[1] = 0;
                m_WordXpatrd[2] = 0;
                m_WordXpatrd[3] = 0;
                m_WordXpatrd[4] = 1;
                m_WordXpatrd[5] = 0;
                m_WordXpatrd[6] = 0;
                m_WordXpatrd[7] = 1;
                m_WordXpatrd[8] = 1;

                int dpat = 0;
                int xpat = 0;
                // Clearing to -1 first means that any code the loop below never writes decodes as
                // no byte.
                for (int i = 0; i < m_AllDWords.Length; i++)
                {
                    m_AllDWords[i] = -1;
                }

                for (int i = 0; i < m_WordDNames.Length; i++)
                {
                    m_WordDNames[i] = "Bad Word";
                }
                for (int word = 0; word <= 255; word++)
                {
                    // For byte 0xBC (188), dpat is 5 and xpat is 28.
                    dpat = (word >> 5) & 0x07;
                    xpat = word & 0x1f;

                    // With flag 1, the m_RDN column takes the N 4-bit table. Byte 0 gives m_RDN
                    // (39 << 4) + 4 = 628, m_RDP (24 << 4) + 11 = 395, and m_RDVal (1 + 1) & 1 =
                    // 0.
                    if (m_WordDpatrd[xpat] == 1)
                    {
                        if (dpat != 7)
                        {
                            m_RDN[word] = (m_WordDpatP[xpat] << 4) + m_WordXpatn[dpat];
                            m_RDP[word] = (m_WordDpatN[xpat] << 4) + m_WordXpatp[dpat];
                            // Both codes point back to the byte, so either one decodes to it. When
                            // the two columns share a code, the same value is written twice.
                            m_AllDWords[(m_WordDpatN[xpat] << 4) + m_WordXpatp[dpat]] = word;
                            m_AllDWords[(m_WordDpatP[xpat] << 4) + m_WordXpatn[dpat]] = word;
                            m_RDVal[word] = (short)((m_WordDpatrd[xpat] + m_WordXpatrd[dpat]) & 1);
                        }
                        else
                        {
                            // When the top bits are 7, index 8 replaces index 7 if the 6-bit part
                            // ends in 11 and bits 3..1 of the 4-bit part are 111.
                            if (((m_WordDpatP[xpat] & 0x03) == 0x03) && (((m_WordXpatn[dpat] >> 1) & 0x07) == 0x07))
                            {
                                m_RDN[word] = (m_WordDpatP[xpat] << 4) + m_WordXpatn[dpat + 1];
                                m_AllDWords[(m_WordDpatP[xpat] << 4) + m_WordXpatn[dpat + 1]] = word;
                                m_RDVal[word] = (short)((m_WordDpatrd[xpat] + m_WordXpatrd[dpat + 1]) & 1);
                            }
                            else
                            {
                                m_RDN[word] = (m_WordDpatP[xpat] << 4) + m_WordXpatn[dpat];

                                m_AllDWords[(m_WordDpatP[xpat] << 4) + m_WordXpatn[dpat]] = word;
                                m_RDVal[word] = (short)((m_WordDpatrd[xpat] + m_WordXpatrd[dpat]) & 1);
                            }
                            // The P-column test mirrors it with 00 and 000; m_RDVal is set only by
                            // the N-column branch above.
                            if (((m_WordDpatN[xpat] & 0x03) == 0x00) && (((m_WordXpatp[dpat] >> 1) & 0x07) == 0x00))
                            {
                                m_RDP[word] = (m_WordDpatN[xpat] << 4) + m_WordXpatp[dpat + 1];

                                m_AllDWords[(m_WordDpatN[xpat] << 4) + m_WordXpatp[dpat + 1]] = word;
                            }
                            else
                            {
                                m_RDP[word] = (m_WordDpatN[xpat] << 4) + m_WordXpatp[dpat];

                                m_AllDWords[(m_WordDpatN[xpat] << 4) + m_WordXpatp[dpat]] = word;
                            }
                        }
                    }
                    else
                    {
                        // With flag 0 the 4-bit tables swap columns. Byte 3 has the same 6-bit
                        // pattern (49) in both tables and gets m_RDN (49 << 4) + 11 = 795 and
                        // m_RDP (49 << 4) + 4 = 788, with m_RDVal (0 + 1) & 1 = 1.
                        if (dpat != 7)
                        {
                            // Here we exchange the N and P castings
                            m_RDN[word] = (m_WordDpatP[xpat] << 4) + m_WordXpatp[dpat];
                            m_RDP[word] = (m_WordDpatN[xpat] << 4) + m_WordXpatn[dpat];
                            m_AllDWords[(m_WordDpatP[xpat] << 4) + m_WordXpatp[dpat]] = word;
                            m_AllDWords[(m_WordDpatN[xpat] << 4) + m_WordXpatn[dpat]] = word;
                            m_RDVal[word] = (short)((m_WordDpatrd[xpat] + m_WordXpatrd[dpat]) & 1);
                        }
                        else
                        {
                            // Byte 241 (top bits 7, low bits 17) takes this path. m_WordDpatP[17]
                            // is 100011 and m_WordXpatp[7] is 1110, so m_RDN is (35 << 4) + 7 =
                            // 567 and m_RDVal is (0 + 1) & 1 = 1.
                            if (((m_WordDpatP[xpat] & 0x03) == 0x03) && (((m_WordXpatp[dpat] >> 1) & 0x07) == 0x07))
                            {
                                m_RDN[word] = (m_WordDpatP[xpat] << 4) + m_WordXpatp[dpat + 1];
                                m_AllDWords[(m_WordDpatP[xpat] << 4) + m_WordXpatp[dpat + 1]] = word;
                                m_RDVal[word] = (short)((m_WordDpatrd[xpat] + m_WordXpatrd[dpat + 1]) & 1);

                            }
                            else
                            {
                                m_RDN[word] = (m_WordDpatP[xpat] << 4) + m_WordXpatp[dpat];
                                
                                m_AllDWords[(m_WordDpatP[xpat] << 4) + m_WordXpatp[dpat]] = word;
                                m_RDVal[word] = (short)((m_WordDpatrd[xpat] + m_WordXpatrd[dpat]) & 1);
                            }
                            // For byte 241, m_WordDpatN[17] ends in 11, so the ordinary index 7 is
                            // used: (35 << 4) + 1 = 561.
                            if (((m_WordDpatN[xpat] & 0x03) == 0x00) && (((m_WordXpatn[dpat] >> 1) & 0x07) == 0x00))
                            {
                                m_RDP[word] = (m_WordDpatN[xpat] << 4) + m_WordXpatn[dpat + 1];
                                m_AllDWords[(m_WordDpatN[xpat] << 4) + m_WordXpatn[dpat + 1]] = word;
                            }
                            else
                            {
                                m_RDP[word] = (m_WordDpatN[xpat] << 4) + m_WordXpatn[dpat];

                                m_AllDWords[(m_WordDpatN[xpat] << 4) + m_WordXpatn[dpat]] = word;
                            }
                        }
                    }
                }
                for (int word = 0; word < 256; word++)
                {
                    // The name is the low five bits, a dot, then the top three bits, so 188
                    // becomes D28.5.
                    m_WordDNames[word] = "D" + ((int)(word & 0x1f)) + "." + ((int)((word & 0xE0) >> 5));
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Allocates the pattern and data arrays, then fills the data tables and after them the
        /// control tables. GenerateDTables writes into these arrays without allocating them, so the
        /// allocations must come first. Any exception is caught and discarded, so construction
        /// still succeeds, possibly with partly filled tables.
        /// </summary>
        public SerDes()
        {
            try
            {
                m_WordDpatN = new uint[32];
                m_WordDpatP = new uint[32];
                m_WordDpatrd = new ushort[32];

                m_WordXpatn = new uint[9];
                m_WordXpatp = new uint[9];
                m_WordXpatrd = new ushort[9];

                // 1200 entries hold every 10-bit code from 0 to 1023.
                m_AllDWords = new int[1200];
                m_WordValue = new uint[1200];
                // 258 entries, of which only 0..255 receive names.
                m_WordDNames = new string[258];
                // PORT LEVEL
                m_RDP = new uint[258];
                m_RDN = new uint[258];
                m_RDVal = new short[258];
                //K
                m_AllKWords = new int[1200];
                // GenerateKTable replaces these three arrays and m_AllKWords with new 256-entry
                // and 1200-entry arrays.
                m_KRDP = new uint[258];
                m_KRDN = new uint[258];
                m_KRDVal = new short[258];

                GenerateDTables();
                GenerateKTable();
            }
            catch (Exception)
            {
            }
        }

    }
}
