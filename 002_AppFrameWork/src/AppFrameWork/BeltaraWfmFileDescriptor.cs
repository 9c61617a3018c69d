/*
 * Holds the values parsed from a waveform file header, together with the byte offsets where each
 * header field sits, so a reader can find every field through this object instead of fixed
 * positions. The constructor sets up the type-1 layout with neutral scaling: gain 1, offset 0, one
 * byte per sample. Setting WfmType rebuilds the whole offset table and resets YMult, YOffset,
 * SampleInterval and YVerticalDivison. It must therefore be set before any parsed values are
 * stored, or they are overwritten.
 */
namespace AppFrameWork
{
    public class BeltaraWfmFileDescriptor
    {
        private int m_NumberOfBytesPerSample;
        /// <summary>
        /// Filled from the 32-bit field at OffsetToEofLocation, which is 11 in every layout.
        /// </summary>
        private int m_LengthTillEOF;
        private bool m_IsFastFrameCapture;
        /// <summary>
        /// The reader uses this only to shrink RecordLength when the declared length would run past
        /// the end of the file; sample reads seek from DataStartOffset instead.
        /// </summary>
        private int m_CurveBufferStartLocation;
        private double m_TriggerPosition;
        private double m_TriggerDelay;
        /// <summary>
        /// Already multiplied by YVerticalDivison when the reader stores it, and copied into YMult,
        /// so it is the per-count scale applied to every sample.
        /// </summary>
        private double m_VerticalGain;
        /// <summary>
        /// Multiplier on the raw gain: 1 after construction and for types 2 and 3, but 256 whenever
        /// WfmType is set to any other value.
        /// </summary>
        private double m_YVerticalDivison;

        public int NumberOfBytesPerSample
        {
            get { return m_NumberOfBytesPerSample; }
            set { m_NumberOfBytesPerSample = value; }
        }
        public int LengthTillEOF
        {
            get { return m_LengthTillEOF; }
            set { m_LengthTillEOF = value; }
        }
        private bool IsFastFrameCapture
        {
            get { return m_IsFastFrameCapture; }
            set { m_IsFastFrameCapture = value; }
        }
        public int CurveBufferStartLocation
        {
            get { return m_CurveBufferStartLocation; }
            set { m_CurveBufferStartLocation = value; }
        }
        public double TriggerPosition
        {
            get { return m_TriggerPosition; }
            set { m_TriggerPosition = value; }
        }
        public double TriggerDelay
        {
            get { return m_TriggerDelay; }
            set { m_TriggerDelay = value; }
        }
        public double YVerticalDivison
        {
            get { return m_YVerticalDivison; }
            set { m_YVerticalDivison = value; }
        }
        public double VerticalGain
        {
            get { return m_VerticalGain; }
            set { m_VerticalGain = value; }
        }

        /// <summary>
        /// Puts the object in the type-1 layout by assigning m_WfmType directly instead of using
        /// the setter, so YVerticalDivison stays 1 here rather than the setter's 256.
        /// </summary>
        public BeltaraWfmFileDescriptor()
        {
            m_WfmType = 1;
            m_SampleInterval = 1.0f;
            m_YMult = 1.0f;
            m_VerticalGain = 1.0f;
            m_YOffset = 0f;
            m_LengthTillEOF = 0;
            m_NumberOfBytesPerSample = 1;
            m_RecordLength = 0;
            m_LengthTillEOF = 0;
            m_IsFastFrameCapture = false;
            m_CurveBufferStartLocation = 0;
            m_TriggerPosition = 0;


            //Assigning Default Values to all variables
            m_OffsetToEOFLocation = 11;
            // Like the EOF offset of 11, the byte-per-sample field at 15 and the curve-buffer
            // position at 16 keep the same offsets in all three layouts.
            m_OffsetToBytePerPoint = 15;
            m_OffsetToCurveBuffer = 16;
            // From here on, fields sit at different positions per file type; the trailing comments
            // give the type-1 and type-2 offsets.
            m_OffsetToVerticalGain = 166;   //166 or 168   
            m_OffsetToVertOffset = 174; //174 or 176
            m_OffsetToTriggerPosition = 306;    //306 or 308
            m_OffsetToTriggerDelay = 314;    //314 or 316
            m_OffsetToSampleInterval = 478; //478 or 480
            m_OffsetToRecordLength = 494;   //494 or 496
            m_DataStartOffset = 804;    //804 or 806

            m_OffsetToNumberOFAcqFastFrames = 72;
            m_OffsetToFFDetails = 78;   // for Fast Acq Frames
            m_OffsetToNumberOFAcqFastFrames = 150; // for Fast Acq Frames
            m_OffsetToFastFrameTriggerTimeStamp = 820;
            m_YVerticalDivison = 1;
        }
        /// <summary>
        /// Restores every type-1 offset and neutral scaling first, then overrides only the fields
        /// that move. Example: WfmType = 2 shifts the gain, vertical offset, trigger, sample
        /// interval, record length, data start and time-stamp offsets by 2 bytes each, so 166
        /// becomes 168 and 804 becomes 806. An unknown value such as 7 keeps the type-1 layout.
        /// </summary>
        public int WfmType
        {
            get { return m_WfmType; }
            set
            {
                m_WfmType = value;
                m_YMult = 1.0f;
                m_YOffset = 0f;
                // Type-1 files get a 256 multiplier on the header gain, used both in VerticalGain
                // and when the reader divides YOffset. Example: a raw gain of 0.01 becomes
                // VerticalGain 2.56.
                m_YVerticalDivison = 256;
                m_SampleInterval = 1.0f;
                //Assigning Default Values to all variables
                m_OffsetToEOFLocation = 11;
                m_OffsetToBytePerPoint = 15;
                m_OffsetToCurveBuffer = 16;
                m_OffsetToVerticalGain = 166;   //166 or 168   
                m_OffsetToVertOffset = 174; //174 or 176
                m_OffsetToTriggerPosition = 306; //306 or 308
                m_OffsetToTriggerDelay = 314; //314 or 316
                m_OffsetToSampleInterval = 478; //478 or 480
                m_OffsetToRecordLength = 494;   //494 or 496
                m_DataStartOffset = 804;    //804 or 806


                m_OffsetToNumberOFAcqFastFrames = 72;
                m_OffsetToFFDetails = 78;   // for Fast Acq Frames
                m_OffsetToNumberOFAcqFastFrames = 150; // for Fast Acq Frames
                m_OffsetToFastFrameTriggerTimeStamp = 820;

                if (m_WfmType == 2)
                {
                    m_YVerticalDivison = 1;
                    m_OffsetToVerticalGain = 168;   //166 or 168   
                    m_OffsetToVertOffset = 176; //174 or 176
                    m_OffsetToTriggerPosition = 308;    //306 or 308
                    m_OffsetToTriggerDelay = 316;    //314 or 316
                    m_OffsetToSampleInterval = 480; //478 or 480
                    m_OffsetToRecordLength = 496;   //494 or 496
                    m_DataStartOffset = 806;    //804 or 806
                    m_OffsetToFastFrameTriggerTimeStamp = 822;
                }
                else if (m_WfmType == 3)
                {
                    // Type 3 uses the type-2 gain and offset positions but moves the later fields
                    // further. Trigger position 312 and delay 320 sit 6 bytes past type 1; sample
                    // interval 488 and record length 504 sit 10 bytes past.
                    m_YVerticalDivison = 1;
                    m_OffsetToVerticalGain = 168;   //166 or 168 (vertical scale/div)
                    m_OffsetToVertOffset = 176; //174 or 176 (vertical position (in divs))
                    m_OffsetToTriggerPosition = 312;
                    m_OffsetToTriggerDelay = 320;
                    m_OffsetToSampleInterval = 488;
                    m_OffsetToRecordLength = 504;
                    m_DataStartOffset = 838;
                    m_OffsetToFastFrameTriggerTimeStamp = 838;
                }
            }
        }
        public double SampleInterval
        {
            get { return m_SampleInterval; }
            set { m_SampleInterval = value; }
        }
        public double YOffset
        {
            get { return m_YOffset; }
            set { m_YOffset = value; }
        }
        public double YMult
        {
            get { return m_YMult; }
            set { m_YMult = value; }
        }
        /// <summary>
        /// Declared as long although the reader fills it from a 32-bit field; the reader may lower
        /// it to fit the real file size.
        /// </summary>
        public long RecordLength
        {
            get { return m_RecordLength; }
            set { m_RecordLength = value; }
        }
        /// <summary>
        /// Set by the reader when the 32-bit value at OffsetToFFDetails is non-zero;
        /// FastAcqNumberOfFrames is filled only in that case and otherwise stays 0.
        /// </summary>
        public bool IsFastAcqWfm
        {
            get { return m_IsFastAcqWfm; }
            set { m_IsFastAcqWfm = value; }
        }
        public int OffsetToEofLocation
        {
            get { return m_OffsetToEOFLocation; }
            set { m_OffsetToEOFLocation = value; }
        }
        public int OffsetToBytePerPoint
        {
            get { return m_OffsetToBytePerPoint; }
            set { m_OffsetToBytePerPoint = value; }
        }
        public int OffsetToCurveBuffer
        {
            get { return m_OffsetToCurveBuffer; }
            set { m_OffsetToCurveBuffer = value; }
        }
        public int OffsetToVerticalGain
        {
            get { return m_OffsetToVerticalGain; }
            set { m_OffsetToVerticalGain = value; }
        }
        public int OffsetToVertOffset
        {
            get { return m_OffsetToVertOffset; }
            set { m_OffsetToVertOffset = value; }
        }
        public int OffsetTriggerPosition
        {
            get { return m_OffsetToTriggerPosition; }
            set { m_OffsetToTriggerPosition = value; }
        }
        public int OffsetToTriggerDelay
        {
            get { return m_OffsetToTriggerDelay; }
            set { m_OffsetToTriggerDelay = value; }
        }

        public int OffsetToSampleInterval
        {
            get { return m_OffsetToSampleInterval; }
            set { m_OffsetToSampleInterval = value; }
        }

        public int OffsetToRecordLength
        {
            get { return m_OffsetToRecordLength; }
            set { m_OffsetToRecordLength = value; }
        }
        /// <summary>
        /// Byte position of sample 0 for every sample seek; sample n starts at DataStartOffset + n
        /// * NumberOfBytesPerSample.
        /// </summary>
        public int DataStartOffset
        {
            get { return m_DataStartOffset; }
            set { m_DataStartOffset = value; }
        }

        private int m_WfmType;
        private double m_SampleInterval;
        private double m_YOffset;
        private double m_YMult;
        private long m_RecordLength;
        private bool m_IsFastAcqWfm;

        private int m_OffsetToEOFLocation;
        private int m_OffsetToBytePerPoint;
        private int m_OffsetToCurveBuffer;
        private int m_OffsetToVerticalGain;
        private int m_OffsetToVertOffset;
        private int m_OffsetToTriggerPosition;
        private int m_OffsetToTriggerDelay;
        private int m_OffsetToSampleInterval;
        private int m_OffsetToRecordLength;
        private int m_DataStartOffset;
        /// <summary>
        /// Neither the constructor nor the WfmType setter assigns this, so it holds 0 until set
        /// through its property.
        /// </summary>
        private double m_OffsetToTotalVerticalDivision;
        private int m_FastAcqNumberOfFrames;
        private int m_OffsetToFFDetails;
        private int m_OffsetToNumberOFAcqFastFrames;
        private int m_OffsetToFastFrameTriggerTimeStamp;

        public double OffsetToTotalVerticalDivision
        {
            get { return m_OffsetToTotalVerticalDivision; }
            set { m_OffsetToTotalVerticalDivision = value; }
        }
        public int FastAcqNumberOfFrames
        {
            get { return m_FastAcqNumberOfFrames; }
            set { m_FastAcqNumberOfFrames = value; }
        }
        public int OffsetToFFDetails
        {
            get { return m_OffsetToFFDetails; }
            set { m_OffsetToFFDetails = value; }
        }
        public int OffsetToNumberOFAcqFastFrames
        {
            get { return m_OffsetToNumberOFAcqFastFrames; }
            set { m_OffsetToNumberOFAcqFastFrames = value; }
        }
        public int OffsetToFastFrameTriggerTimeStamp
        {
            get { return m_OffsetToFastFrameTriggerTimeStamp; }
            set { m_OffsetToFastFrameTriggerTimeStamp = value; }
        }

    }
}
