/*
 * Contract for a sampled signal that is read whole, by range or chunk by chunk, and searched for
 * edge crossings against a reference set through SetEdgeReference. Most searches report success as
 * a bool and hand back positions and edge types through ref parameters.
 */
using System.Collections.Generic;

namespace AppFrameWork
{
    public interface ISignal
    {
        bool CalculateVHighVLow();
        /// <summary>
        /// Here the list is passed by ref, so the method may replace it as well as fill it; the
        /// overload below takes it by value and can only change its contents.
        /// </summary>
        bool FindEdgeCrossings(int reqNumberOfEdges, Edge edgeRef, ref List<EdgeData> edgeCrossing, ref int numberOfEdgesFound);
        bool FindEdgeCrossings(int reqNumberOfEdges, long startIndex, EdgeType prevEdge, Edge edgeRef, ref EdgeType firstEdge, List<EdgeData> edgeCrossing, ref int edgeLength);
        bool FindEdgeCrossings(long lStIndex, long lSpIndex, Edge edgeRef, ref List<EdgeData> edgeCrossing);
        bool FindEdgeCrossings(long lStIndex, Edge edgeRef, ref List<EdgeData> edgeCrossing, long dMaxIdleTime);
        bool FindNextEdge(long startIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType);
        bool FindPreviousEdge(long startIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType);
        bool FindNextEdge(long startIndex, long endIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType);
        bool FindPreviousEdge(long startIndex, long endIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType);
        /// <summary>
        /// Unlike the other searches, this one returns the edge type and gives the crossing through
        /// nextEdge, starting from a double signal index.
        /// </summary>
        EdgeType FindNextEdge(double signalIndex, EdgeType presentEdgeType, ref double nextEdge);
        bool SetEdgeReference(Edge objEdge);
        bool Initialize();
        bool Initialize(bool displayBufferReq, bool calculateStatistics);

        // Read Related Functions
        bool ReadWaveform();
        double GetSafeData(long index);
        double GetUnsafeData(long index);
        bool ReadNextChunk();
        bool ReadWaveform(long readStartIndex, long readLength);
        bool ReadWaveform(long signalIndex);

        // Read Related Property
        bool CreateDisplayBuffer { get; set; }
        double[] DataChunkBuffer { get; set; }
        double[] DisplayBuffer { get; set; }

        // Property Related
        string Name { get; set; }
        List<Legends> LegendList { get; set; }
        double TriggerPosition { get; set; }
        long RecordLength { get; set; }
        Units Unit_AxisY { get; set; }
        Units Unit_AxisX { get; set; }
        double SampleRate { get; set; }
        long ChunkLength { get; set; }
        /// <summary>
        /// ChunkStartIndex and ChunkEndIndex are longs like RecordLength, so positions can go
        /// beyond int range.
        /// </summary>
        long ChunkStartIndex { get; set; }
        long ChunkEndIndex { get; set; }
        long SignalIndex { get; set; }
        double MinValue { get; set; }
        double MaxValue { get; set; }
        double HighValue { get; set; }
        double LowValue { get; set; }
    }
}
