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
            ChunkStartIndex = 0;
            ChunkEndIndex = count;
            ChunkLength = count;
            RecordLength = ChunkLength;
            TriggerPosition = 0;
            Unit_AxisX = Units.LOC_UNITS_TIME;
            Unit_AxisY = Units.LOC_UNITS_VOLTAGE;
            // Extreme starting values let the first copied point replace both. If no points are
            // copied, they stay as they are and High/Low are left unchanged.
            MinValue = 9e36;
            MaxValue = -9e36;
            // Copies at most the buffer length, while RecordLength keeps the full file count. For
            // example, 10000 file points into a 4096 buffer copy 4096 but report 10000.
            for (int i = 0;i< System.Math.Min(allDataPoints.Length,DataChunkBuffer.Length); i++)
            {
                DataChunkBuffer[i] = allDataPoints[i];
                if (allDataPoints[i] < MinValue)
                {
                    MinValue = allDataPoints[i];
                }
                if(allDataPoints[i] > MaxValue)
                {
                    MaxValue = allDataPoints[i];
                }
                HighValue = MaxValue;
                LowValue = MinValue;
            }
            return true;
        }
    }
}
