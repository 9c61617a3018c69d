/*
 * Loads a waveform file through OfflineCapture and serves it to BaseSignal callers in chunks no
 * longer than DataChunkBuffer. Every read, including each ReadNextChunk, builds a new
 * OfflineCapture, reads the whole header and data again, then copies one slice into the buffer.
 * Chunks are walked in order: ReadWaveform() starts at zero and ReadNextChunk continues from
 * ChunkEndIndex, while MinValue and MaxValue accumulate over the chunks read since the start.
 */
using System;
using System.IO;
using AppFrameWork;

namespace FenvoDex
{
    public class KSDPWaveformFormat : BaseSignal
    {
        private string m_FileName = "";
        /// <summary>
        /// Custom waveform format 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="isCalledFromBRIVATRAFmt"></param>
        public KSDPWaveformFormat(string fileName, bool isCalledFromBRIVATRAFmt = false)
        {
            // The name is stored only for an existing file; otherwise it keeps its initial value,
            // which later reads still pass to OfflineCapture.
            if (System.IO.File.Exists(fileName))
            {
                m_FileName = fileName;
            }
        }
        private bool ReadFileHeader()
        {
            return true;
        }

        public override bool ReadWaveform(long signalIndex)
        {

            return ReadWaveform(signalIndex, (long)DataChunkBuffer.Length);
        }
        public override bool ReadWaveform()
        {
            // Setting the start to zero also makes the read below reset the extremes before
            // filling the first chunk.
            ChunkStartIndex = 0;
            return ReadWaveform(ChunkStartIndex, (long)DataChunkBuffer.Length);
        }
        public override bool ReadNextChunk()
        {
            return ReadWaveform(ChunkEndIndex, (long)DataChunkBuffer.Length);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="chunkIndex"></param>
        /// <param name="chunkLength"></param>
        /// <returns></returns>
        public override bool ReadWaveform(long chunkIndex, long chunkLength)
        {
            OfflineCapture ofl = new OfflineCapture();
            double yScale = 0, yOffset = 0, xIncr = 0, xZero = 0;
            ofl.ReadWaveformHeader(m_FileName, ref yScale, ref yOffset, ref xIncr, ref xZero);
            double[] allDataPoints = null;
            var count = ofl.ReadWaveformData(m_FileName, ref allDataPoints, ref yScale, ref yOffset, ref xIncr, ref xZero);
            SampleRate = yScale;
            // Reading at or past the end returns false, so ReadNextChunk callers stop there. A
            // file that gives no points leaves allDataPoints null, and the read throws here.
            if (chunkIndex >= System.Math.Min(count, allDataPoints.Length))
            {
                return false;
            }
            ChunkStartIndex = chunkIndex;
            // The end is capped by the requested length, the buffer size and the points left; for
            // example, count 2500, a buffer of 1000 and chunkIndex 2000 give an end of 2500 and a
            // length of 500.
            ChunkEndIndex = chunkIndex + System.Math.Min(System.Math.Min(chunkLength, (long)DataChunkBuffer.Length), count - chunkIndex);
            ChunkLength = ChunkEndIndex - ChunkStartIndex;
            RecordLength = count;
            TriggerPosition = 0;
            Unit_AxisX = Units.LOC_UNITS_TIME;
            Unit_AxisY = Units.LOC_UNITS_VOLTAGE;
            // The first chunk starts the extremes afresh; later chunks widen them.
            if (ChunkStartIndex == 0)
            {
                MinValue = 9e36;
                MaxValue = -9e36;
            }
            // Only the first ChunkLength buffer slots are written, so any slots beyond them keep
            // values from an earlier chunk.
            for (int i = 0;i< ChunkLength; i++)
            {
                DataChunkBuffer[i] = allDataPoints[ChunkStartIndex + i];
                if (DataChunkBuffer[i] < MinValue)
                {
                    MinValue = DataChunkBuffer[i];
                }
                if(DataChunkBuffer[i] > MaxValue)
                {
                    MaxValue = DataChunkBuffer[i];
                }
                HighValue = MaxValue;
                LowValue = MinValue;
            }
            return true;
        }
    }
}
