/*
 * Holds a fixed binary header for a raw waveform record and converts it to and from a byte buffer.
 * m_HeaderBuffer is the shared byte image of the header: ParseHeader reads the public fields out
 * of it, and WriteHeaderInBuffer writes them back at the same offsets. The fields fill bytes 0–38
 * in order: 11 bytes of version text, an 8-byte record length, an 8-byte sample interval, a 2-byte
 * offset, an 8-byte trigger position and a 2-byte bytes-per-point value. Numbers go through
 * BitConverter, so they use the machine's byte order.
 */
using System;
using System.Text;

namespace AppFrameWork
{
    public class BRIVATRAWfmHeader
    {
        public string FmtVersion;
        public long RecordLength;
        public double SampleIntervel;
        public short Offset;
        public double TriggerPosition;
        public short BytesPerPoint = 8;

        public byte[] m_HeaderBuffer;

        public BRIVATRAWfmHeader()
        {
            // The 50-byte buffer covers the 39 header bytes that are used, and Offset is set to
            // the same value, 50.
            m_HeaderBuffer = new byte[50];
            this.FmtVersion = "##BRIVATRA:001##";
            this.BytesPerPoint = 8;

            this.Offset = 50;

        }
        public BRIVATRAWfmHeader(byte[] headerBytes)
        {
            this.m_HeaderBuffer = headerBytes;
            this.ParseHeader(headerBytes);
        }

        public bool ParseHeader()
        {
            bool isAllFine = true;
             
            // The buffer must hold at least 39 bytes or BitConverter throws, and only the first 11
            // bytes are read as version text.
            this.FmtVersion = System.Text.Encoding.UTF8.GetString(this.m_HeaderBuffer, 0, 11);
            this.RecordLength = System.BitConverter.ToInt64(this.m_HeaderBuffer, 11);
            this.SampleIntervel = System.BitConverter.ToDouble(this.m_HeaderBuffer, 19);
            this.Offset = System.BitConverter.ToInt16(this.m_HeaderBuffer, 27);
            this.TriggerPosition = System.BitConverter.ToDouble(this.m_HeaderBuffer, 29);
            this.BytesPerPoint = System.BitConverter.ToInt16(this.m_HeaderBuffer, 37);
            
            
            
            return isAllFine;
        }

        public bool ParseHeader(byte[] headerBytes)
        {
            bool isAllFine = true;
            // Parsing replaces the shared buffer first, so a later WriteHeaderInBuffer writes into
            // the caller's array.
            this.m_HeaderBuffer = headerBytes;
            this.ParseHeader();




            return isAllFine;
        }

        public bool WriteHeaderInBuffer()
        {
            bool isAllFine = false;
            byte[] fmtversionBytes = Encoding.UTF8.GetBytes(FmtVersion);
            byte[] recordLengthBytes = BitConverter.GetBytes(RecordLength);
            byte[] sampleIntervelBytes = BitConverter.GetBytes(SampleIntervel);
            byte[] offsetBytes = BitConverter.GetBytes(Offset);
            byte[] triggerPositionBytes = BitConverter.GetBytes(TriggerPosition);
            byte[] bytesPerPointBytes = BitConverter.GetBytes(BytesPerPoint);

            // Only the first 11 encoded bytes are copied, so the default 16-character version is
            // cut to its first 11 characters. A version shorter than 11 bytes makes BlockCopy
            // throw.
            Buffer.BlockCopy(fmtversionBytes, 0, m_HeaderBuffer, 0, 11);
            Buffer.BlockCopy(recordLengthBytes, 0, m_HeaderBuffer, 11, 8);
            Buffer.BlockCopy(sampleIntervelBytes, 0, m_HeaderBuffer, 19, 8);
            Buffer.BlockCopy(offsetBytes, 0, m_HeaderBuffer, 27, 2);
            Buffer.BlockCopy(triggerPositionBytes, 0, m_HeaderBuffer, 29, 8);
            Buffer.BlockCopy(bytesPerPointBytes, 0, m_HeaderBuffer, 37, 2);

            return isAllFine;
        }
    }
}
