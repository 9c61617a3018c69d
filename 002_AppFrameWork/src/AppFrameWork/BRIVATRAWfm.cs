/*
 * Reads and writes a waveform file made of a 50-byte header followed by samples stored as 8-byte
 * doubles, handling one chunk of samples at a time. The constructor checks that the file exists
 * and that the header's format string starts with the expected marker, or it primes a fresh header
 * for writing. Each ReadWaveform call reopens the file, parses the header again and copies the
 * requested samples into DataChunkBuffer. It also updates the running min/max and folds the chunk
 * into DisplayBuffer as max/min pairs. ReadNextChunk continues where the last chunk ended, so
 * calling it until it returns false walks the whole record. WriteData writes samples at a sample
 * position and then rewrites the header. The reader and the writer share one FileStream field.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
namespace AppFrameWork
{
    public class BRIVATRAWfm : BaseSignal,ISignal
    {
        #region Private Members
        /// <summary>
        /// Parsed header; the read path fills it from the file and the write path edits it and
        /// writes its buffer back.
        /// </summary>
        BRIVATRAWfmHeader m_WfmHeader;
        /// <summary>
        /// The reader and the writer both wrap m_RawFileStream, and closing either one also closes
        /// that shared stream and clears it.
        /// </summary>
        System.IO.BinaryReader m_FileReader = null;
        System.IO.BinaryWriter m_FileWriter = null;
        System.IO.FileStream m_RawFileStream = null;
        string m_FileName;

        
        /// <summary>
        /// Number of samples folded into one max/min pair of DisplayBuffer.
        /// </summary>
        double m_PlotChunkLength;
        /// <summary>
        /// Next free slot in DisplayBuffer. It carries over between chunk reads, so successive
        /// chunks append to the same display trace.
        /// </summary>
        long m_PlotChunkIndex;
        /// <summary>
        /// Samples at the end of the last chunk that did not fill a whole display bucket; zero
        /// means the last chunk ended on a bucket boundary.
        /// </summary>
        long m_PlotChunkOffset = 0;
        long m_PlotPrevStart = 0;
        /// <summary>
        /// Exclusive end of the last chunk folded into DisplayBuffer, used to skip samples that a
        /// re-read overlaps.
        /// </summary>
        long m_PlotPrevEnd = 0;
        /// <summary>
        /// When true, failures throw without posting a status message or pausing the thread.
        /// </summary>
        public bool CalledFromBRIVATRAFormat = false;
        #endregion // Private Members



        #region BRIVATRAWfmConstructors
        /// <summary>
        /// For reading, the file must exist and carry a valid header; it is closed again before the
        /// constructor returns. For writing, the file is left open and only the in-memory header
        /// buffer is prepared, with RecordLength 0.
        /// </summary>
        public BRIVATRAWfm(string fileName, bool isCalledFromBRIVATRAFmt = false, bool openForWriting = false, double sampleIntervel = 1e-6, double triggerPos = 10.0)
        {
            bool isAllFine = true;

            UpdateHighLow = true;
            UpdateMinMax = true;
            CreateDisplayBuffer = true;

            this.CalledFromBRIVATRAFormat = isCalledFromBRIVATRAFmt;

            m_WfmHeader = new BRIVATRAWfmHeader();
            m_FileName = fileName;

            // A missing file is an error only when reading; for writing, OpenOrCreate will create
            // it.
            if ((System.IO.File.Exists(fileName) == false) && openForWriting == false)
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    // The message is shown and the thread is held for five seconds before the
                    // exception, unless the format class is the caller.
                    FWAppObj.FWHost.StatusMessage = fileName + "is not a valid WFM Format";
                    System.Threading.Thread.Sleep(5000);
                }
                
                throw new System.IO.FileNotFoundException("File Not Found", fileName);
                
            }

            if (openForWriting)
            {
                OpenFileForWriting();
                m_WfmHeader.FmtVersion = "##BRIVATRA:001##";
                m_WfmHeader.RecordLength = 0;
                m_WfmHeader.SampleIntervel = sampleIntervel;
                m_WfmHeader.TriggerPosition = triggerPos;
                // Fills m_HeaderBuffer without touching the file. WriteData later rewrites the
                // header bytes and UpdateAndWriteFileHeader sets their final values.
                m_WfmHeader.WriteHeaderInBuffer();
            }
            else
            {
                OpenFileForReading();
                isAllFine = ReadFileHeader();
                if (isAllFine == false)
                {
                    if (!CalledFromBRIVATRAFormat)
                    {
                        FWAppObj.FWHost.StatusMessage = fileName + "is not a valid BRIVATRA Format";
                        System.Threading.Thread.Sleep(4000);
                    }
                    // Closed before throwing so no handle stays open on a rejected file.
                    CloseFile();
                    throw new System.IO.InvalidDataException(fileName + "is not a valid BRIVATRA File Format");
                }
                
                CloseFile();
            }
            if (isAllFine == false)
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = fileName + "is not a valid file Format";
                    System.Threading.Thread.Sleep(4000);
                }

                throw new System.IO.InvalidDataException("Invalid Data Found");
            }
        }


        /// <summary>
        /// Sets no file name, so this instance has no file for the open methods to use until one is
        /// supplied elsewhere.
        /// </summary>
        public BRIVATRAWfm()
        {

            UpdateHighLow = true;
            UpdateMinMax = true;
            CreateDisplayBuffer = true;
            CalledFromBRIVATRAFormat = false;

            m_WfmHeader = new BRIVATRAWfmHeader();
        }
        #endregion // BRIVATRAWfmConstructors
        #region BRIVATRAWfmProperties



        #endregion //BRIVATRAWfmProperties



        #region GRWfmPrivatMethods
        /// <summary>
        /// Reads the 50 header bytes from the reader's current position, which is the start of the
        /// file only when the stream has just been opened. Returns false if the format string lacks
        /// the marker.
        /// </summary>
        bool ReadFileHeader()
        {

            bool isAllFine = true;
            if (OpenFileForReading() == false)
            {

                isAllFine = false;
            }
            byte[] readHeaderBytes = m_FileReader.ReadBytes(50);
            m_WfmHeader.ParseHeader(readHeaderBytes);
            return isAllFine && m_WfmHeader.FmtVersion.StartsWith("##BRIVATRA");

        }

        #endregion // BRIVATRA WfmPrivateMethods
        #region BRIVATRASignalMethods
        /// <summary>
        /// Rereads from sample 0 using ChunkLength as left by the previous read.
        /// </summary>
        public override bool ReadWaveform()
        {
            if (m_FileReader == null)
            {
                OpenFileForReading();
            }
            return ReadWaveform(0, ChunkLength);
        }


        /// <summary>
        /// Reads up to readLength samples starting at readStartIndex into DataChunkBuffer and
        /// closes the file. Returns false without reading when the start is at or past
        /// RecordLength, which ends ReadNextChunk loops.
        /// </summary>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            try
            {
                if (OpenFileForReading() == false)
                {

                    return false;
                }

                // The stream has just been opened, so this reads the header at byte 0 and
                // refreshes RecordLength before each chunk.
                this.ReadFileHeader();
                 
                this.RecordLength = m_WfmHeader.RecordLength;
                this.SampleRate = m_WfmHeader.SampleIntervel;
                this.TriggerPosition = m_WfmHeader.TriggerPosition;
                if (readStartIndex >= this.RecordLength)
                {
                    this.CloseFile();
                    
                    return false;
                }
                m_FileReader.BaseStream.Seek((long)m_WfmHeader.Offset, System.IO.SeekOrigin.Begin);
                this.RecordLength = m_WfmHeader.RecordLength;
                // RecordLength is nonzero here because readStartIndex is below it; e.g. start
                // 500000 of 1000000 reports 50.
                FWAppObj.FWHost.ProgressValue = (int) ((double)readStartIndex/(double)RecordLength*100);
                FWAppObj.FWHost.StatusMessage = " Reading " + this.Name + " waveform for processing..";
                double[] dataChunk = this.DataChunkBuffer;

                // Byte position of the first sample. With BytesPerPoint 8 and Offset 50, start 10
                // gives 10*8+50 = 130.
                long startByteIndex = ((readStartIndex)*m_WfmHeader.BytesPerPoint + (long)m_WfmHeader.Offset) ;

                m_FileReader.BaseStream.Seek(startByteIndex, System.IO.SeekOrigin.Begin);

                ChunkStartIndex = readStartIndex;
                // The end index is exclusive. With a 1000-sample buffer, start 0, readLength 1000
                // and RecordLength 5000, this branch gives 999, but the else branch below replaces
                // it with 1000, so ChunkLength is 1000.
                if (readLength >= dataChunk.Length)
                {
                    ChunkEndIndex = ChunkStartIndex + dataChunk.Length - 1;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + readLength;
                }


                // Clamps to the record end. E.g. RecordLength 1500 and start 1000 give end 1500
                // and ChunkLength 500.
                if(RecordLength < ChunkEndIndex)
                {
                    ChunkEndIndex = RecordLength;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + Math.Min(readLength, (long)dataChunk.Length);
                }

                this.ChunkLength= ChunkEndIndex - ChunkStartIndex;

                long readDataLength = ChunkLength;
                bool bMinMaxLocalDefined = false;
                if (UpdateMinMax == true || UpdateHighLow == true)
                {
                    bMinMaxLocalDefined = true;
                }
                // The first sample is always read and seeds min and max, even when ChunkLength is
                // 0.
                double localMinValue = (double)m_FileReader.ReadDouble();
                double localMaxValue = localMinValue;

                dataChunk[0] = localMinValue;

                for (int i = 1; i < readDataLength; i++)
                {
                    // Each sample is read as an 8-byte double, whatever BytesPerPoint the header
                    // gives.
                    dataChunk[i] = (double)m_FileReader.ReadDouble();
                    if (bMinMaxLocalDefined == true)
                    {
                        if (dataChunk[i] < localMinValue)
                        {
                            localMinValue = dataChunk[i];
                        }

                        if (dataChunk[i] > localMaxValue)
                        {
                            localMaxValue = dataChunk[i];
                        }
                    }
                }

                CloseFile();
                if (UpdateMinMax == true)
                {
                    // Double.Equals treats NaN as equal to NaN, so a NaN MinValue or MaxValue
                    // counts as unset and takes this chunk's value; otherwise the range only
                    // widens.
                    if (MinValue.Equals(double.NaN))
                        MinValue = localMinValue;
                    if (MaxValue.Equals(double.NaN))
                        MaxValue = localMaxValue;
                    if (MinValue > localMinValue)
                    {
                        MinValue = localMinValue;
                    }

                    if (MaxValue < localMaxValue)
                    {

                        MaxValue = localMaxValue;
                    }

                }

                if (UpdateHighLow == true)
                {
                    CalculateVHighVLow();

                }

                if (CreateDisplayBuffer == true)
                {
                    // Decimation happens only when the record cannot fit in one chunk.
                    if (RecordLength > DataChunkBuffer.Length)
                    {
                        // Two slots per bucket (max, min). E.g. RecordLength 1000000 with a
                        // 2000-slot DisplayBuffer gives 1000 samples per bucket and 1000 pairs.
                        this.m_PlotChunkLength = (long)( 2 * RecordLength / (double)(DisplayBuffer.Length));

                        double plotChunkLength = 0;
                        long plotChunkStart = 0;


                        // If this chunk overlaps the range already folded in, skip the overlap.
                        // E.g. previous end 1000, start 900, 1000 samples read: skip 100 and fold
                        // 900.
                        if (ChunkStartIndex < m_PlotPrevEnd)
                        {
                            plotChunkLength = readDataLength - (m_PlotPrevEnd - ChunkStartIndex);
                            plotChunkStart = m_PlotPrevEnd - ChunkStartIndex;
                            if (plotChunkLength < 0)
                                plotChunkLength = 0;
                        }
                        else
                        {
                            plotChunkLength = readDataLength;
                        }
                        if (plotChunkLength > 0)
                        {

                            long readChunkLength = 0;
                            if (m_PlotChunkOffset != 0)
                            {
                                // Takes away the samples used to finish the bucket left partial by
                                // the previous chunk.
                                readChunkLength = (long)plotChunkLength - ((long)this.m_PlotChunkLength - this.m_PlotChunkOffset);
                            }
                            else
                            {
                                readChunkLength = (long)plotChunkLength;
                            }

                            long startChunkOffset = (long)(this.m_PlotChunkLength - m_PlotChunkOffset);

                            // E.g. 2500 samples with 1000 per bucket give 2 full pairs and a
                            // remainder of 500. The next chunk then spends 1000-500 = 500 samples
                            // on the first bucket.
                            long quotient = (long)(readChunkLength / this.m_PlotChunkLength);
                            long remainder = (long)(readChunkLength % this.m_PlotChunkLength);

                            double chunkMax = DataChunkBuffer[0];
                            double chunkMin = DataChunkBuffer[0];
                            long chunkStructureStart = plotChunkStart;
                            // Finishes the partial bucket with the first startChunkOffset samples
                            // of this chunk and emits its pair. Min and max are seeded from
                            // DataChunkBuffer[0], not from the earlier samples.
                            if (m_PlotChunkOffset != 0) // Combine the previous remaining
                            {
                                for (int i = 0; i < startChunkOffset; i++)
                                {
                                    if (DataChunkBuffer[chunkStructureStart] > chunkMax)
                                    {
                                        chunkMax = DataChunkBuffer[chunkStructureStart];
                                    }
                                    if (DataChunkBuffer[chunkStructureStart] < chunkMin)
                                    {
                                        chunkMin = DataChunkBuffer[chunkStructureStart];
                                    }

                                    chunkStructureStart++;
                                }

                                if (m_PlotChunkIndex < DisplayBuffer.Length)
                                {
                                    DisplayBuffer[m_PlotChunkIndex++] = chunkMax;
                                    DisplayBuffer[m_PlotChunkIndex++] = chunkMin;
                                }
                            }


                            // Each full bucket restarts min and max at its first sample, so the
                            // else-if cannot miss a sample below the minimum. It stops early at
                            // the end of the chunk buffer or when DisplayBuffer is full.
                            for (int q = 0; q < quotient; q++)
                            {
                                if (chunkStructureStart < DataChunkBuffer.Length)
                                {
                                    chunkMax = DataChunkBuffer[chunkStructureStart];
                                    chunkMin = DataChunkBuffer[chunkStructureStart];
                                }
                                for (int index = 0; index < this.m_PlotChunkLength; index++)
                                {
                                    if (chunkStructureStart >= DataChunkBuffer.Length)
                                    {
                                        break;
                                    }
                                    if (DataChunkBuffer[chunkStructureStart] > chunkMax)
                                    {
                                        chunkMax = DataChunkBuffer[chunkStructureStart];
                                    }
                                    else if (DataChunkBuffer[chunkStructureStart] < chunkMin)
                                    {
                                        chunkMin = DataChunkBuffer[chunkStructureStart];
                                    }

                                    chunkStructureStart++;
                                }
                                if (m_PlotChunkIndex >= DisplayBuffer.Length)
                                {
                                    break;
                                }

                                this.DisplayBuffer[m_PlotChunkIndex++] = chunkMax;
                                this.DisplayBuffer[m_PlotChunkIndex++] = chunkMin;

                            }
                           
                            // Saved so the next chunk can finish this bucket and skip any overlap.
                            m_PlotChunkOffset = remainder;
                            m_PlotPrevStart = ChunkStartIndex;
                            m_PlotPrevEnd = ChunkEndIndex;
                        }
                    }
                }

            }


            catch (System.Exception e)
            {
                // Closes the file so the handle is released, then rethrows to the caller.
                this.CloseFile();
                throw e;

            }
            return true;
        }
        public override bool ReadWaveform(long signalIndex)
        {
            // Reads a full buffer's worth of samples starting at signalIndex.
            return ReadWaveform(signalIndex, this.DataChunkBuffer.Length);

        }
        public override bool ReadNextChunk()
        {
            // ChunkEndIndex is exclusive, so the next chunk starts at the first sample not yet
            // read.
            return ReadWaveform(ChunkEndIndex, this.DataChunkBuffer.Length);
        }
        #endregion //BRIVATRASignalMethods


        #region BRIVATRAWfmFileOperations
        /// <summary>
        /// Creates the stream and the reader only when they are missing, so repeated calls reuse an
        /// open file. It either returns true or throws.
        /// </summary>
        private bool OpenFileForReading()
        {

            try
            {
                if(m_RawFileStream==null)
                m_RawFileStream = new System.IO.FileStream(m_FileName,System.IO.FileMode.Open, System.IO.FileAccess.Read);
                if (m_FileReader == null)
                {
                    m_FileReader = new System.IO.BinaryReader(m_RawFileStream);
                }
            }
            catch (System.Exception e)
            {

                throw e;
            }

            return true;

        }

        public bool OpenFileForWriting()
        {
            try
            {
                // With no access argument, FileStream opens read-write, which lets WriteData read
                // the existing header through the same stream.
                if (m_RawFileStream == null)
                m_RawFileStream = new System.IO.FileStream(m_FileName, System.IO.FileMode.OpenOrCreate);
                if (m_FileWriter == null)
                {
                    m_FileWriter = new System.IO.BinaryWriter(m_RawFileStream);
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }

            return true;
        }
        /// <summary>
        /// Only acts when a reader exists. It closes the reader and the shared stream and nulls
        /// both, so the next open builds new ones.
        /// </summary>
        public bool CloseFile()
        {
            if (m_FileReader != null)
            {
                m_FileReader.Close();
                m_RawFileStream.Close();
                m_FileReader = null;
                m_RawFileStream = null;
            }
            return true;
        }

        /// <summary>
        /// The writer's counterpart of CloseFile, also closing and clearing the shared stream.
        /// </summary>
        public bool CloseWriteFile()
        {
            if (m_FileWriter != null)
            {
                m_FileWriter.Close();
                m_RawFileStream.Close();
                m_FileWriter = null;
                m_RawFileStream = null;
            }
            return true;
        }

        /// <summary>
        ///  Write data in a file, dataStartIndex is the start of the data in the file
        /// </summary>
        /// <param name="data">Data aray from which the data is to be read</param>
        /// <param name="arrayStartIndex">startIndex starting point from which the data is to be written</param>
        /// <param name="arrayEndIndex">end index in the array up to which data is to be read</param>
        /// <param name="sampleIntervel">Sampel interval of the wavefor in the array for writing in the file</param>
        /// <param name="triggerPosition">Trigger index inside the data array </param>
        /// <param name="dataStartIndex">sampel point number in the file from where to write the data</param>
        public bool WriteData(ref double[] data, long arrayStartIndex, long arrayEndIndex, double sampleIntervel, double triggerPosition, long dataStartIndex = -1)
        {
            // Reuses the stream left open by the writing constructor, if there is one.
            if (this.OpenFileForWriting() == false)
            {

            }

            m_RawFileStream.Seek(0,System.IO.SeekOrigin.Begin);
            // Loads the existing header. On an empty file this reads 0 bytes and the buffer keeps
            // whatever it held, such as the one prepared by the writing constructor.
            m_RawFileStream.Read(m_WfmHeader.m_HeaderBuffer, 0, 50);
            m_WfmHeader.ParseHeader(m_WfmHeader.m_HeaderBuffer);

            m_WfmHeader.SampleIntervel = sampleIntervel;
            m_WfmHeader.TriggerPosition = triggerPosition;

            // Positions here assume a 50-byte header and 8 bytes per sample, not the header's
            // Offset. The default writes from sample 0, and dataStartIndex 100 gives byte 100*8+50
            // = 850.
            long startByteIndex = (long)(50);

            if (dataStartIndex != -1)
            {
                startByteIndex = (dataStartIndex*8 + startByteIndex);
            }
            m_FileWriter.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
            // Writes the header bytes before the data so the first 50 bytes of a new file are
            // filled. The final header values are written by UpdateAndWriteFileHeader.
            m_FileWriter.Write(m_WfmHeader.m_HeaderBuffer);

            m_FileWriter.BaseStream.Seek(startByteIndex, System.IO.SeekOrigin.Begin);

            // The end index is inclusive, so 0..99 writes 100 samples.
            for(int i=0;i<=(arrayEndIndex-arrayStartIndex);i++)
            {

                m_FileWriter.Write(data[arrayStartIndex + i]);

            }

            // Must run before CloseWriteFile because it writes through the open writer.
            this.UpdateAndWriteFileHeader();
            CloseWriteFile();
            return true;

        }
        private bool UpdateAndWriteFileHeader()
        {

            // A file without the marker gets a default version string and a 50-byte data offset.
            if (!m_WfmHeader.FmtVersion.Contains("##BRIVATRA"))
            {
                m_WfmHeader.FmtVersion = "##BRIVATRA:001##";
                m_WfmHeader.Offset = 50;
            }


            // Counts the whole samples after the header. E.g. a length of 8050 with offset 50
            // gives 1000.
            long dataPointsInFile = (m_RawFileStream.Length - m_WfmHeader.Offset) / 8;

            // RecordLength only grows: it becomes the largest of the stored value, this signal's
            // RecordLength and the samples actually in the file.
            if (m_WfmHeader.RecordLength < this.RecordLength)
            {
                m_WfmHeader.RecordLength = this.RecordLength;
            }
            if (m_WfmHeader.RecordLength < dataPointsInFile)
            {
                m_WfmHeader.RecordLength = dataPointsInFile;
            }

            m_WfmHeader.WriteHeaderInBuffer();

            // Reopens the writer if needed, so the header can also be written when no write is in
            // progress.
            if(this.m_FileWriter==null)
                this.OpenFileForWriting();
            m_FileWriter.Seek(0, System.IO.SeekOrigin.Begin);
            m_FileWriter.Write(m_WfmHeader.m_HeaderBuffer);

            return true;

        }

        #endregion  //BRIVATRAWfmFileOperations
    }

}
