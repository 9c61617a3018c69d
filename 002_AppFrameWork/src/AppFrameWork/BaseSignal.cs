/*
 * Holds one sampled waveform as a window onto a longer record and analyses it. Samples live in one
 * buffer that covers record positions from ChunkStartIndex up to ChunkEndIndex; GetSafeData and
 * the edge searches call ReadWaveform or ReadNextChunk when a position lies outside that window,
 * then read the buffer again. CalculateVHighVLow derives low and high levels from a histogram of
 * the buffer, given MinValue and MaxValue set beforehand. The FindEdgeCrossings overloads and
 * FindNextEdge locate threshold crossings with hysteresis around an Edge reference and report them
 * as fractional positions found by linear interpolation. The constructor runs Initialize, which
 * allocates the buffers and sets every level to NaN.
 */
using System;
using System.Collections.Generic;


namespace AppFrameWork
{
    public partial class BaseSignal : ISignal
    {
        #region Property Definitions

        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Total number of samples in the record. FindNextEdge clamps its end to it, the idle-time
        /// search stops at it, and GetSafeData puts it in its error message. Initialize sets it to
        /// 0.
        /// </summary>
        private long m_RecordLength;
        public long RecordLength
        {
            get { return m_RecordLength; }
            set { m_RecordLength = value; }
        }

        private double m_SampleRate;
        public double SampleRate
        {
            get { return m_SampleRate; }
            set { m_SampleRate = value; }
        }

        private double m_TriggerPosition;
        public double TriggerPosition
        {
            get { return m_TriggerPosition; }
            set { m_TriggerPosition = value; }
        }


        /// <summary>
        /// Number of buffer positions the scans treat as valid; Initialize sets it to the full
        /// buffer size. The edge searches refuse a value of 1 or less, because each step compares
        /// two samples.
        /// </summary>
        private long m_ChunkLength;
        public long ChunkLength
        {
            get { return m_ChunkLength; }
            set { m_ChunkLength = value; }
        }

        private long m_SignalIndex;
        public long SignalIndex
        {
            get { return m_SignalIndex; }
            set { m_SignalIndex = value; }
        }

        /// <summary>
        /// Record position of buffer element 0. GetSafeData maps a record index to buffer offset
        /// index - ChunkStartIndex, so index 1,000,250 with a start of 1,000,000 reads element 250.
        /// </summary>
        private long m_ChunkStartIndex;
        public long ChunkStartIndex
        {
            get { return m_ChunkStartIndex; }
            set { m_ChunkStartIndex = value; }
        }

        /// <summary>
        /// Exclusive end of the loaded window: GetSafeData reads the buffer directly only when
        /// ChunkStartIndex &lt;= index &lt; ChunkEndIndex.
        /// </summary>
        private long m_ChunkEndIndex;
        public long ChunkEndIndex
        {
            get { return m_ChunkEndIndex; }
            set { m_ChunkEndIndex = value; }
        }

        /// <summary>
        /// Sample buffer read by every analysis method. The edge scans keep the array reference
        /// they take at entry, so a scan does not see an array swapped in through this setter while
        /// it is running.
        /// </summary>
        private double[] m_DataChunkBuffer;
        public double[] DataChunkBuffer
        {
            set { m_DataChunkBuffer = value; }
            get { return m_DataChunkBuffer; }
        }

        /// <summary>
        /// Initialize allocates this buffer with 200,000 elements on each call.
        /// </summary>
        private double[] m_DisplayBuffer;
        public double[] DisplayBuffer
        {
            set { m_DisplayBuffer = value; }
            get { return m_DisplayBuffer; }
        }

        //if FALSE, then there is no need to create display buffer & calculate other statistics.
        private bool m_CreateDisplayBuffer;
        public bool CreateDisplayBuffer
        {
            get { return m_CreateDisplayBuffer; }
            set { m_CreateDisplayBuffer = value; }
        }

        //if False, then there is no need to calculate other statistics.
        private bool m_UpdateMinMax;
        public bool UpdateMinMax
        {
            get { return m_UpdateMinMax; }
            set { m_UpdateMinMax = value; }
        }

        private bool m_UpdateHighLow;
        public bool UpdateHighLow
        {
            get { return m_UpdateHighLow; }
            set { m_UpdateHighLow = value; }
        }

        /// <summary>
        /// NaN after Initialize. CalculateVHighVLow takes MinValue as the bottom of bin 0 and
        /// MaxValue as the top of bin 255, so both must hold real numbers before it runs.
        /// </summary>
        private double m_MinValue;
        // for getting or putting data of MinValue
        public double MinValue
        {
            get
            {
                return m_MinValue;
            }
            set
            {
                m_MinValue = value;
            }
        }


        //for getting or putting data of MaxValue
        private double m_MaxValue;
        public double MaxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
            }
        }


        /// <summary>
        /// Written by CalculateVHighVLow as the lower edge of the bin chosen as the high level; NaN
        /// until then.
        /// </summary>
        private double m_HighValue;
        //for getting or putting data of HighLevel
        public double HighValue
        {
            get
            {
                return m_HighValue;
            }
            set
            {
                m_HighValue = value;
            }
        }


        /// <summary>
        /// Written by CalculateVHighVLow as the lower edge of the bin chosen as the low level; NaN
        /// until then.
        /// </summary>
        private double m_LowValue;
        //for getting or putting data of LowLevel
        public double LowValue
        {
            get
            {
                return m_LowValue;
            }
            set
            {
                m_LowValue = value;
            }
        }
        #endregion


        // end of public properties


        private long[] m_HistogramData;
        /// <summary>
        /// The smoothed copy of the raw counts above, rebuilt bin by bin in CalculateVHighVLow.
        /// Every peak search there reads only this array.
        /// </summary>
        private long[] m_AvgHistogramData;

        /// <summary>
        /// Histogram resolution. Bin width is (MaxValue - MinValue) / 256, so every level
        /// CalculateVHighVLow finds is rounded down to a multiple of that width above MinValue.
        /// </summary>
        private const int NUMBER_OF_HISTOGRAM_BINS = 256;

        /// <summary>
        /// Buffer sizes in samples: 10,000,000 for the data chunk (about 80 MB of doubles) and
        /// 200,000 for the display buffer. They take effect only when Initialize allocates.
        /// </summary>
        private int CHUNK_LENGTH = 10 * 1000000;
        private int DISPLAY_BUFFER_LENGTH = 0 + 1000000/5;
        #region Constructors..
        /// <summary>
        /// Allocates through Initialize(true, true) without setting Name, so Name stays null. The
        /// parameterless Initialize also sets the name.
        /// </summary>
        public BaseSignal()
        {

            Initialize(true, true);

        }
        #endregion
        #region GetData
        /// <summary>
        /// Returns the sample at an absolute record index. Inside the loaded window it reads the
        /// buffer. Otherwise it passes the index to ReadWaveform and, on success, calls itself
        /// again so that the window check repeats. When ReadWaveform reports failure, it throws an
        /// IndexOutOfRangeException that carries the record length and the index.
        /// </summary>
        public double GetSafeData(long index)
        {
            if (index >= m_ChunkStartIndex && index < m_ChunkEndIndex)
            {
                return m_DataChunkBuffer[index - m_ChunkStartIndex];

            }

            else
            {
                if (ReadWaveform(index))
                {
                    return GetSafeData(index);
                }

                else
                {
                    throw new IndexOutOfRangeException("Record Length = " + m_RecordLength.ToString() +
                        " , index =" + index.ToString());
                }

            }
        }
        #endregion

        /// <summary>
        /// Sets the name to "No Name" and re-runs the full setup. That drops the loaded chunk and
        /// resets RecordLength to 0. Always returns true.
        /// </summary>
        public bool Initialize()
        {
            m_Name = "No Name";
            Initialize(true, true);
            return true;
        }


        /// <summary>
        /// Replaced with a new empty list by every Initialize call.
        /// </summary>
        private List<Legends> m_Legents;
        public List<Legends> LegendList
        {
            set { m_Legents = value; }
            get { return m_Legents; }
        }


        /// <summary>
        /// Initialize resets the Y axis to VOLTS and the X axis to SECONDS.
        /// </summary>
        private Units m_UnitAxisY;
        public Units Unit_AxisY
        {
            set { m_UnitAxisY = value; }
            get { return m_UnitAxisY; }
        }

        private Units m_UnitAxisX;
        public Units Unit_AxisX
        {
            set { m_UnitAxisX = value; }
            get { return m_UnitAxisX; }
        }

        /// <summary>
        /// Allocates fresh buffers on every call, so data loaded earlier is dropped and a reference
        /// taken earlier from DataChunkBuffer still points at the old array. calculateStatistics
        /// sets both UpdateHighLow and UpdateMinMax. ChunkLength starts at the full buffer size.
        /// </summary>
        public bool Initialize(bool displayBufferReq, bool calculateStatistics)
        {

            LegendList = new List<Legends>();
            m_UnitAxisX = Units.SECONDS;
            m_UnitAxisY = Units.VOLTS;

            m_DataChunkBuffer = new double[CHUNK_LENGTH];
            m_DisplayBuffer = new double[DISPLAY_BUFFER_LENGTH];
            m_HistogramData = new Int64[NUMBER_OF_HISTOGRAM_BINS];
            m_AvgHistogramData = new Int64[NUMBER_OF_HISTOGRAM_BINS];


            for (int i = 0; i < NUMBER_OF_HISTOGRAM_BINS; ++i)
            {
                m_HistogramData[i] = 0;
            }
            m_RecordLength = 0;

            m_CreateDisplayBuffer = displayBufferReq;
            m_UpdateHighLow = calculateStatistics; m_UpdateMinMax = calculateStatistics;
            m_SignalIndex = 0;

            m_ChunkLength = CHUNK_LENGTH;




            // All four levels start as NaN, so any arithmetic with them gives NaN until they are
            // set.
            m_MinValue = double.NaN;

            m_MaxValue = double.NaN;

            m_HighValue = double.NaN;

            m_LowValue = double.NaN;

            // The default Edge is built with EdgeType.NO_EDGE; SetEdgeReference replaces it.
            m_Edge = new Edge(2.0, 1, EdgeType.NO_EDGE);


            return true;
        }




        /// <summary>
        /// assume Min & Max are valid values 
        /// </summary>
        /// <returns></returns>
        public bool CalculateVHighVLow()
        {

            try
            {

                // Bin width. Example: MinValue 0 and MaxValue 2.56 give 0.01 per bin, so a sample
                // of 1.234 falls in bin 123.
                double range = (m_MaxValue - m_MinValue) / NUMBER_OF_HISTOGRAM_BINS; // in Volts

                double[] memSignals = m_DataChunkBuffer;

                // Only the first ChunkLength buffer elements are binned. Counts add to whatever
                // the bins already hold, and only Initialize clears them.
                for (long i = 0; i < m_ChunkLength; i++)
                {
                    // A sample exactly at MaxValue gives index 256 and is not counted. A sample
                    // less than one bin below MinValue truncates toward zero into bin 0, and
                    // samples further below give negative indexes and are dropped.
                    int histoIndex = (int)((memSignals[i] - m_MinValue) / range);

                    if (histoIndex >= 0 && histoIndex < NUMBER_OF_HISTOGRAM_BINS)
                    {
                        m_HistogramData[histoIndex]++;
                        m_AvgHistogramData[histoIndex] = 0; // due to some strange wrong data we need to initialize to zero
                    }
                }

                // Each smoothed bin is its own count plus the next nine bins, weighted 0.5, 0.45,
                // down to 0.10 (weights summing to 2.7), all divided by 2.75. Example: ten bins of
                // 100 give (100 + 270) / 2.75 = 134 after truncation. From bin 246 upward fewer
                // neighbours exist, because steps is capped at 255 and the inner loop stops before
                // it, so bin 255 is never added as a neighbour.
                for (int iBin = 0; iBin < NUMBER_OF_HISTOGRAM_BINS; iBin++)
                {
                    int steps = iBin + 10;

                    if (steps >= NUMBER_OF_HISTOGRAM_BINS)
                        steps = NUMBER_OF_HISTOGRAM_BINS - 1;


                    double factor = 0.5;
                    double sumIndex = m_HistogramData[iBin];
                    for (int histIndex = iBin + 1; histIndex < steps; histIndex++)
                    {
                        sumIndex += m_HistogramData[histIndex] * factor;
                        factor = factor - 0.05;
                    }

                    m_AvgHistogramData[iBin] = (long)(sumIndex / 2.75);
                }




                // The main peak is the first bin that holds the largest smoothed value. If every
                // smoothed value is 0, iMaxIndex stays 0 and iMaxData stays 0.
                int iMaxData = 0;
                int iMaxIndex = 0;
                for (int iBin = 0; iBin < NUMBER_OF_HISTOGRAM_BINS; iBin++)
                {
                    if (m_AvgHistogramData[iBin] > iMaxData)
                    {
                        iMaxData = (int)m_AvgHistogramData[iBin];
                        iMaxIndex = iBin;
                    }
                }



                // Walks up from the main peak to the first bin below a tenth of its height
                // (integer division) to find where the main peak ends. If none is found, the index
                // stays 0 and the upper search below starts at bin 1.
                int iLowValueIndex = 0;
                int iStLowIndex = 0;
                for (int iBin = iMaxIndex; iBin < NUMBER_OF_HISTOGRAM_BINS; iBin++)
                {
                    if (m_AvgHistogramData[iBin] < (iMaxData / 10))
                    {
                        iLowValueIndex = iBin;
                        break;
                    }
                }

                double upperPeakHeight = 0;
                int upperPeakIndex = 0;
                double lowerPeakHeight = 0;
                int lowerPeakIndex = 0;
                // The secondary peak must be taller than 10 % of the main peak. If none qualifies,
                // upperPeakIndex stays 0, which the fallback branch below treats as "not
                // found".
                upperPeakHeight = (iMaxData / 10);
                for (int iBin = iLowValueIndex + 1; iBin < NUMBER_OF_HISTOGRAM_BINS; iBin++)
                {
                    if (m_AvgHistogramData[iBin] > upperPeakHeight)
                    {
                        upperPeakHeight = m_AvgHistogramData[iBin];
                        upperPeakIndex = iBin;
                    }
                }


                // Mirror of the upward walk: finds where the main peak ends on its lower side,
                // giving 0 when no bin there drops below the threshold.
                iStLowIndex = 0;
                for (int iBin = iMaxIndex; iBin >= 0; iBin--)
                {
                    if (m_AvgHistogramData[iBin] < (iMaxData / 10))
                    {
                        iStLowIndex = iBin;
                        break;
                    }
                }



                // Takes the tallest bin at or below that point whose height exceeds the threshold.
                // A peak in bin 0 leaves lowerPeakIndex at 0, the same value as finding no peak.
                lowerPeakHeight = (iMaxData / 10);
                for (int iBin = iStLowIndex; iBin >= 0; iBin--)
                {
                    if (m_AvgHistogramData[iBin] > lowerPeakHeight)
                    {
                        lowerPeakHeight = m_AvgHistogramData[iBin];
                        lowerPeakIndex = iBin;
                    }
                }

                // if both high and low index are unidentified, search separately for the maximum of the left and right halves


                if (lowerPeakIndex == 0 && upperPeakIndex == 0)
                {
                    // Starting at int.MinValue means each half always yields an index, even when
                    // all its bins are 0: bin 0 for the left half and bin 128 for the right.
                    int leftMaxValue = int.MinValue;
                    int rightMaxValue = int.MinValue;
                    int leftMaxIndex = 0;
                    int rightMaxIndex = 0;

                    for (int i = 0; i < (NUMBER_OF_HISTOGRAM_BINS / 2); i++)
                    {
                        if (leftMaxValue < m_AvgHistogramData[i])
                        {
                            leftMaxValue = (int)m_AvgHistogramData[i];
                            leftMaxIndex = i;
                        }
                    }
                    for (int i = (NUMBER_OF_HISTOGRAM_BINS / 2); i < NUMBER_OF_HISTOGRAM_BINS; i++)
                    {
                        if (rightMaxValue < m_AvgHistogramData[i])
                        {
                            rightMaxValue = (int)m_AvgHistogramData[i];
                            rightMaxIndex = i;
                        }
                    }

                    // Bins convert back to levels at their lower edge. Bin 40 with width 0.01 and
                    // MinValue 0 gives 0.40.
                    m_LowValue = (leftMaxIndex * range) + m_MinValue;
                    m_HighValue = (rightMaxIndex * range) + m_MinValue;
                }
                else
                    if (iMaxIndex - lowerPeakIndex < upperPeakIndex - iMaxIndex)
                    {
                        // If the lower peak is nearer the main peak than the upper peak is, the
                        // main peak becomes the low level and the upper peak the high level.
                        // Otherwise the main peak is high and the lower peak low. Example: main at
                        // bin 40, no lower peak (0), upper at 200: 40 < 160, so low is 0.40 and
                        // high 2.00 with width 0.01. When only a lower peak exists, the negative
                        // upper distance sends the code to the second branch.
                        m_HighValue = (upperPeakIndex * range) + m_MinValue;
                        m_LowValue = (iMaxIndex * range) + m_MinValue;
                    }
                    else
                    {
                        m_HighValue = (iMaxIndex * range) + m_MinValue;
                        m_LowValue = (lowerPeakIndex * range) + m_MinValue;
                    }
            }
            catch (Exception e)
            {
                // An exception is only written through FWAppObj.WriteErrorMessage, and the method
                // still returns true. The result therefore does not tell callers whether the
                // levels were updated.
                FWAppObj.WriteErrorMessage(e.ToString());
            }

            return true;
        }

        /// <summary>
        /// m_NextEdgeType holds the direction that FindNextEdge(long, long, ...) is armed for, and
        /// keeps its last value after that call returns.
        /// </summary>
        protected EdgeType m_NextEdgeType;
        protected long m_NextEdgeIndex;
        protected long m_PresentEdgeIndex;
        protected EdgeType m_PresentEdgeType;

        /// <summary>
        /// Threshold used by FindNextEdge(double, EdgeType, ref double). SetEdgeReference sets it
        /// and Initialize replaces it.
        /// </summary>
        private Edge m_Edge;


        /// <summary>
        /// Scans the loaded buffer from its start, loading further chunks, until reqNumberOfEdges
        /// crossings have been appended to edgeCrossing or no chunk remains. Each step tests the
        /// current sample against Reference and the average of the current and previous samples
        /// against the hysteresis band. For a NO_EDGE reference it returns false at once and leaves
        /// firstEdge and edgeLength untouched. Otherwise the result is true only when at least one
        /// crossing was added.
        /// </summary>
        public bool FindEdgeCrossings(int reqNumberOfEdges, long startIndex, EdgeType prevEdge, Edge edgeRef, ref EdgeType firstEdge, List<EdgeData> edgeCrossing, ref int edgeLength)
        {
            bool IsEdgeFound = true;
            bool doEdgeFound = false;
            int iEdges = 0;

            if (edgeRef.Type == EdgeType.NO_EDGE)
            {
                return false;
            }

            // memSignals keeps the array reference taken here, so samples after ReadNextChunk are
            // read from this same array.
            double[] memSignals = DataChunkBuffer;
            try
            {

                // Each step reads two samples, so a buffer of one sample or fewer is refused with
                // InvalidDataException, which the catch below rethrows.
                if (ChunkLength <= 1)
                {
                    throw new System.IO.InvalidDataException();
                }
                // Band limits: outRange = Reference + Hysterisis and inRange = Reference -
                // Hysterisis. Example: Reference 1.5 and Hysterisis 0.2 give a band from 1.3 to
                // 1.7.
                double refLevel = edgeRef.Reference;
                double outRange = edgeRef.Reference + edgeRef.Hysterisis;
                double inRange = edgeRef.Reference - edgeRef.Hysterisis;

                // firstEdge reports the direction of the first confirmed transition whether or not
                // its type was requested, so a FALLING-only search can report RISING.
                firstEdge = EdgeType.NO_EDGE;

                // Arming state. RISING means the signal was last seen below the band and a rising
                // crossing is awaited. FALLING means the reverse. NO_EDGE means the signal has not
                // yet been seen outside the band.
                EdgeType prevEdgeType = EdgeType.NO_EDGE;

                double dInterpolationFactor = 0;
                double dInterpolatedIndex = 0;
                if (prevEdge == EdgeType.NO_EDGE)
                {

                }

                else
                {

                }


                // Scanning starts at 1 because each step reads sample i-1. At the last sample the
                // chunk-reload block at the end of the loop loads the next chunk, and the scan
                // goes on from its second sample.
                for (long i = 1; i < ChunkLength && reqNumberOfEdges > iEdges; i++)
                {

                    // sigStatus is the two-sample average. It decides arming and confirmation,
                    // while the crossing test itself uses the single current sample.
                    double sigStatus = (memSignals[i] + memSignals[i - 1]) / 2;

                    // Armed for rising and the sample has reached Reference. The crossing position
                    // is fixed at the first such sample and held until the average reaches
                    // outRange. A dip back below Reference that stays inside the band keeps that
                    // first position.
                    if (prevEdgeType == EdgeType.RISING && memSignals[i] >= refLevel)
                    {
                        if (doEdgeFound == false)
                        {
                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING)
                            {
                                // Linear interpolation between samples i-1 and i. Example:
                                // Reference 1.5, samples 1.0 and 2.0 at i = 101, ChunkStartIndex
                                // 0: factor 0.5, position 100.5.
                                dInterpolationFactor = ((refLevel - memSignals[i - 1]) / (memSignals[i] - memSignals[i - 1]));
                                dInterpolatedIndex = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }

                        // Confirmation. The crossing is added, and the state flips to await a
                        // falling crossing, only once the average clears outRange. With the
                        // example band, the average must reach 1.7.
                        if (sigStatus >= outRange)
                        {
                            prevEdgeType = EdgeType.FALLING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING) && doEdgeFound)
                            {

                                edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.RISING));
                                iEdges++;
                            }
                            doEdgeFound = false;
                            if (firstEdge == EdgeType.NO_EDGE)
                            {
                                firstEdge = EdgeType.RISING;
                            }
                        }


                    }

                    else if (prevEdgeType == EdgeType.FALLING && memSignals[i] <= refLevel)
                    {
                        // Mirror of the rising case: the held falling crossing is confirmed once
                        // the average drops to inRange or below.
                        if (doEdgeFound == false)
                        {
                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING)
                            {
                                dInterpolationFactor = ((refLevel - memSignals[i - 1]) / (memSignals[i] - memSignals[i - 1]));
                                dInterpolatedIndex = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }

                        if (sigStatus <= inRange)
                        {

                            prevEdgeType = EdgeType.RISING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING) && doEdgeFound)
                            {

                                edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.FALLING));
                                iEdges++;
                            }
                            doEdgeFound = false;
                            if (firstEdge == EdgeType.NO_EDGE)
                            {
                                firstEdge = EdgeType.FALLING;
                            }
                        }

                    }
                    else
                    {
                        // Neither armed crossing applies. An average outside the band re-arms the
                        // search and drops any held crossing; an average inside the band changes
                        // nothing.
                        if (sigStatus < inRange)
                        {
                            prevEdgeType = EdgeType.RISING;
                            doEdgeFound = false;
                        }
                        else
                            if (sigStatus > outRange)
                            {
                                prevEdgeType = EdgeType.FALLING;
                                doEdgeFound = false;
                            }
                            else
                            {

                            }

                    }

                    // At the last buffer position another chunk is requested, and the scan ends
                    // with what it has when none comes. The pair formed by one chunk's last sample
                    // and the next chunk's first sample is not compared.
                    if (i == ChunkLength - 1)
                    {
                        if (!ReadNextChunk()) { break; }
                        i = 0;
                    }
                }
            }

            catch (Exception e)
            {
                throw e;
            }
            // edgeLength counts only crossings added in this call, not entries already in the
            // list.
            edgeLength = iEdges;
            if (iEdges == 0)
            {
                IsEdgeFound = false;
            }

            return IsEdgeFound;
        }

        /// <summary>
        /// Continues a search recorded in edgeCrossing. With an empty list it starts at buffer
        /// position 1. Otherwise it resumes at the first sample at or after the last stored
        /// crossing, armed for that crossing's own type, so that crossing is met again and dropped
        /// rather than stored twice. Every test uses single samples, and the previous sample is
        /// carried across chunk reloads. numberOfEdgesFound receives the count added in this call.
        /// </summary>
        public bool FindEdgeCrossings(int reqNumberOfEdges, Edge edgeRef, ref List<EdgeData> edgeCrossing, ref int numberOfEdgesFound)
        {
            bool IsEdgeFound = true;
            bool doEdgeFound = false;
            int iEdges = 0;

            if (edgeRef.Type == EdgeType.NO_EDGE)
            {
                return false;
            }
            double[] memSignals = DataChunkBuffer;
            int k = 0;
            try
            {

                if (ChunkLength <= 1)
                {
                    throw new System.IO.InvalidDataException();
                }
                double refLevel = edgeRef.Reference;
                double outRange = edgeRef.Reference + edgeRef.Hysterisis;
                double inRange = edgeRef.Reference - edgeRef.Hysterisis;

                EdgeType prevEdgeType = EdgeType.NO_EDGE;
                double dInterpolationFactor = 0;
                double dInterpolatedIndex = 0;
                long iIndex = 0;
                bool doSkipPrevDup = true;
                if (edgeCrossing.Count == 0)
                {
                    iIndex = 1;
                }
                else
                {

                    // Math.Ceiling maps the stored fractional position to the first whole sample
                    // at or after it; for example, 1049.5 becomes 1050.
                    iIndex = (long)Math.Ceiling(edgeCrossing[edgeCrossing.Count - 1].EdgeValue);


                    prevEdgeType = edgeCrossing[edgeCrossing.Count - 1].Type;
                    // With doEdgeFound already true, the re-met crossing gets no new interpolated
                    // position; it only has to be confirmed to restore the arming state.
                    doEdgeFound = true;

                    // A last crossing at or before position 0 restarts the scan from position 1
                    // with no arming.
                    if (!(iIndex > 0))
                    {
                        iIndex = 1;
                        prevEdgeType = EdgeType.NO_EDGE;
                    }

                    else
                    {


                        // The resume position becomes a buffer offset. When it lies outside the
                        // loaded window, ReadWaveform is called for it and scanning starts at
                        // buffer position 0.
                        if (iIndex < m_ChunkStartIndex || iIndex >= m_ChunkEndIndex)
                        {
                            this.ReadWaveform(iIndex); iIndex = 0;
                        }
                        else
                        {
                            iIndex -= m_ChunkStartIndex;
                        }

                        if (iIndex < 0)
                            iIndex = 0;

                        // While doSkipPrevDup is false, the next confirmed crossing of a requested
                        // type is neither added nor counted. The flag then turns true, so later
                        // crossings are stored.
                        doSkipPrevDup = false;
                    }


                }

                // sigStatusPrev holds the sample before i for interpolation. It starts at the
                // first scanned sample itself.
                double sigStatusPrev = memSignals[iIndex];

                for (long i = iIndex; i < ChunkLength && reqNumberOfEdges > iEdges; i++)
                {

                    double sigStatus = memSignals[i];
                    // Same arming and confirmation as the first overload, but the confirmation
                    // thresholds are tested on the current sample alone.
                    if (prevEdgeType == EdgeType.RISING && memSignals[i] >= refLevel)
                    {
                        if (doEdgeFound == false)
                        {

                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING)
                            {
                                dInterpolationFactor = ((refLevel - sigStatusPrev) / (memSignals[i] - sigStatusPrev));
                                dInterpolatedIndex = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }

                        if (sigStatus >= outRange)
                        {
                            prevEdgeType = EdgeType.FALLING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING) && doEdgeFound)
                            {
                                if (doSkipPrevDup)
                                {
                                    edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.RISING));

                                    iEdges++;
                                }

                                doSkipPrevDup = true;

                            }


                            doEdgeFound = false;
                        }
                        // A sample at or below inRange while armed for rising drops the held
                        // crossing.
                        if (sigStatus <= inRange)
                        {

                            doEdgeFound = false;
                        }

                    }

                    else if (prevEdgeType == EdgeType.FALLING && memSignals[i] <= refLevel)
                    {
                        if (doEdgeFound == false)
                        {

                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING)
                            {
                                dInterpolationFactor = ((refLevel - sigStatusPrev) / (memSignals[i] - sigStatusPrev));
                                dInterpolatedIndex = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }
                        if (sigStatus <= inRange)
                        {
                            prevEdgeType = EdgeType.RISING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING) && doEdgeFound)
                            {
                                if (doSkipPrevDup)
                                {
                                    edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.FALLING));

                                    iEdges++;
                                }

                                doSkipPrevDup = true;
                            }


                            doEdgeFound = false;
                        }
                        if (sigStatus >= outRange)
                        {

                            doEdgeFound = false;
                        }
                    }
                    else
                    {
                        if (sigStatus < inRange)
                        {
                            prevEdgeType = EdgeType.RISING;
                            doEdgeFound = false;
                        }
                        else
                            if (sigStatus > outRange)
                            {
                                prevEdgeType = EdgeType.FALLING;
                                doEdgeFound = false;
                            }
                            else
                            {

                            }

                    }

                    sigStatusPrev = memSignals[i];
                    k++;
                    // On reload, i becomes -1 so the loop resumes at position 0, and sigStatusPrev
                    // still holds the previous chunk's last sample. A crossing between the two
                    // chunks therefore interpolates to ChunkStartIndex - 1 + factor, just before
                    // the new chunk.
                    if (i == ChunkLength - 1)
                    {
                        if (!ReadNextChunk()) { break; }
                        i = -1;
                    }
                }
            }

            catch (Exception e)
            {
                throw e;
            }
            numberOfEdgesFound = iEdges;
            if (iEdges == 0)
            {
                IsEdgeFound = false;
            }

            return IsEdgeFound;
        }

        /// <summary>
        /// Looks for crossings from record index lStIndex (inclusive) to lSpIndex (exclusive) and
        /// reads each sample through GetSafeData, which handles chunk loading; an index it cannot
        /// load raises IndexOutOfRangeException. Positions are i + factor - 1 with no chunk offset.
        /// The result says only whether any crossing was appended; no count is returned.
        /// </summary>
        public bool FindEdgeCrossings(long lStIndex, long lSpIndex, Edge edgeRef, ref List<EdgeData> edgeCrossing)
        {
            bool IsEdgeFound = true;
            bool doEdgeFound = false;
            int iEdges = 0;

            if (edgeRef.Type == EdgeType.NO_EDGE)
            {
                return false;
            }


            try
            {

                if (ChunkLength <= 1)
                {
                    throw new System.IO.InvalidDataException();
                }
                double refLevel = edgeRef.Reference;
                double outRange = edgeRef.Reference + edgeRef.Hysterisis;
                double inRange = edgeRef.Reference - edgeRef.Hysterisis;

                EdgeType prevEdgeType = EdgeType.NO_EDGE;
                double dInterpolationFactor = 0;
                double dInterpolatedIndex = 0;


                long lSpPoint = lSpIndex;
                long lStPoint = lStIndex;


                // sigStatus holds the sample before i and sigStatusPrev the sample at i. sigStatus
                // starts at the sample at lStIndex, and that read happens even when the range is
                // empty.
                double sigStatus = GetSafeData(lStPoint);
                double sigStatusPrev = 0;
                for (long i = lStPoint; i < lSpPoint; i++)
                {

                    sigStatusPrev = GetSafeData(i);
                    if (prevEdgeType == EdgeType.RISING && sigStatusPrev >= refLevel)
                    {
                        if (doEdgeFound == false)
                        {

                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING)
                            {
                                // Example: Reference 1.5, a sample of 1.2 at index 2000 and 1.8 at
                                // 2001 give factor 0.5 and position 2000.5.
                                dInterpolationFactor = ((refLevel - sigStatus) / (sigStatusPrev - sigStatus));
                                dInterpolatedIndex = i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }

                        if (sigStatusPrev >= outRange)
                        {
                            prevEdgeType = EdgeType.FALLING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING) && doEdgeFound)
                            {

                                edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.RISING));
                                iEdges++;
                            }
                            doEdgeFound = false;
                        }

                        if (sigStatusPrev <= inRange)
                        {

                            doEdgeFound = false;
                        }

                    }

                    else if (prevEdgeType == EdgeType.FALLING && sigStatusPrev <= refLevel)
                    {
                        if (doEdgeFound == false)
                        {

                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING)
                            {
                                dInterpolationFactor = ((refLevel - sigStatus) / (sigStatusPrev - sigStatus));
                                dInterpolatedIndex = i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }
                        if (sigStatusPrev <= inRange)
                        {
                            prevEdgeType = EdgeType.RISING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING) && doEdgeFound)
                            {

                                edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.FALLING));
                                iEdges++;

                            }


                            doEdgeFound = false;
                        }
                        if (sigStatusPrev >= outRange)
                        {

                            doEdgeFound = false;
                        }
                    }
                    else
                    {
                        if (sigStatusPrev < inRange)
                        {
                            prevEdgeType = EdgeType.RISING;
                            doEdgeFound = false;
                        }
                        else
                            if (sigStatusPrev > outRange)
                            {
                                prevEdgeType = EdgeType.FALLING;
                                doEdgeFound = false;
                            }
                            else
                            {

                            }

                    }
                    sigStatus = sigStatusPrev; // for Interpolation
                }
            }

            catch (Exception e)
            {
                throw e;
            }


            if (iEdges == 0)
            {
                IsEdgeFound = false;
            }

            return IsEdgeFound;
        }

        /// <summary>
        /// Scans from lStIndex toward RecordLength with the same single-sample logic as the range
        /// overload, but stops early once more than dMaxIdleTime samples pass without a new
        /// crossing. The idle count runs from lStIndex and restarts at the whole part of each
        /// appended crossing.
        /// </summary>
        public bool FindEdgeCrossings(long lStIndex, Edge edgeRef, ref List<EdgeData> edgeCrossing, long dMaxIdleTime)
        {
            bool IsEdgeFound = true;
            bool doEdgeFound = false;
            int iEdges = 0;

            if (edgeRef.Type == EdgeType.NO_EDGE)
            {
                return false;
            }


            try
            {

                if (ChunkLength <= 1)
                {
                    throw new System.IO.InvalidDataException();
                }
                double refLevel = edgeRef.Reference;
                double outRange = edgeRef.Reference + edgeRef.Hysterisis;
                double inRange = edgeRef.Reference - edgeRef.Hysterisis;

                EdgeType prevEdgeType = EdgeType.NO_EDGE;
                double dInterpolationFactor = 0;
                double dInterpolatedIndex = 0;
                long lastEdgeFound = lStIndex;
                long idleCounter = lastEdgeFound;
                long delTime = 0;
                double sigStatus = GetSafeData(lStIndex);
                double sigStatusPrev = 0;
                for (long i = lStIndex; i < m_RecordLength; i++)
                {

                    sigStatusPrev = GetSafeData(i);
                    if (prevEdgeType == EdgeType.RISING && sigStatusPrev >= refLevel)
                    {
                        if (doEdgeFound == false)
                        {

                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING)
                            {
                                dInterpolationFactor = ((refLevel - sigStatus) / (sigStatusPrev - sigStatus));
                                dInterpolatedIndex = i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }

                        if (sigStatusPrev >= outRange)
                        {
                            prevEdgeType = EdgeType.FALLING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING) && doEdgeFound)
                            {

                                edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.RISING));
                                iEdges++;
                                idleCounter = (long)dInterpolatedIndex;
                            }

                            doEdgeFound = false;
                        }

                        if (sigStatusPrev <= inRange)
                        {

                            doEdgeFound = false;
                        }

                    }

                    else if (prevEdgeType == EdgeType.FALLING && sigStatusPrev <= refLevel)
                    {
                        if (doEdgeFound == false)
                        {

                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING)
                            {
                                dInterpolationFactor = ((refLevel - sigStatus) / (sigStatusPrev - sigStatus));
                                dInterpolatedIndex = i + dInterpolationFactor - 1.0;
                            }
                            doEdgeFound = true;
                        }
                        if (sigStatusPrev <= inRange)
                        {
                            prevEdgeType = EdgeType.RISING;

                            if ((edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING) && doEdgeFound)
                            {

                                edgeCrossing.Add(new EdgeData(dInterpolatedIndex, EdgeType.FALLING));
                                iEdges++;
                                idleCounter = (long)dInterpolatedIndex;
                            }


                            doEdgeFound = false;
                        }
                        if (sigStatusPrev >= outRange)
                        {

                            doEdgeFound = false;
                        }
                    }
                    else
                    {
                        if (sigStatusPrev < inRange)
                        {
                            prevEdgeType = EdgeType.RISING;
                            doEdgeFound = false;
                        }
                        else
                            if (sigStatusPrev > outRange)
                            {
                                prevEdgeType = EdgeType.FALLING;
                                doEdgeFound = false;
                            }
                            else
                            {

                            }
                    }
                    sigStatus = sigStatusPrev; // for Interpolation
                    // The early stop needs a non-empty list, and entries present before the call
                    // count. With an empty list the scan never stops early. Example: lStIndex
                    // 1000, dMaxIdleTime 500, a crossing at 1200.3 sets idleCounter to 1200; with
                    // no later crossing the scan ends at i = 1701.
                    delTime = i - idleCounter;
                    if (delTime > dMaxIdleTime && edgeCrossing.Count > 0)
                        break;
                }
            }

            catch (Exception e)
            {
                throw e;
            }


            if (iEdges == 0)
            {
                IsEdgeFound = false;
            }

            return IsEdgeFound;
        }


        public bool FindNextEdge(long startIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType)
        {
            bool IsEdgeFound = true;
            double Vhigh = edgeRef.Reference;
            double Vlow = edgeRef.Reference - edgeRef.Hysterisis;
            double Vmid = edgeRef.Hysterisis + edgeRef.Reference;

            long l = startIndex - ChunkStartIndex;


            if (!(l >= 0)) { }
            return IsEdgeFound;



        }

        /// <summary>
        /// Returns the first crossing of Reference at or after startIndex and before endIndex, in a
        /// direction edgeRef.Type allows. The fractional position goes to edgeCrossing and the type
        /// to edgeType. The awaited direction is first inferred from where the signal sits relative
        /// to the band Reference ± Hysterisis. False means no crossing, a startIndex past
        /// RecordLength, or a failed chunk load.
        /// </summary>
        public bool FindNextEdge(long startIndex, long endIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType)
        {
            bool IsEdgeFound = false;

            if (edgeRef.Type == EdgeType.NO_EDGE)
            {
                return false;
            }

            try
            {
                double Vmid = edgeRef.Reference;
                double Vhigh = edgeRef.Reference + edgeRef.Hysterisis;
                double Vlow = edgeRef.Reference - edgeRef.Hysterisis;
                double dInterpolationFactor = 0;

                double[] samples = DataChunkBuffer;
                EdgeType prevEdgeState = EdgeType.NO_EDGE;

                // For a start outside the window, ReadWaveform is asked for a window that begins
                // 10% of the buffer length earlier, clamped at 0, so samples before startIndex are
                // available for the backward look below. Example: with a 10,000,000 buffer and
                // startIndex 3,500,000, the window begins at 2,500,000.
                if (startIndex < ChunkStartIndex || startIndex >= ChunkEndIndex)
                {
                    if (startIndex > RecordLength)
                    {
                        return false;		// stopIndex specifies end of array; don't search past that point
                    }

                    long dSt = startIndex - (long)(samples.Length * 0.10);
                    if (dSt < 0)
                        dSt = 0;
                    if (!ReadWaveform(dSt, samples.Length))
                    {
                        return false;
                    }
                }

                // An endIndex of -1, or one past the record, means the end of the record.
                if (endIndex > m_RecordLength || endIndex == -1)
                {
                    endIndex = m_RecordLength;
                }

                long lCSt = startIndex - ChunkStartIndex;
                long lCEd = endIndex - ChunkStartIndex;

                // Starting state: a start sample below Vlow counts as following a falling edge,
                // and one above Vhigh as following a rising edge.
                if (samples[lCSt] < Vlow)
                {
                    prevEdgeState = EdgeType.FALLING;
                }
                else
                    if (samples[lCSt] > Vhigh)
                    {
                        prevEdgeState = EdgeType.RISING;
                    }
                    else
                    {
                        // For a start sample inside the band, the most recent out-of-band sample
                        // before startIndex decides the state, but only when the start is more
                        // than 20 samples into the buffer. Positions down to 1 are checked, not 0.
                        if (lCSt > 20)
                        {
                            for (long i = lCSt; i > 0; i--)
                            {
                                if (samples[i] < Vlow)
                                {
                                    prevEdgeState = EdgeType.FALLING;
                                    break;
                                }
                                else
                                    if (samples[i] > Vhigh)
                                    {
                                        prevEdgeState = EdgeType.RISING;
                                        break;
                                    }
                            }
                        }
                        // Still undecided, so the first out-of-band sample ahead decides,
                        // inverted: a signal about to go below Vlow must next produce a falling
                        // edge, so the state is set as if after a rising one.
                        if (prevEdgeState == EdgeType.NO_EDGE)
                        {
                            for (long i = lCSt; i < lCEd; i++)
                            {
                                if (samples[i] < Vlow)
                                {
                                    prevEdgeState = EdgeType.RISING;
                                    break;
                                }
                                else
                                    if (samples[i] > Vhigh)
                                    {
                                        prevEdgeState = EdgeType.FALLING;
                                        break;
                                    }
                            }
                        }
                    }
                //compute next possible edge
                if (prevEdgeState == EdgeType.FALLING)
                {
                    m_NextEdgeType = EdgeType.RISING;
                }
                else
                {
                    // An undecided state (NO_EDGE) also arms for FALLING.
                    m_NextEdgeType = EdgeType.FALLING;
                }


                // lCSt and lCEd are buffer offsets. Running past ChunkLength requests the next
                // chunk, restarts at offset 0 and recomputes lCEd against the new ChunkStartIndex.
                for (long i = lCSt; i < lCEd; i++)
                {
                    if (!(i < ChunkLength))
                    {
                        if (!ReadNextChunk())
                        {
                            return false;
                        }
                        i = 0;
                        lCEd = endIndex - ChunkStartIndex;
                    }

                    // IsEdgeFound is false on entry, so the first sample that reaches Reference in
                    // the armed direction returns at once when that edge type is requested. A
                    // crossing of a filtered-out type is passed over and the search goes on.
                    if (m_NextEdgeType == EdgeType.RISING && samples[i] >= Vmid)
                    {
                        if (!IsEdgeFound)
                        {
                            if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.RISING)
                            {
                                // At i = 0 no earlier sample is held in the buffer, so a crossing
                                // there is placed at the first sample of the chunk.
                                dInterpolationFactor = (i > 0) ? (Vmid - samples[i - 1]) / (samples[i] - samples[i - 1]) : 1.0;
                                // Example: Reference 1.5, samples 1.0 then 2.0 at offset 50 of a
                                // chunk starting at 1000 give factor 0.5 and a crossing at 1049.5.
                                edgeCrossing = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                                edgeType = EdgeType.RISING;
                                IsEdgeFound = true;
                                break;
                            }
                        }
                        else
                        {
                            if (samples[i] >= Vhigh)
                            {
                                m_NextEdgeType = EdgeType.FALLING;
                                IsEdgeFound = false;
                            }
                        }
                    }
                    else
                        if (m_NextEdgeType == EdgeType.FALLING && samples[i] <= Vmid)
                        {
                            if (!IsEdgeFound)
                            {
                                if (edgeRef.Type == EdgeType.BOTH || edgeRef.Type == EdgeType.FALLING)
                                {
                                    dInterpolationFactor = (i > 0) ? (Vmid - samples[i - 1]) / (samples[i] - samples[i - 1]) : 1.0;
                                    edgeCrossing = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                                    edgeType = EdgeType.FALLING;
                                    IsEdgeFound = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (samples[i] <= Vlow)
                                {
                                    m_NextEdgeType = EdgeType.RISING;
                                    IsEdgeFound = false;
                                }
                            }
                        }

                    // The band re-arms the search after every sample: below Vlow it awaits rising,
                    // above Vhigh it awaits falling. This re-arming is what moves the search on to
                    // the next transition after an unrequested crossing.
                    if (samples[i] < Vlow)
                    {
                        m_NextEdgeType = EdgeType.RISING;
                    }
                    else if (samples[i] > Vhigh)
                    {
                        m_NextEdgeType = EdgeType.FALLING;
                    }

                    if (i == ChunkLength)
                    {
                        if (!ReadNextChunk()) { break; }
                        i = -1;
                    }
                }
            }

            catch (Exception e)
            {
                throw e;
            }


            return IsEdgeFound;
        }
        public bool FindPreviousEdge(long startIndex, long endIndex, Edge edgeRef, ref double edgeCrossing, ref EdgeType edgeType)
        { return false; }


        /// <summary>
        /// Stores the Edge used by FindNextEdge(double, EdgeType, ref double) and always returns
        /// true. Initialize puts the default back.
        /// </summary>
        public bool SetEdgeReference(Edge objEdge)
        {
            m_Edge = objEdge;
            return true;

        }






        /// <summary>
        /// Finds the next clock edge relative to the specified input values
        /// Parameters: 
        ///Input
        /// SignalIndex : reference index to find the next edge
        /// presentEdgeType : Edge type for the present type.
        /// Set EdgeReference is to be called before calling this function
        /// Returns 
        /// 
        /// NextEdgeType : returns the type of next edge required.
        /// Return Value : Edge found or not
        /// </summary>
        /// <param name="signalIndex"></param>
        /// <param name="presentEdgeType"></param>
        /// <param name="nextEdgeIndex"></param>
        /// <returns></returns>
        /// 
        public EdgeType FindNextEdge(double signalIndex, EdgeType presentEdgeType, ref double nextEdgeIndex)
        {
            // Works in two phases. It first waits until the signal has left the band on the
            // present edge's side (above HighRef after RISING, below LowRef otherwise), then looks
            // for the opposite crossing of Reference. It returns NO_EDGE when no such crossing
            // comes before the end of the record or a chunk load fails. nextEdgeIndex is written
            // only on success.
            EdgeType nextEdgeType = EdgeType.NO_EDGE;


            // Scanning starts one sample after the whole part of signalIndex. Example: signalIndex
            // 1049.5 with ChunkStartIndex 1000 gives offset 50, record position 1050.
            long lCSt = (long)signalIndex - m_ChunkStartIndex + 1;
            // check whether signalIndex is in the memory.
            if (lCSt < 0 || lCSt > m_ChunkLength)
            {
                if (!ReadWaveform((long)signalIndex))
                {
                    return EdgeType.NO_EDGE;
                }
                lCSt = (long)signalIndex - m_ChunkStartIndex + 1;
            }


            // lCEd reaches the end of the record, so the scan crosses chunk boundaries through
            // ReadNextChunk and recomputes lCEd after each one.
            long lCEd = m_RecordLength - m_ChunkStartIndex;
            bool isCross = false;


            long i = lCSt;
            double preVal = 0;
            for (i = lCSt; i < lCEd; i++)
            {
                if (!(i < m_ChunkLength))
                {
                    if (!ReadNextChunk())
                    {
                        return EdgeType.NO_EDGE;
                    }
                    lCEd = m_RecordLength - m_ChunkStartIndex;
                    i = 0;
                }

                if (presentEdgeType == EdgeType.RISING)
                {
                    if (m_DataChunkBuffer[i] > m_Edge.HighRef)
                    {
                        isCross = true; break;
                    }
                }
                else
                {
                    if (m_DataChunkBuffer[i] < m_Edge.LowRef)
                    {
                        isCross = true; break;
                    }
                }
                // preVal tracks the sample before i, so phase two can interpolate from its very
                // first step.
                preVal = m_DataChunkBuffer[i];
            }

            if (isCross)
            {
                // Any presentEdgeType other than FALLING awaits a falling crossing. With NO_EDGE,
                // phase one has already required a sample below LowRef.
                EdgeType nextType = EdgeType.FALLING;
                if (presentEdgeType == EdgeType.FALLING)
                {
                    nextType = EdgeType.RISING;
                }

                for (; i < lCEd; i++)
                {
                    if (!(i < m_ChunkLength))
                    {
                        if (!ReadNextChunk())
                        {
                            return EdgeType.NO_EDGE;
                        }
                        lCEd = m_RecordLength - m_ChunkStartIndex;
                        i = 0;
                    }

                    // A crossing of a type m_Edge does not accept is skipped, and the search
                    // re-arms for the other direction only after the signal passes HighRef or
                    // LowRef.
                    if (nextType == EdgeType.RISING && m_DataChunkBuffer[i] >= m_Edge.Reference)
                    {
                        if (m_Edge.Type == EdgeType.BOTH || m_Edge.Type == EdgeType.RISING)
                        {
                            double dInterpolationFactor = (m_Edge.Reference - preVal) / (m_DataChunkBuffer[i] - preVal);
                            nextEdgeIndex = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                            nextEdgeType = EdgeType.RISING;
                            break;
                        }
                        else
                            if (m_DataChunkBuffer[i] > m_Edge.HighRef) nextType = EdgeType.FALLING;
                    }
                    else
                        if (nextType == EdgeType.FALLING && m_DataChunkBuffer[i] <= m_Edge.Reference)
                        {
                            if (m_Edge.Type == EdgeType.BOTH || m_Edge.Type == EdgeType.FALLING)
                            {
                                double dInterpolationFactor = (m_Edge.Reference - preVal) / (m_DataChunkBuffer[i] - preVal);
                                nextEdgeIndex = ChunkStartIndex + i + dInterpolationFactor - 1.0;
                                nextEdgeType = EdgeType.FALLING;
                                break;
                            }
                            else
                                if (m_DataChunkBuffer[i] < m_Edge.LowRef) nextType = EdgeType.RISING;
                        }

                    preVal = m_DataChunkBuffer[i];
                }
            }
            return nextEdgeType;
        }

    }//end of BaseSignal class
}
