namespace AppFrameWork
{
    /// <summary>
    /// Read side of BaseSignal. The format readers (AgilentBINFormat, BeltaraWfmFormat, CsvWfmFormat
    /// ...) override these to fill DataChunkBuffer from their files; a plain BaseSignal has no file
    /// behind it, so a read brings in nothing.
    /// </summary>
    public partial class BaseSignal
    {
        /// <summary>
        /// Reads the first chunk of the record.
        /// </summary>
        public virtual bool ReadWaveform()
        {
            return false;
        }

        /// <summary>
        /// Reads the chunk that holds signalIndex.
        /// </summary>
        public virtual bool ReadWaveform(long signalIndex)
        {
            return false;
        }

        /// <summary>
        /// Reads readLength samples from readStartIndex.
        /// </summary>
        public virtual bool ReadWaveform(long readStartIndex, long readLength)
        {
            return false;
        }

        /// <summary>
        /// Moves the chunk window to the samples after ChunkEndIndex.
        /// </summary>
        public virtual bool ReadNextChunk()
        {
            return false;
        }

        /// <summary>
        /// The sample at an absolute record index inside the loaded chunk; no bounds handling.
        /// </summary>
        public virtual double GetUnsafeData(long index)
        {
            return m_DataChunkBuffer[index - m_ChunkStartIndex];
        }

        /// <summary>
        /// The crossing before startIndex, searched back to the start of the record.
        /// </summary>
        public virtual bool FindPreviousEdge(long startIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType)
        {
            return FindPreviousEdge(startIndex, 0, edgeRef, ref edgeCrossing, ref edgeType);
        }
    }
}
