/*
 * Holds descriptive fields for one waveform, including the point count, X and Y scaling and units,
 * date and time strings, a label, a time tag and a segment index. The constructor leaves every
 * number at zero and every string empty, so unset fields read as blank rather than null.
 */
using HDF5DotNet;

namespace AppFrameWork
{
    public class H5WaveformHeader
    {
        public int HeaderSize;
        public string WaveformType;
        public int NWaveformBuffers;
        public int Points;
        public int Count;
        public double XDisplayRange;
        public double XDisplayOrigin;
        public double XIncrement;
        public double XOrigin;
        public string XUnits;
        public string YUnits;
        public double YIncrement;
        public double YOrigin;
        public string Date;
        public string Time;
        public string Frame;
        public string WaveformLabel;
        public double TimeTag;
        public uint SegmentIndex;
        public long EndOfHeaderPosition;

        public H5WaveformHeader()
        {
            HeaderSize = 0;
            WaveformType = "";
            NWaveformBuffers = 0;
            Points = 0;
            Count = 0;
            XDisplayRange = 0;
            XDisplayOrigin = 0;
            XIncrement = 0;
            XOrigin = 0;
            XUnits = "";
            YUnits = "";
            YOrigin = 0;
            Date = ""; 
            Time = "";
            Frame = "";
            WaveformLabel = "";
            TimeTag = 0;
            SegmentIndex = 0;
            EndOfHeaderPosition = 0;
            
        }
    }
}
