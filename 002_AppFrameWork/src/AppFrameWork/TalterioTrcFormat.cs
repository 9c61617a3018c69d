/*
 * Parses a binary .trc waveform file. The constructor locates the "WAVEDESC" marker, reads header
 * fields at fixed offsets from it into a TalterioWaveformHeader, rejects a file whose template
 * name does not match, and closes the file. Each ReadWaveform call reopens the file, seeks past
 * the header to the requested sample, reads signed bytes or 16-bit words according to CommType,
 * applies YGain and YOffset, and then updates the limits and the display buffer. ReadNextChunk
 * continues from the last ChunkEndIndex until the record is exhausted.
 */
using System;
using System.IO;

namespace AppFrameWork
{
    /// <summary>
    /// Fields of a TalteRio WAVEDESC block. ValidTemplateName is the only template this reader
    /// accepts.
    /// </summary>
    public class TalterioWaveformHeader
    {
        /// <summary>
        /// Source of the sample count: ReadWaveform uses it directly when CommType is 0 and halves
        /// it otherwise, so 20000 gives 10000 two-byte samples.
        /// </summary>
        public long BufferSize;
        public int NWaveformBuffers;
        public int Points;
        public int Count;
        public double XIncrement;
        public double XOrigin;
        public string XUnits;
        public string YUnits;
        public double YGain;
        public double YOffset;
        public string ValidTemplateName = "TALTERIO_2_3";
        /// <summary>
        /// Empty until the header is read, so ValidateTemplateName fails on a fresh instance.
        /// </summary>
        public string TemplateName = "";
        /// <summary>
        /// Absolute file offset of the first sample, measured from the start of the file.
        /// </summary>
        public long EndOfDataHeaderPosition;
        /// <summary>
        /// 0 selects one signed byte per sample. Any other value selects a little-endian Int16 per
        /// sample.
        /// </summary>
        public int CommType;

        /// <summary>
        /// The units are defaults only, and ReadFileHeader overwrites them from the file.
        /// </summary>
        public TalterioWaveformHeader()
        {
            NWaveformBuffers =0;
            BufferSize = 0;
            Points  = 0;
            Count = 0;
            XIncrement = 0;
            XOrigin = 0;
            XUnits = "s";
            YUnits = "V";
            YGain = 0;
            YOffset = 0;

            EndOfDataHeaderPosition = 0;
        }

        public bool ValidateTemplateName()
        {
            // The name is read as 16 characters padded with NULs. Stripping them lets the
            // 12-character "TALTERIO_2_3" plus four NULs match.
            if (ValidTemplateName == TemplateName.Replace("\0",""))
            {
                return true;
            }

            return false;
        }
    }


    public class TalterioWaveformDataHeader
    {
        public int HeaderSize;
        public short BufferType;
        public short BytesPerPoint;
        public int BufferSize;

        public TalterioWaveformDataHeader()
        {
            HeaderSize = 0;
            BufferType = 0;
            BytesPerPoint = 0;
            BufferSize = 0;

        }
    }

    /// <summary>
    /// Reads a TalteRio .trc waveform chunk by chunk, scaling 8-bit or 16-bit samples to volts. The
    /// display reduction matches KeySightHD5Format.
    /// </summary>
    public class TalterioTrcFormat : BaseSignal, ISignal
    {
        /// <summary>
        /// The reader and stream exist only during a header read or a ReadWaveform call, and
        /// CloseFile releases both.
        /// </summary>
        BinaryReader m_FileReader;
        FileStream m_RawFileStream;
        string m_FileName;

        public bool CalledFromBRIVATRAFormat = false;
        /// <summary>
        /// Created here so the header fields exist before any file is parsed. ReadFileHeader
        /// replaces it.
        /// </summary>
        private TalterioWaveformHeader m_WaveformHeader = new TalterioWaveformHeader();

        /// <summary>
        /// Display reduction state kept between chunks, with the same roles as in
        /// KeySightHD5Format.
        /// </summary>
        double m_PlotChunkLength = 0;
        long m_PlotChunkIndex = 0;
        long m_PlotChunkOffset = 0;
        long m_PlotPrevStart = 0;
        long m_PlotPrevEnd = 0;
        /// <summary>
        /// A missing file throws whatever CalledFromBRIVATRAFormat is set to. It posts a message
        /// only when a host exists, and it does not pause.
        /// </summary>
        public TalterioTrcFormat(string fileName, bool isCalledFromBRIVATRAFmt = false)
        {
            bool bValidFileFormat = true;

            UpdateHighLow = true;
            UpdateMinMax = true;
            CreateDisplayBuffer = true;
            CalledFromBRIVATRAFormat = isCalledFromBRIVATRAFmt;

            if (!File.Exists(fileName))
            {
                if (FWAppObj.FWHost != null)
                {
                    FWAppObj.FWHost.StatusMessage = "File Not Found " + fileName;
                    AppFrameWork.DebugConsole.FWDebug.PrintLine(FWAppObj.FWHost.StatusMessage);
                }
                throw  new FileNotFoundException("File Not Found",fileName);
            }
            m_FileName = fileName;

            // A failed or rejected header posts a message and pauses for four seconds unless
            // CalledFromBRIVATRAFormat is set, then throws.
            if (!ReadFileHeader())
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    if (FWAppObj.FWHost != null)
                    {
                        FWAppObj.FWHost.StatusMessage = fileName + "is not a valid Talterio Format";
                    }
                    System.Threading.Thread.Sleep(4000);
                }
                throw new InvalidDataException(fileName + "is not a valid Talterio Format");
            }

            

            if (!bValidFileFormat)
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    if (FWAppObj.FWHost != null)
                    {
                        FWAppObj.FWHost.StatusMessage = fileName + "is not a valid file Format";
                    }
                    System.Threading.Thread.Sleep(4000);
                }
                throw new InvalidDataException("Invalid Data Found");
            }

        }
        private bool OpenFileForReading()
        {
            try
            {
                // The file is opened for reading only and may be shared with other readers. The
                // rethrow means this never returns false.
                m_RawFileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                m_FileReader = new BinaryReader(m_RawFileStream);
                // Name holds the path only while the file is open. The status message in
                // ReadWaveform uses it, and CloseFile clears it.
                Name = m_FileName;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// Returns false when the template name does not match or any read fails. The finally block
        /// closes the file on every path, including the early return.
        /// </summary>
        private bool ReadFileHeader()
        {
            bool returnStatus = true;

            if (!OpenFileForReading())
            {
                returnStatus = false;
            }

            if (returnStatus)
            {

                try
                {
                    // Searches the first 50 characters for "WAVEDESC". The character index found
                    // is then used directly as a byte position.
                    string headerTemplate = new string(m_FileReader.ReadChars(50));
                    int startOfWaveDescIndex = headerTemplate.ToUpper().IndexOf("WAVEDESC");

                    m_WaveformHeader = new TalterioWaveformHeader();

                    // Every header field is read at a fixed offset from the marker position.
                    int templateNameIndex = startOfWaveDescIndex + 16;
                    int commTypeIndex = startOfWaveDescIndex + 32;
                    int waveformDescriptorIndex = startOfWaveDescIndex + 34;
                    int bufferSizeIndex = startOfWaveDescIndex + 36;
                    int headerBlockIndex = startOfWaveDescIndex + 40;
                    int bufferSizeIndex2 = startOfWaveDescIndex + 60;
                    int commentSizeIndex = startOfWaveDescIndex + 116;
                    int waveformCountIndex = startOfWaveDescIndex + 144;
                    int waveFormSizeIndex = startOfWaveDescIndex + 48;
                    int yGainIndex = startOfWaveDescIndex + 156;
                    int yOffsetIndex = startOfWaveDescIndex + 160;
                    int xIncrementIndex = startOfWaveDescIndex + 176;
                    int xOriginIndex = startOfWaveDescIndex + 180;
                    int yUnitsIndex = startOfWaveDescIndex + 196;
                    int xUnitsIndex = startOfWaveDescIndex + 244;


                    m_FileReader.BaseStream.Position = templateNameIndex;
                    m_WaveformHeader.TemplateName = new string(m_FileReader.ReadChars(16));

                    // Returning here still runs the finally block, so the file is closed.
                    if (!m_WaveformHeader.ValidateTemplateName())
                    {
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Waveform header validation of " + m_FileName + " failed");
                        return false;
                    }

                    m_FileReader.BaseStream.Position = commTypeIndex;
                    // BinaryReader always decodes integers and floats as little-endian.
                    m_WaveformHeader.CommType = m_FileReader.ReadInt16();

                    m_FileReader.BaseStream.Position = bufferSizeIndex;
                    int waveformDescOffset = m_FileReader.ReadInt32();

                    m_FileReader.BaseStream.Position = headerBlockIndex;
                    int userTextOffset = m_FileReader.ReadInt32();

                    m_FileReader.BaseStream.Position = waveFormSizeIndex;
                    int dataOffset = m_FileReader.ReadInt32();

                    m_FileReader.BaseStream.Position = waveformCountIndex;
                    m_WaveformHeader.NWaveformBuffers = m_FileReader.ReadInt32();
                    // With more than one waveform buffer, BufferSize comes from the +116 field,
                    // and otherwise from the +60 field.
                    if (m_WaveformHeader.NWaveformBuffers > 1)
                    {
                        m_FileReader.BaseStream.Position = commentSizeIndex;
                        m_WaveformHeader.BufferSize = m_FileReader.ReadInt32();
                    }
                    else
                    {
                        m_FileReader.BaseStream.Position = bufferSizeIndex2;
                        m_WaveformHeader.BufferSize = m_FileReader.ReadInt32();
                    }

                    m_FileReader.BaseStream.Position = yGainIndex;
                    // Each float read here is widened to double when stored.
                    m_WaveformHeader.YGain  = m_FileReader.ReadSingle();

                    m_FileReader.BaseStream.Position = yOffsetIndex;
                    m_WaveformHeader.YOffset = m_FileReader.ReadSingle();

                    m_FileReader.BaseStream.Position = xIncrementIndex;
                    m_WaveformHeader.XIncrement = m_FileReader.ReadSingle();

                    m_FileReader.BaseStream.Position = xOriginIndex;
                    m_WaveformHeader.XOrigin = m_FileReader.ReadSingle();

                    
                    m_FileReader.BaseStream.Position = yUnitsIndex;
                    // Both unit strings read 48 characters, the gap between the two offsets, and
                    // have their NUL padding removed.
                    m_WaveformHeader.YUnits = new string(m_FileReader.ReadChars(xUnitsIndex - yUnitsIndex)).Replace("\0", "");

                    m_FileReader.BaseStream.Position = xUnitsIndex;
                    m_WaveformHeader.XUnits = new string(m_FileReader.ReadChars(xUnitsIndex - yUnitsIndex)).Replace("\0", "");

                    // SampleRate takes the stored X increment unchanged.
                    SampleRate = m_WaveformHeader.XIncrement;


                    // The first sample sits at the marker position plus the three values read at
                    // +36, +40 and +48. For example, 11 + 300 + 40 + 0 puts it at byte 351.
                    m_WaveformHeader.EndOfDataHeaderPosition = startOfWaveDescIndex
                                                                            + waveformDescOffset
                                                                            + userTextOffset
                                                                            + dataOffset; 
                }
                catch (Exception)
                {
                    returnStatus = false;
                }
                finally
                {
                    CloseFile();
                }
            }

            return returnStatus;
        }
        private bool ReadWaveformHeader()
        {
            return true;
        }
        public bool ReadDataHeader()
        {
            bool returnStatus = true;

            try
            {
            }
            catch (Exception)
            {
                returnStatus = false;
            }


            return returnStatus;
        }

        /// <summary>
        /// Restarts at sample 0 and reads one full buffer.
        /// </summary>
        public override bool ReadWaveform()
        {
            ChunkStartIndex = 0;
            return ReadWaveform(ChunkStartIndex, DataChunkBuffer.Length);
        }

        /// <summary>
        /// Resumes at the exclusive end of the previous chunk, and returns false once that reaches
        /// RecordLength.
        /// </summary>
        public override bool ReadNextChunk()
        {
            return ReadWaveform(ChunkEndIndex, DataChunkBuffer.Length);
        }

        /// <summary>
        /// Reads samples from readStartIndex up to ChunkEndIndex. The file is reopened on each call
        /// because the header read closed it.
        /// </summary>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            try
            {
                
                if (!OpenFileForReading())
                {
                    return false;
                }

                // RecordLength is derived anew on each call from BufferSize and CommType.
                if (m_WaveformHeader.CommType == 0)
                {
                    RecordLength = m_WaveformHeader.BufferSize;
                }
                else
                {
                    RecordLength = m_WaveformHeader.BufferSize/2;
                }

                // A start at or past the record end closes the file and returns false, which ends
                // a ReadNextChunk loop.
                if (readStartIndex >= RecordLength)
                {
                    CloseFile();
                    return false;
                }
                // Seeks to the first sample, then moves relative to it by one byte per sample or
                // two. For example, start 1000 with 16-bit samples lands 2000 bytes past the
                // header.
                m_FileReader.BaseStream.Seek(m_WaveformHeader.EndOfDataHeaderPosition, SeekOrigin.Begin);
                if (FWAppObj.FWHost != null)
                {
                    // Progress is the start as a percentage of the record, e.g. 5000 of 20000
                    // gives 25.
                    FWAppObj.FWHost.ProgressValue = (int)(((double)readStartIndex / RecordLength) * 100);
                    FWAppObj.FWHost.StatusMessage = " Reading " + Name + " waveform for processing..";
                }
                

                double[] tempArray = DataChunkBuffer;
                long startIndex = readStartIndex;
                m_FileReader.BaseStream.Seek(m_WaveformHeader.CommType == 0 ? startIndex : startIndex * 2, SeekOrigin.Current);
                ChunkStartIndex = readStartIndex;

                // The end is start plus the smaller of readLength and the buffer size, clamped to
                // RecordLength. With RecordLength 2500, a buffer of 1000 and start 2000, the chunk
                // is 500 samples.
                if (readLength >= tempArray.Length)
                {
                    ChunkEndIndex = ChunkStartIndex + tempArray.Length;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + readLength;
                }

                if (RecordLength < ChunkEndIndex )
                {
                    ChunkEndIndex = RecordLength;
                }

                ChunkLength = ChunkEndIndex - ChunkStartIndex;
                // Here this is a count, not a last index, so the loop below runs with < and the
                // display reduction spans ChunkLength samples.
                long waveformIndex = ChunkLength;
                bool bUpdateMinMaxHiLo = false;

                if (UpdateMinMax || UpdateHighLow)
                {
                    bUpdateMinMaxHiLo = true;
                }
                // Placeholder limits that the first sample always replaces.
                double vMax = 9e36;
                double vMin = 9e36;
                int dataByte = 0;

                for (int index = 0; index < waveformIndex; index++)
                {
                    try
                    {
                        if (m_WaveformHeader.CommType == 0)
                        {
                            dataByte = m_FileReader.ReadSByte();
                        }
                        else
                        {
                            dataByte = m_FileReader.ReadInt16();
                        }
                        // Each volt value is raw times YGain minus YOffset, e.g. 50 * 0.01 - 0.2 =
                        // 0.3. The product is formed as float before widening.
                        tempArray[index] = ((float)dataByte * m_WaveformHeader.YGain - m_WaveformHeader.YOffset);
                        if (index == 0) { vMax = tempArray[index]; vMin = tempArray[index]; }
                        if (bUpdateMinMaxHiLo)
                        {
                            if (tempArray[index] < vMin) { vMin = tempArray[index]; }
                            if (tempArray[index] > vMax) { vMax = tempArray[index]; }
                        }

                    }
                    catch (Exception)
                    {
                        // A failed sample read shows a message for that index and the read
                        // is abandoned.
                        FWAppObj.ShowMessage("Error in getting waveform at index " + index.ToString(), "Error", "OK");
                        throw;
                    }
                }

                // Everything after this point works on the buffer only, so the file can be
                // released.
                CloseFile();

                // Only the samples read in this chunk feed the limits. The NaN test uses Equals
                // because NaN == NaN is false.
                if (UpdateMinMax)
                {

                    if (MinValue.Equals(double.NaN)) { MinValue = vMin; }
                    if (MaxValue.Equals(double.NaN)) { MaxValue = vMax; }
                    if (MinValue > vMin) { MinValue = vMin; }
                    if (MaxValue < vMax) { MaxValue = vMax; }
                }

                if (UpdateHighLow) { CalculateVHighVLow(); }


                #region Dispay Buffer
                if (CreateDisplayBuffer)
                {
                    if (RecordLength > DataChunkBuffer.Length)
                    {
                        // Example: 10000 samples and a DisplayBuffer of 200 give groups of 100. A
                        // 1000-sample chunk then yields 10 groups, 20 entries and offset 0, so ten
                        // chunks fill the buffer exactly.
                        m_PlotChunkLength = (long)((2 * RecordLength) / DisplayBuffer.Length);
                        double loopEnd = 0;
                        long loopStart = 0;
                        // Samples of an overlapping chunk that were already reduced are skipped
                        // through loopStart, and loopEnd shrinks to match.
                        if (ChunkStartIndex < m_PlotPrevEnd)
                        {
                            loopEnd = waveformIndex - (m_PlotPrevEnd - ChunkStartIndex);
                            loopStart = m_PlotPrevEnd - ChunkStartIndex;
                            if (loopEnd < 0) loopEnd = 0;
                        }
                        else
                        {
                            loopEnd = waveformIndex;
                        }

                        if (loopEnd > 0)
                        {
                            long index = 0;
                            // A leftover from the previous chunk is completed first with
                            // m_PlotChunkLength - m_PlotChunkOffset samples, and those samples are
                            // removed from index.
                            if (m_PlotChunkOffset != 0)
                            {
                                index = (long)(loopEnd - (m_PlotChunkLength - m_PlotChunkOffset));
                            }
                            else { index = (long)loopEnd; }



                            long iStart = (long)m_PlotChunkLength - m_PlotChunkOffset;
                            long total = (long)(index / m_PlotChunkLength);
                            long offset = (long)(index % m_PlotChunkLength);
                            // The completed leftover group starts from DataChunkBuffer[0], not
                            // from values of the previous chunk.
                            double vHi = DataChunkBuffer[0];
                            double vLo = DataChunkBuffer[0];

                            long kStart = loopStart;

                            if (m_PlotChunkOffset != 0)
                            {
                                for (long k = 0; k < iStart; k++)
                                {
                                    if (DataChunkBuffer[kStart] > vHi)
                                    {
                                        vHi = DataChunkBuffer[kStart];
                                    }
                                    if (DataChunkBuffer[kStart] < vLo)
                                    {
                                        vLo = DataChunkBuffer[kStart];
                                    }
                                    kStart++;
                                }
                                if (m_PlotChunkIndex < DisplayBuffer.Length)
                                {
                                    DisplayBuffer[m_PlotChunkIndex++] = vHi;
                                    DisplayBuffer[m_PlotChunkIndex++] = vLo;
                                }

                            }

                            for (long j = 0; j < total;j++)
                            {
                                if (kStart < DataChunkBuffer.Length)
                                {
                                    vHi = DataChunkBuffer[kStart];
                                    vLo = DataChunkBuffer[kStart];
                                }
                                for (int k = 0; k < m_PlotChunkLength; k++)
                                {
                                    // Positions past the buffer end are skipped but still counted,
                                    // so each group advances kStart by exactly m_PlotChunkLength.
                                    if (kStart >= DataChunkBuffer.Length)
                                    {
                                    }
                                    else if (DataChunkBuffer[kStart] > vHi)
                                    {
                                        vHi = DataChunkBuffer[kStart];
                                    }
                                        
                                    else if (DataChunkBuffer[kStart] < vLo)
                                    {
                                        vLo = DataChunkBuffer[kStart];
                                    }
                                        
                                    kStart++;
                                }
                                // Stops once DisplayBuffer is full.
                                if (m_PlotChunkIndex >= DisplayBuffer.Length)  { break ; }
                                DisplayBuffer[m_PlotChunkIndex++] = vHi;
                                DisplayBuffer[m_PlotChunkIndex++] = vLo;
                            }
                            // Keeps the leftover count and this chunk's bounds for the next call.
                            m_PlotChunkOffset = offset;
                            m_PlotPrevStart = ChunkStartIndex;
                            m_PlotPrevEnd = ChunkEndIndex;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Releases the reader and stream before the exception leaves the method.
                CloseFile();
                throw ex;
            }

            return true;
        }

        /// <summary>
        /// Treats the argument as a starting sample index and reads one buffer from there.
        /// </summary>
        public override bool ReadWaveform(long signalIndex)
        {
            return ReadWaveform(signalIndex, DataChunkBuffer.Length);
        }

        /// <summary>
        /// Closes the reader before its stream and clears Name, but only when a reader has been
        /// created.
        /// </summary>
        private bool CloseFile()
        {
            if (m_FileReader != null)
            {
                m_FileReader.Close();
                m_RawFileStream.Close();
                Name = "";
            }

            return true;
        }
    }
}
