using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace AppFrameWork
{
    /// <summary>
    /// Signal read from a Rohde &amp; Schwarz waveform export: an XML header "name.bin" beside the
    /// data file "name.Wfm.bin". The data file starts with two 32-bit words (bytes per sample and
    /// sample count) followed by the samples as 32-bit floats in volts. Either file name may be
    /// given. Samples are read in chunks into DataChunkBuffer.
    /// </summary>
    public class RnSBinFormat : BaseSignal, ISignal
    {
        public bool CalledFromBRIVATRAFormat = false;

        private const int DATA_HEADER_LENGTH = 8;
        string m_HeaderFile;
        string m_DataFile;
        int m_BytesPerSample = 4;

        public RnSBinFormat(string fileName, bool isCalledFromBRIVATRAFmt = false)
        {
            UpdateHighLow = true;
            UpdateMinMax = true;
            CreateDisplayBuffer = false;
            CalledFromBRIVATRAFormat = isCalledFromBRIVATRAFmt;

            if (fileName.ToUpper().EndsWith(".WFM.BIN"))
            {
                m_DataFile = fileName;
                m_HeaderFile = fileName.Substring(0, fileName.Length - ".Wfm.bin".Length) + ".bin";
            }
            else
            {
                m_HeaderFile = fileName;
                m_DataFile = fileName.Substring(0, fileName.Length - Path.GetExtension(fileName).Length) + ".Wfm.bin";
            }
            if (!File.Exists(m_DataFile))
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = "File Not Found " + m_DataFile;
                }
                throw new FileNotFoundException("File Not Found", m_DataFile);
            }
            if (!ReadFileHeader())
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = fileName + " is not a valid R&S waveform format";
                }
                throw new InvalidDataException(fileName + " is not a valid R&S waveform format");
            }
            Name = Path.GetFileNameWithoutExtension(m_HeaderFile);
        }

        /// <summary>
        /// Sample count and width from the data file; sample interval (Resolution) and the time of
        /// the first sample (XStart) from the XML header when it is there.
        /// </summary>
        bool ReadFileHeader()
        {
            long lSamples;
            using (BinaryReader oReader = new BinaryReader(File.OpenRead(m_DataFile)))
            {
                if (oReader.BaseStream.Length < DATA_HEADER_LENGTH)
                    return false;
                m_BytesPerSample = (int)oReader.ReadUInt32();
                lSamples = oReader.ReadUInt32();
                if (m_BytesPerSample != 4)
                    m_BytesPerSample = 4;
                long lInFile = (oReader.BaseStream.Length - DATA_HEADER_LENGTH) / m_BytesPerSample;
                if (lSamples <= 0 || lSamples > lInFile)
                    lSamples = lInFile;
            }
            RecordLength = lSamples;
            SampleRate = 1.0;
            TriggerPosition = 0.0;

            if (File.Exists(m_HeaderFile) && !m_HeaderFile.Equals(m_DataFile, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    XmlDocument oDoc = new XmlDocument();
                    oDoc.Load(m_HeaderFile);
                    foreach (XmlNode oProp in oDoc.GetElementsByTagName("Prop"))
                    {
                        if (oProp.Attributes == null || oProp.Attributes["Name"] == null || oProp.Attributes["Value"] == null)
                            continue;
                        string strName = oProp.Attributes["Name"].Value;
                        double dValue;
                        if (!double.TryParse(oProp.Attributes["Value"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                            continue;
                        if (strName == "Resolution")
                            SampleRate = dValue;
                        else if (strName == "XStart")
                            TriggerPosition = -dValue;
                    }
                }
                catch (XmlException)
                {
                    return false;
                }
            }
            return RecordLength > 0;
        }

        public override bool ReadWaveform()
        {
            return ReadWaveform(0, DataChunkBuffer.Length);
        }

        public override bool ReadWaveform(long signalIndex)
        {
            return ReadWaveform(signalIndex, DataChunkBuffer.Length);
        }

        public override bool ReadNextChunk()
        {
            return ReadWaveform(ChunkEndIndex, DataChunkBuffer.Length);
        }

        /// <summary>
        /// Reads up to readLength samples (at most one buffer) from readStartIndex; false at or
        /// past the end of the record.
        /// </summary>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            if (readStartIndex >= RecordLength || readStartIndex < 0)
                return false;
            long lCount = Math.Min(Math.Min(readLength, DataChunkBuffer.Length), RecordLength - readStartIndex);
            if (FWAppObj.FWHost != null)
                FWAppObj.FWHost.ProgressValue = (int)(((double)readStartIndex / RecordLength) * 100.0);

            double[] signalArray = DataChunkBuffer;
            using (FileStream fs = File.OpenRead(m_DataFile))
            {
                fs.Seek(DATA_HEADER_LENGTH + readStartIndex * m_BytesPerSample, SeekOrigin.Begin);
                BinaryReader oReader = new BinaryReader(fs);
                byte[] bytes = oReader.ReadBytes((int)(lCount * m_BytesPerSample));
                lCount = bytes.Length / m_BytesPerSample;
                for (long i = 0; i < lCount; i++)
                {
                    signalArray[i] = BitConverter.ToSingle(bytes, (int)(i * m_BytesPerSample));
                }
            }
            ChunkStartIndex = readStartIndex;
            ChunkEndIndex = readStartIndex + lCount;
            ChunkLength = lCount;
            if (lCount == 0)
                return false;

            bool bFirstChunk = (ChunkStartIndex == 0);
            if (UpdateMinMax || bFirstChunk)
            {
                double dMin = signalArray[0];
                double dMax = signalArray[0];
                for (long i = 1; i < lCount; i++)
                {
                    if (signalArray[i] < dMin) dMin = signalArray[i];
                    if (signalArray[i] > dMax) dMax = signalArray[i];
                }
                if (MinValue > dMin || double.IsNaN(MinValue))
                    MinValue = dMin;
                if (MaxValue < dMax || double.IsNaN(MaxValue))
                    MaxValue = dMax;
            }
            if (UpdateHighLow || bFirstChunk)
            {
                CalculateVHighVLow();
            }
            return true;
        }
    }
}
