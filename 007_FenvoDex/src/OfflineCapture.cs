/*
 * Reads binary waveform files by checking a header cookie, picking a header parser by revision,
 * and reading a revision-dependent misc header that gives the sample byte size. It then loads the
 * sample bytes, raw or zlib-inflated, into the static chunk list m_oWaveform. GetWaveformLength
 * and GetWaveformElement address that list by absolute byte offset, so they see whatever file any
 * instance loaded last. ReadWaveformData turns samples into a double array,
 * ReadWaveformDataFromFileToBin writes scaling plus converted samples to a new binary file, and
 * ReadWaveformHeader returns only the point count and scaling. Histogram-type waveforms are
 * treated as 32-bit counts rather than scaled 16-bit samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
namespace FenvoDex
{
    public class OfflineCapture
    {
        private string strOfflineDirectory = "C:\\";
        public OfflineCapture()
        {
        }
        public void SetOfflineDirectory(string strPath)
        {
            strOfflineDirectory = strPath;
        }

        /// <summary>
        /// Static, so shared by every instance and replaced wholesale by each data read. Chunks are
        /// INFLATE_BUFFER_SIZE bytes except the last, which holds the remainder; GetWaveformElement
        /// depends on that, using the first chunk's length as the stride.
        /// </summary>
        public static List<byte[]>m_oWaveform = null;
        private static string[] BaseUnitsString = {
             "UNKNOWN_UNIT",
             "VOLT",
             "WATT",
             "AMP",
             "OHM",
             "REFLECT_C",
             "GAIN",
             "DECIBEL",
             "DEGREE",
             "CONSTANT",
             "LOGIC",
             "SECOND",
             "METER",
             "INCH",
             "HERTZ",
             "PERCENT",
             "RATIO",
             "SAMPLE",
             "WPOINT",
             "DIVISION",
             "DECIBELM",
             "HOUR",
             "HOUR2",
             "WAVEFORM",
             "HITS",
             "BIT",
             "FEET",
             "INDUCTANCE",
             "CAPACITANCE",
             "MINUTE",
             "TEMPERATURE",
             "UNIT_INTERVAL",
        };
        /// <summary>
        /// The header is passed by ref, so the revision and parsed fields land in the caller's
        /// variable even if tWaveformHeader is a value type.
        /// </summary>
        public void ReadWaveformRevJ(BinaryReader srWaveFile, ref tWaveformHeader WaveformHeader )  
        {
            WaveformHeader.eRevisionNumber = eSigRev.SIG_REV_J; 
            WaveformHeader.AssignedFromFile(srWaveFile);
        }
        public void ReadWaveformRevK(BinaryReader srWaveFile, ref tWaveformHeader WaveformHeader)
        {
            WaveformHeader.eRevisionNumber = eSigRev.SIG_REV_K;
            WaveformHeader.AssignedFromFile(srWaveFile);
        }
        public void ReadWaveformRevH(BinaryReader srWaveFile, ref tWaveformHeader WaveformHeader)  
        {
            WaveformHeader.eRevisionNumber = eSigRev.SIG_REV_H; 
            WaveformHeader.AssignedFromFile(srWaveFile);
        }
        /// <summary>
        /// After the common header, three XY headers follow in fixed file order: Y, main X, then
        /// delayed X. Apart from the revision stored, this differs from ReadWaveformRevF only in
        /// passing -4 instead of -8 to CommonHeader.AssignedFromFile.
        /// </summary>
        public void ReadWaveformRevG(BinaryReader srWaveFile, 
            ref tWaveformHeader WaveformHeader  )
        {
            WaveformHeader.eRevisionNumber = eSigRev.SIG_REV_G;
            tCommonWaveformHeader CommonHeader = new tCommonWaveformHeader();
             tXYHeader Header = new tXYHeader();
            CommonHeader.AssignedFromFile(srWaveFile, -4);
            WaveformHeader.CommonHdr = CommonHeader;

            Header.AssignedFromFile(srWaveFile);
            WaveformHeader.YHdr = Header;

            Header.AssignedFromFile(srWaveFile);
            WaveformHeader.XHdrMain = Header;

            Header.AssignedFromFile(srWaveFile);
            WaveformHeader.XHdrDelayed = Header;
            
        }

        public void ReadWaveformRevF(BinaryReader srWaveFile, 
            ref tWaveformHeader WaveformHeader)
        {

            WaveformHeader.eRevisionNumber = eSigRev.SIG_REV_F;
            tCommonWaveformHeader CommonHeader = new tCommonWaveformHeader();
            tXYHeader Header = new tXYHeader();

            CommonHeader.AssignedFromFile(srWaveFile, -8);
            WaveformHeader.CommonHdr = CommonHeader;

            Header.AssignedFromFile(srWaveFile);
            WaveformHeader.YHdr = Header;

            Header.AssignedFromFile( srWaveFile);
            WaveformHeader.XHdrMain = Header;

            Header.AssignedFromFile( srWaveFile);
            WaveformHeader.XHdrDelayed = Header;
            
        }



        /// <summary>
        /// Parses only the headers and returns the point count, or -1 on a bad cookie, without
        /// loading samples. The four ref outputs are set only on success.
        /// </summary>
        public long ReadWaveformHeader(string strFileName, ref double pXInc, ref double pXOrg, ref double pYScale, ref double pYMiddle)
        {
            bool bCompressed = false;
            bool bStatus = false;
            long nRead;
            long readIndex = 0;
            double fValue =0;
            tFileHeader FileHeader = new tFileHeader();
            tWaveformHeader WaveformHeader = new tWaveformHeader();

            // File.Open with just a mode asks for read/write access and no sharing, so a read-only
            // file or one held open elsewhere makes this throw.
            var reader = new BinaryReader(File.Open(strFileName, FileMode.Open));
            FileHeader.AssignedFromFile(reader);
            // A wrong cookie ends the call before any revision parsing; -1 is the failure value
            // for all three readers.
            if (FileHeader.MagicCookie != 0x2B)
            {
                reader.Close();
                return -1;
            }
            switch (FileHeader.Revision)
            {
                case eSigRev.SIG_REV_J:
                    ReadWaveformRevJ(reader, ref  WaveformHeader);
                    break;
                case eSigRev.SIG_REV_H:
                case eSigRev.SIG_REV_H_COMPRESS:
                case eSigRev.SIG_REV_I:
                    ReadWaveformRevH(reader, ref WaveformHeader);
                    break;
                case eSigRev.SIG_REV_G:
                    ReadWaveformRevG(reader, ref WaveformHeader);
                    break;
                case eSigRev.SIG_REV_F:
                    ReadWaveformRevF(reader, ref WaveformHeader);
                    break;
                 default :
                  ReadWaveformRevK(reader, ref WaveformHeader);
                    break;
                
            }

            // The >= tests rely on the ordering of eSigRev values: every revision at or above
            // SIG_REV_H_COMPRESS is treated as compressed.
            if (FileHeader.Revision >= eSigRev.SIG_REV_H_COMPRESS)
            {
                bCompressed = true;
            }

            int iDataByteSize;
            int iDataPtCount;
            eWavType eWaveType;
            bool bIsManagedData;

            // The highest threshold reached picks the misc header layout. It is read here to move
            // the reader past it.
            if (FileHeader.Revision >= eSigRev.SIG_REV_K)
            {
                tMiscHeaderK MiscHeader = new tMiscHeaderK();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            else if (FileHeader.Revision >= eSigRev.SIG_REV_I)
            {
                tMiscHeaderI MiscHeader = new tMiscHeaderI();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            else if (FileHeader.Revision >= eSigRev.SIG_REV_H)
            {
                tMiscHeaderH MiscHeader = new tMiscHeaderH();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            else
            {
                tMiscHeader MiscHeader = new tMiscHeader();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            // The count is MaxPt + 1, so a MaxPt of 999 gives 1000 points.
            iDataPtCount = WaveformHeader.XHdrMain.MaxPt + 1;

            eWaveType = WaveformHeader.CommonHdr.WavType;
            bIsManagedData = false;
            
            // X step and origin come from the main X header, and Y display range and origin from
            // the Y header.
            pXInc = WaveformHeader.XHdrMain.Inc;
            pXOrg = WaveformHeader.XHdrMain.Org;
            pYScale = WaveformHeader.YHdr.DispRange;
            pYMiddle = WaveformHeader.YHdr.DispOrg;
            reader.Close();
            return iDataPtCount;
        }

        /// <summary>
        /// Loads the samples into m_oWaveform, then writes a new binary file at strDestFile.
        /// Returns the number of entries written, or -1 for a bad cookie, an unlisted revision, an
        /// invalid size or a failed inflate.
        /// </summary>
        public long ReadWaveformDataFromFileToBin(string strFileName, string strDestFile, ref double pXInc, ref double pXOrg, ref double pYScale, ref double pYMiddle)
        {
            bool bCompressed = false;
            bool bStatus = false;
            long nRead;
            long readIndex = 0;
            double fValue = 0;
            tFileHeader FileHeader = new tFileHeader();
            tWaveformHeader WaveformHeader = new tWaveformHeader();

            var reader = new BinaryReader(File.Open(strFileName, FileMode.Open));
            FileHeader.AssignedFromFile(reader);
            if (FileHeader.MagicCookie != 0x2B)
            {
                reader.Close();
                return -1;
            }
            switch (FileHeader.Revision)
            {
                case eSigRev.SIG_REV_J:
                    ReadWaveformRevJ(reader, ref WaveformHeader);
                    break;
                case eSigRev.SIG_REV_H:
                case eSigRev.SIG_REV_H_COMPRESS:
                case eSigRev.SIG_REV_I:
                    ReadWaveformRevH(reader, ref WaveformHeader);
                    break;
                case eSigRev.SIG_REV_G:
                    ReadWaveformRevG(reader, ref WaveformHeader);
                    break;
                case eSigRev.SIG_REV_F:
                    ReadWaveformRevF(reader, ref WaveformHeader);
                    break;
                // Unlike the other two readers, revisions not listed are rejected here.
                default:
                    reader.Close();
                    return -1;
            }

            if (FileHeader.Revision >= eSigRev.SIG_REV_H_COMPRESS)
            {
                bCompressed = true;
            }

            int iDataByteSize;
            int iDataPtCount;
            eWavType eWaveType;
            long lDataSize;
            

            if (FileHeader.Revision >= eSigRev.SIG_REV_I)
            {
                tMiscHeaderI MiscHeader = new tMiscHeaderI();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            else if (FileHeader.Revision >= eSigRev.SIG_REV_H)
            {
                tMiscHeaderH MiscHeader = new tMiscHeaderH();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            else
            {
                tMiscHeader MiscHeader = new tMiscHeader();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            iDataPtCount = WaveformHeader.XHdrMain.MaxPt + 1;

            eWaveType = WaveformHeader.CommonHdr.WavType;
            // The size is checked before any buffer is allocated, so a corrupt point count or byte
            // size cannot trigger a huge allocation.
            if (!IsDataSizeValid(reader, iDataPtCount, iDataByteSize, bCompressed, out lDataSize))
            {
                reader.Close();
                return -1;
            }
            bStatus = false;
            if (bCompressed)
            {
                bStatus = ExpandDataFromStream(reader, ref m_oWaveform, ref lDataSize);
                reader.Close();
            }
            else
            {
                // Splits the raw bytes into chunks of at most INFLATE_BUFFER_SIZE. With a
                // 4096-byte buffer and lDataSize 10000, the chunks are 4096, 4096 and 1808.
                m_oWaveform = new List<byte[]>();

                long lengthOfWaveform = lDataSize;
                int allLength = (int)Math.Min(lengthOfWaveform, ZLibStream.INFLATE_BUFFER_SIZE);
                byte[] dataRead = new byte[allLength];
                int iIndex = 0;
                for (int i = 0; i < lDataSize; i++)
                {
                    if (iIndex == dataRead.Length)
                    {
                        m_oWaveform.Add(dataRead);
                        iIndex = 0;
                        lengthOfWaveform -= dataRead.Length;
                        allLength = (int)Math.Min(lengthOfWaveform, ZLibStream.INFLATE_BUFFER_SIZE);
                        dataRead = new byte[allLength];
                    }
                    dataRead[iIndex] = reader.ReadByte();
                    iIndex++;
                }
                // The last, possibly partial, chunk is filled when the loop ends and is added
                // here.
                if (dataRead.Length > 0)
                {
                    m_oWaveform.Add(dataRead);
                }
                bStatus = true;
                reader.Close();
            }

            if (bStatus == true)
            {
                // Create replaces any existing file, so no trailing bytes of an older, longer
                // file remain.
                FileStream fileStream = File.Open(strDestFile, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(fileStream);
                pXInc = WaveformHeader.XHdrMain.Inc;
                pXOrg = WaveformHeader.XHdrMain.Org;
                pYScale = WaveformHeader.YHdr.DispRange;
                pYMiddle = WaveformHeader.YHdr.DispOrg;
               
                if (writer != null)
                {
                    // File layout: five doubles (XInc, XOrg, YScale, YMiddle, point count), then
                    // one entry per point.
                    writer.Write(pXInc);
                    writer.Write(pXOrg);
                    writer.Write(pYScale);
                    writer.Write(pYMiddle);
                    writer.Write((double)iDataPtCount);

                    // For histogram types the count is recomputed from the buffer length, so 4000
                    // bytes give 1000 uint entries, each written as four bytes.
                    if (eWaveType == eWavType.DATABASE_WAV ||
                        eWaveType == eWavType.VERT_HIST_WAV
                        || eWaveType == eWavType.HORZ_HIST_WAV)
                    {
                        readIndex = 0;
                        iDataPtCount = (int)(GetWaveformLength() / 4);
                        for (int i = 0; i < iDataPtCount; i++)
                        {
                            uint uValue = BitConverter.ToUInt32(GetWaveformElement((i * 4), 4), 0);
                            if (uValue == 0x7A000000)
                                uValue = 0;
                            writer.Write(uValue);
                        }
                    }
                    else
                    {
                        // Each sample slot is 2 bytes, or 8 bytes when DataByteSize is 8. Only the
                        // first two bytes of each slot are decoded, so readIndex advances by 2 or
                        // 8.
                        int iBinaryDataSize = 1;
                        if (iDataByteSize == 8)
                        {
                            iBinaryDataSize = 4;
                        }
                        readIndex = 0;
                        for (int i = 0; i < iDataPtCount; i++)
                        {
                            byte[] uStreamValue = GetWaveformElement(readIndex, 2);
                            // Stops early if the buffer ends before iDataPtCount samples; the
                            // returned count still reports iDataPtCount.
                            if (uStreamValue == null || uStreamValue.Length < 2)
                            {
                                break;
                            }
                            // Little-endian signed 16-bit: bytes 0xFE,0xFF give 0xFFFE, which is
                            // -2, and the result is -2 * YHdr.Inc + YHdr.Org.
                            int uValue = ((uStreamValue[1] << 8) & 0xFF00) | uStreamValue[0];
                            fValue = ((Int16)(uValue) * WaveformHeader.YHdr.Inc) + WaveformHeader.YHdr.Org;
                            writer.Write(fValue);
                            readIndex += (iBinaryDataSize * 2);
                        }
                    }
                }
                writer.Close();
                return iDataPtCount;
            }
            else
            {
                reader.Close();
                return -1;
            }
        }
        /// <summary>
        /// Same header and loading path as ReadWaveformDataFromFileToBin, but it fills pDataOut
        /// instead of writing a file. Unlisted revisions are parsed as K here. Returns -1 on
        /// failure.
        /// </summary>
        public long ReadWaveformData(string strFileName, ref double[] pDataOut, ref double pXInc, ref double pXOrg, ref double pYScale, ref double pYMiddle)
        {
            bool bCompressed = false;
            bool bStatus = false;
            long nRead;
            long readIndex = 0;
            double fValue = 0;
            tFileHeader FileHeader = new tFileHeader();
            tWaveformHeader WaveformHeader = new tWaveformHeader();

            var reader = new BinaryReader(File.Open(strFileName, FileMode.Open));
            FileHeader.AssignedFromFile(reader);
            if (FileHeader.MagicCookie != 0x2B)
            {
                reader.Close();
                return -1;
            }
            switch (FileHeader.Revision)
            {
                case eSigRev.SIG_REV_J:
                    ReadWaveformRevJ(reader, ref WaveformHeader);
                    break;
                case eSigRev.SIG_REV_H:
                case eSigRev.SIG_REV_H_COMPRESS:
                case eSigRev.SIG_REV_I:
                    ReadWaveformRevH(reader, ref WaveformHeader  );
                    break;
                case eSigRev.SIG_REV_G:
                    ReadWaveformRevG(reader,ref WaveformHeader);
                    break;
                case eSigRev.SIG_REV_F:
                    ReadWaveformRevF(reader, ref WaveformHeader);
                    break;
                default:
                    ReadWaveformRevK(reader, ref WaveformHeader);
                    break;
            }

            if (FileHeader.Revision >= eSigRev.SIG_REV_H_COMPRESS)
            {
                bCompressed = true;
            }

            int iDataByteSize;
            int iDataPtCount;
            eWavType eWaveType;
            long lDataSize;

            if (FileHeader.Revision >= eSigRev.SIG_REV_I)
            {
                tMiscHeaderI MiscHeader = new tMiscHeaderI();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
                int iUnKnownVar = reader.ReadInt32();
            }

            else if (FileHeader.Revision >= eSigRev.SIG_REV_H)
            {
                tMiscHeaderH MiscHeader = new tMiscHeaderH();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            else
            {
                tMiscHeader MiscHeader = new tMiscHeader();
                MiscHeader.AssignedFromFile(reader);
                iDataByteSize = MiscHeader.DataByteSize;
            }
            iDataPtCount = WaveformHeader.XHdrMain.MaxPt + 1;

            eWaveType = WaveformHeader.CommonHdr.WavType;
            if (!IsDataSizeValid(reader, iDataPtCount, iDataByteSize, bCompressed, out lDataSize))
            {
                reader.Close();
                return -1;
            }
            bStatus = false;
            if (bCompressed)
            {
                bStatus = ExpandDataFromStream(reader, ref m_oWaveform, ref lDataSize);
                reader.Close();
            }
            else
            {
                m_oWaveform = new List<byte[]>();

                long lengthOfWaveform = lDataSize;
                int allLength = (int)Math.Min(lengthOfWaveform, ZLibStream.INFLATE_BUFFER_SIZE);
                byte[] dataRead = new byte[allLength];
                int iIndex = 0;
                for (int i = 0; i < lDataSize; i++)
                {
                    if (iIndex == dataRead.Length)
                    {
                        m_oWaveform.Add(dataRead);
                        iIndex = 0;
                        lengthOfWaveform -= dataRead.Length;
                        allLength = (int)Math.Min(lengthOfWaveform, ZLibStream.INFLATE_BUFFER_SIZE);
                        dataRead = new byte[allLength];
                    }
                    dataRead[iIndex] = reader.ReadByte();
                    iIndex++;
                }
                if (dataRead.Length > 0)
                {
                    m_oWaveform.Add(dataRead);
                }
                bStatus = true;
                reader.Close();
            }

            if (bStatus == true)
            {
                pXInc = WaveformHeader.XHdrMain.Inc;
                pXOrg = WaveformHeader.XHdrMain.Org;
                pYScale = WaveformHeader.YHdr.DispRange;
                pYMiddle = WaveformHeader.YHdr.DispOrg;
                
                if (eWaveType == eWavType.DATABASE_WAV ||
                    eWaveType == eWavType.VERT_HIST_WAV
                    || eWaveType == eWavType.HORZ_HIST_WAV)
                {
                    // For histogram types the array is sized from the buffer, and each entry is
                    // an unsigned four-byte count. The value 0x7A000000 reads as 0.
                    readIndex = 0;
                    iDataPtCount = (int)(GetWaveformLength() / 4);
                    // pDataOut is replaced with a new array, so the caller's previous array is not
                    // filled in place.
                    pDataOut = new double[iDataPtCount];
                    for (int i = 0; i < iDataPtCount; i++)
                    {
                        uint uValue = BitConverter.ToUInt32(GetWaveformElement((i * 4), 4), 0);
                        if (uValue == 0x7A000000)
                            uValue = 0;
                        pDataOut[i] = uValue;
                    }
                }
                else
                {
                    // Half of iDataPtCount values are produced. For 1000 points, 500 samples are
                    // read at offsets 0, 2, 4… or 0, 8, 16… for 8-byte slots.
                    pDataOut = new double[iDataPtCount / 2];

                    int iBinaryDataSize = 1;
                    if (iDataByteSize == 8)
                    {
                        iBinaryDataSize = 4;
                    }
                    readIndex = 0;
                    // The slot stride is already fixed above, so the read size is set to two bytes
                    // and the two-byte branch below is always taken.
                    iDataByteSize = 2;
                    for (int i = 0; i < iDataPtCount / 2; i++)
                    {
                        byte[] uStreamValue = GetWaveformElement(readIndex, iDataByteSize);
                        int uValue = (uStreamValue[0]);
                        if (iDataByteSize >= 2)
                        {
                            uValue = ((uStreamValue[1] << 8) & 0xFF00) | uStreamValue[0];
                        }
                        fValue = ((Int16)(uValue) * WaveformHeader.YHdr.Inc) + WaveformHeader.YHdr.Org;
                        pDataOut[i] = fValue;
                        readIndex += (iBinaryDataSize * iDataByteSize);
                    }
                }
                return iDataPtCount / 2;
            }
            else
            {
                reader.Close();
                return -1;
            }
        }

        /// <summary>
        /// Computes the expected byte count in long arithmetic so a large point count cannot
        /// overflow int. For example, 300,000,000 points × 8 bytes is 2.4e9, which exceeds
        /// int.MaxValue and is rejected, as are non-positive counts or sizes.
        /// </summary>
        private static bool IsDataSizeValid(BinaryReader reader, int iDataPtCount, int iDataByteSize, bool bCompressed, out long lDataSize)
        {
            lDataSize = (long)iDataPtCount * iDataByteSize;
            if (iDataPtCount <= 0 || iDataByteSize <= 0 || lDataSize > int.MaxValue)
            {
                return false;
            }
            // The remaining-bytes check applies only to raw data. For compressed files lDataSize
            // is the inflated size, which the file need not contain.
            if (!bCompressed && reader.BaseStream.CanSeek &&
                lDataSize > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sums the lengths of all chunks; returns 0 when nothing has been loaded.
        /// </summary>
        public long GetWaveformLength()
        {
            if (m_oWaveform != null)
            {
                  long lTotalLength = 0;
                for (int i = 0; i < m_oWaveform.Count; i++)
                {
                    lTotalLength += m_oWaveform[i].Length;
                }
                return lTotalLength;
            }
            return 0;
        }

        /// <summary>
        /// Copies iSize bytes starting at absolute offset iStartIndex, crossing chunk boundaries as
        /// needed. It returns null when nothing is loaded or the start is past the end, and a
        /// shorter array when the request runs past the end.
        /// </summary>
        public byte[] GetWaveformElement(long iStartIndex, long iSize)
        {
            if (m_oWaveform != null)
            {
                long listOffset = 0;
                int manyIndex = 0;
                long totalLengthOfWaveforms = 0;
                if (m_oWaveform != null)
                {
                    if (m_oWaveform.Count == 1)
                    {
                        totalLengthOfWaveforms = m_oWaveform[0].Length;
                    }
                    else if (m_oWaveform.Count > 1)
                    {
                        // The total assumes every chunk except the last has the first chunk's
                        // length, which both loading paths keep.
                        totalLengthOfWaveforms = m_oWaveform[0].Length * (m_oWaveform.Count - 1) + m_oWaveform[m_oWaveform.Count - 1].Length;

                    }

                    // Picks the chunk holding the start byte. With 4096-byte chunks, offset 4094
                    // is in chunk 0 and offset 5000 is in chunk 1 with listOffset 4096.
                    manyIndex = (int)(iStartIndex / m_oWaveform[0].Length);
                    if (manyIndex > 0)
                    {
                        listOffset = manyIndex * m_oWaveform[0].Length;
                    }
                }


                if (iStartIndex >= totalLengthOfWaveforms)
                {
                    return null;
                }
                if (iStartIndex + iSize > totalLengthOfWaveforms)
                {
                    iSize = totalLengthOfWaveforms - iStartIndex;
                }
                byte[] destination = new byte[iSize];

                long startIndex = iStartIndex;
                long remLength = iSize;
                long offsetInDestination = 0;
                for (int i = manyIndex; i < m_oWaveform.Count; i++)
                {
                    // Bytes to take from this chunk. With chunks 4096, 4096 and 100, start 4094
                    // and size 4, chunk 0 gives 2 bytes and chunk 1 is capped to the 2 still
                    // needed.
                    long iLength = m_oWaveform[i].Length - (startIndex - listOffset);

                    if (iStartIndex + iSize < listOffset + m_oWaveform[i].Length)
                    {
                        iLength = iStartIndex + iSize - listOffset;
                    }
                    Array.Copy(m_oWaveform[i], startIndex - listOffset, destination, offsetInDestination, Math.Min(remLength, iLength));
                    offsetInDestination += Math.Min(remLength, iLength);
                    long currRemLength = remLength - Math.Min(remLength, iLength);
                    if (currRemLength <= 0)
                    {
                        break;
                    }
                    else
                    {
                        remLength = currRemLength;
                        listOffset += m_oWaveform[i].Length;
                        startIndex = listOffset;
                    }
                }
                return destination;
            }
            return null;
        }

        /// <summary>
        /// Single-byte lookup using the same stride. With 4096-byte chunks, offset 5000 is chunk 1,
        /// index 904. There is no bounds clamp, unlike the array overload.
        /// </summary>
        public byte GetWaveformElement(long iStartIndex)
        {
            if (m_oWaveform != null)
            {
                int iSize = m_oWaveform[0].Length;
                int listIndex = (int)(iStartIndex / iSize);
                int arrIndex = (int)(iStartIndex % iSize);
                return m_oWaveform[listIndex][arrIndex];
            }
            return 0;
        }

        /// <summary>
        /// Reads an Int32 compressed length and inflates that input until iSize output bytes have
        /// been produced. It then regroups the output into INFLATE_BUFFER_SIZE chunks in oWaveform.
        /// Returns false if the length is non-positive or exceeds the stream, if input runs out
        /// first, or if inflate makes no progress.
        /// </summary>
        public bool ExpandDataFromStream(BinaryReader bSr, ref List<byte[]> oWaveform, ref long iSize)
        {
            int iInputBufSize = (int)ZLibStream.INFLATE_BUFFER_SIZE;

            ZLibStream myZlibStreamForOfflineCapt = new ZLibStream();
            List<byte[]> allInput = new List<byte[]>();
            int remIn = 0;

            remIn =bSr.ReadInt32();
            // A length prefix claiming more bytes than remain in a seekable stream is rejected
            // before anything is read.
            if (bSr.BaseStream.CanSeek && remIn > bSr.BaseStream.Length - bSr.BaseStream.Position)
            {
                return false;
            }
            int bytesAvailable = 0;
            long remOut = iSize;
            long iSizeOutput = (int)ZLibStream.INFLATE_BUFFER_SIZE;
           
            if (remIn > 0)
            {
                byte[] input = null;
                
                while (true)
                {
                    // All compressed input was consumed but the expected output size was not
                    // reached, so the read fails.
                    if (remIn <= 0)
                    {
                        myZlibStreamForOfflineCapt.EndZLib();
                        return false;
                    }
                    // Unconsumed input from the previous call is moved to the front of the new
                    // buffer and only the rest is read from the file. With remIn 10000, a
                    // 4096-byte buffer and 3000 bytes consumed, 1096 bytes carry over and 3000 new
                    // bytes are read.
                    int size = Math.Min(iInputBufSize, remIn);

                    byte[] tmp = null;
                    if (bytesAvailable != 0 && input != null)
                    {
                        
                        tmp = new byte[bytesAvailable];
                        Array.Copy(input, input.Length - bytesAvailable, tmp, 0, bytesAvailable);
                    }
                    input = new byte[size];

                    byte[] readArray = bSr.ReadBytes(size - bytesAvailable);

                    if (tmp != null)
                    {
                        Array.Copy(tmp, 0, input, 0, tmp.Length);
                    }

                    Array.Copy(readArray, 0, input, bytesAvailable, size - bytesAvailable);
                    eZFlushValue flush = eZFlushValue.Z_NO_FLUSH;


                    // Both buffers are pinned so the garbage collector cannot move them while the
                    // native inflate call holds their addresses.
                    myZlibStreamForOfflineCapt.zStream.avail_in = (uint)size;
                    System.Runtime.InteropServices.GCHandle pinnedArrayIn =
                        System.Runtime.InteropServices.GCHandle.Alloc(input,
                        System.Runtime.InteropServices.GCHandleType.Pinned);
                    myZlibStreamForOfflineCapt.zStream.next_in = pinnedArrayIn.AddrOfPinnedObject();

                    long size1 = Math.Min(iSizeOutput, remOut);

                    byte[] temporaryBYte = new byte[iSizeOutput];
                    myZlibStreamForOfflineCapt.zStream.avail_out = (uint)iSizeOutput;
                    System.Runtime.InteropServices.GCHandle pinnedArray1 =
                    System.Runtime.InteropServices.GCHandle.Alloc(
                    temporaryBYte,
                    System.Runtime.InteropServices.GCHandleType.Pinned);

                    myZlibStreamForOfflineCapt.zStream.next_out = pinnedArray1.AddrOfPinnedObject();
                        
                    
                    myZlibStreamForOfflineCapt.zlibError = (eZResult)ZLibStream.inflate(ref myZlibStreamForOfflineCapt.zStream,
                        (int)(flush));

                    // Bytes produced by this call: with a 4096-byte buffer and avail_out 1000,
                    // produced is 3096.
                    long produced = iSizeOutput - (int)myZlibStreamForOfflineCapt.zStream.avail_out;

                    byte[] tempByte = new byte[produced];
                    Array.Copy(temporaryBYte, tempByte, produced);
                    allInput.Add(tempByte);
                    remOut -= produced;


                    // The handles are freed every pass, before the exit test, so the break path
                    // also releases them.
                    pinnedArrayIn.Free();
                    pinnedArray1.Free();

                    // Success ends the loop once the expected output size has been produced.
                    if (remOut <= 0)
                        break;
                    int consumed = size - (int)myZlibStreamForOfflineCapt.zStream.avail_in;
                    // A call that neither consumed input nor produced output would loop forever,
                    // so it counts as failure.
                    if (produced == 0 && consumed == 0)
                    {
                        myZlibStreamForOfflineCapt.EndZLib();
                        return false;
                    }
                    remIn -= consumed;
                    bytesAvailable = (int)myZlibStreamForOfflineCapt.zStream.avail_in;
                }
                myZlibStreamForOfflineCapt.EndZLib();

                // Regroups the variable-sized inflate outputs into fixed chunks as
                // GetWaveformElement expects. With a 4096-byte buffer and 10000 bytes total,
                // lBytesNum is 2 and lRemBytes 1808, giving chunks 4096, 4096 and 1808.
                oWaveform = new List<byte[]>();
                byte[] oSdByte = null;
                int remaining = 0;
                int iTotallength = 0;
                {

                    for (int i = 0; i < allInput.Count; i++)
                    {
                        iTotallength = allInput[i].Length + iTotallength;
                    }
                }
                    oSdByte = new byte[Math.Min(iTotallength, (int)ZLibStream.INFLATE_BUFFER_SIZE)];
                    oWaveform.Add(oSdByte);
                    int iCount = 0;
                    int iIndex = 1;

                    long lBytesNum = iTotallength / iSizeOutput;
                    long lRemBytes = iTotallength % iSizeOutput;
                    for (int i = 0; i < allInput.Count; i++)
                    {
                        for (int j = 0; j < allInput[i].Length; j++)
                        {
                            if (remaining >= iSizeOutput)
                            {
                                if (iIndex == lBytesNum)
                                {
                                    oSdByte = new byte[lRemBytes];
                                    oWaveform.Add(oSdByte);
                                    iIndex++;
                                }
                                else
                                {
                                    oSdByte = new byte[iSizeOutput];
                                    oWaveform.Add(oSdByte);
                                    iIndex++;
                                }
                                remaining = 0;
                            }
                            oSdByte[remaining] = allInput[i][j];
                            remaining++;
                            iCount++;
                        }
                    }
                GC.Collect();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes the output array and expected size to ZLibStream, then feeds the compressed input
        /// in blocks of up to INFLATE_BUFFER_SIZE until the announced length is used up. Returns
        /// true once all blocks are passed on, and false for a non-positive length or one exceeding
        /// the stream.
        /// </summary>
        public bool ExpandDataFromStream(BinaryReader bSr, ref byte[] pData, ref long iSize)
        {
            int iInputBufSize = (int)ZLibStream.INFLATE_BUFFER_SIZE;
            ZLibStream myZlibStreamForOfflineCapt = new ZLibStream();
            myZlibStreamForOfflineCapt.AssignOutDataArray(ref pData, iSize);
            int remIn = 0;
            remIn = bSr.ReadInt32();
            if (bSr.BaseStream.CanSeek && remIn > bSr.BaseStream.Length - bSr.BaseStream.Position)
            {
                return false;
            }
            if (remIn > 0)
            {
                while (true)
                {
                    int iSize1 = Math.Min(iInputBufSize, remIn);

                    byte[] readArray = bSr.ReadBytes(iSize1);
                    remIn -= iSize1;
                    myZlibStreamForOfflineCapt.AddInArray(readArray, iSize1);
                    if (remIn <= 0)
                        break;
                }
                myZlibStreamForOfflineCapt.EndZLib();
                return true;
            }
            return false;
        }
    }
}
