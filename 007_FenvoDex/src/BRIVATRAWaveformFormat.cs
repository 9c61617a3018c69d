/*
 * Reads the binary headers of a waveform file, one class per header block, each pulling its fields
 * from a BinaryReader in a fixed order. Each AssignedFromFile advances the shared reader, so
 * blocks must be read in file order, and a wrong byte count shifts every later field. Revision
 * changes the layout: tWaveformHeader copies its revision into its three tXYHeader children before
 * reading them, and tCommonWaveformHeader and tXYHeader each read one extra integer for certain
 * revisions. The misc header variants differ only in how many leading bytes they skip before a
 * trailing integer.
 */
using System;
using System.Linq;
using System.IO;


namespace FenvoDex
{
    public class tDateTime
    {
        private Byte TenMilli;
        private Byte Sec;
        private Byte Min;
        private Byte Hour;
        private Byte DayOfMo;
        private Byte Mo;
        private Byte YearsSince60;
        private Byte DayOfWk;

        /// <summary>
        /// Assign Value from file
        /// </summary>
        /// <param name="bSRInput"></param>
        public void AssignedFromFile(BinaryReader bSRInput)
        {
            // Eight single-byte fields, so this block consumes exactly eight bytes.
            TenMilli = bSRInput.ReadByte();
            Sec = bSRInput.ReadByte();
            Min = bSRInput.ReadByte();
            Hour = bSRInput.ReadByte();
            DayOfMo = bSRInput.ReadByte();
            Mo = bSRInput.ReadByte();
            YearsSince60 = bSRInput.ReadByte();
            DayOfWk = bSRInput.ReadByte();
        }
    }

    public class tXYHeader
    {
        /// <summary>
        /// Stays 0 unless the revision is exactly J or K.
        /// </summary>
        public int Attr = 0;
        /// <summary>
        /// Revision of waveform 
        /// </summary>
        public eSigRev eRevisionNumber = eSigRev.SIG_REV_H; //By default is the first revision H

        public int MaxPt;
        public float DispRange;
        public double DispOrg;
        public double Inc;
        public double Org;
        public UInt16 Undefined;
        public eBaseUnits BaseUnits1;
        public eBaseUnits BaseUnits2;
        public int UnitsExp1;
        public int UnitsExp2;

        /// <summary>
        /// Consumes 56 bytes by default: a skipped leading Int32, MaxPt, a float, three doubles,
        /// two Int16 values of which the second is discarded, and four Int32 fields. Revision J or
        /// K adds a four-byte Attr, for 60 bytes.
        /// </summary>
        public void AssignedFromFile(BinaryReader bSRInput)
        {
            bSRInput.ReadInt32();
            MaxPt = bSRInput.ReadInt32();
            DispRange = bSRInput.ReadSingle();
            DispOrg = bSRInput.ReadDouble();
            Inc = bSRInput.ReadDouble();
            Org = bSRInput.ReadDouble();
            // The signed read is reinterpreted as unsigned in the default unchecked context, so -1
            // becomes 65535.
            Undefined = (UInt16)bSRInput.ReadInt16();
            bSRInput.ReadInt16();
            BaseUnits1 = (eBaseUnits)bSRInput.ReadInt32();
            BaseUnits2 = (eBaseUnits)bSRInput.ReadInt32();
            UnitsExp1 = bSRInput.ReadInt32();
            UnitsExp2 = bSRInput.ReadInt32();
            // eRevisionNumber must be set before this method runs; tWaveformHeader does that for
            // its children.
            if (eRevisionNumber == eSigRev.SIG_REV_J)
            { //Revision J has one more integer 
                Attr = bSRInput.ReadInt32();
            }
            if (eRevisionNumber == eSigRev.SIG_REV_K)
            { //Revision K has one more integer ex, ATTR
                Attr = bSRInput.ReadInt32();
            }
        }
    }

    public class tCommonWaveformHeader
    {
        private Int32 UndefinedA;
        private eSigRev Revision;
        public eWavType WavType;
        private Int32 UndefinedB;
        private float UndefinedC;
        private Int32 UndefinedD;
        private Int32 UndefinedE;
        private Int32 UndefinedF;
        private Int32 UndefinedG;
        private Int32 UndefinedH;
        private float BandwidthHigh;
        private float BandwidthLow;
        private tDateTime oDateTime = new tDateTime();
        private eAcqSamplingMode eSamplingMode;
        private Int32 UndefinedI;
        private Int32 UndefinedJ;
        private Int32 UndefinedK;
        private Int32 UndefinedL;
        /// <summary>
        /// Initialize waveform header information from file 
        /// </summary>
        /// <param name="bSRInput"></param>
        public void AssignedFromFile(BinaryReader bSRInput, int i)
        {
            // Reads 76 bytes: fourteen Int32 fields including the enums, three floats and the
            // eight-byte date. Revision K, taken from the second Int32 read here, adds one more
            // Int32 for 80 bytes.
            UndefinedA = bSRInput.ReadInt32();
            Revision = (eSigRev)bSRInput.ReadInt32();
            WavType = (eWavType)bSRInput.ReadInt32();
            UndefinedB = bSRInput.ReadInt32();
            UndefinedC = bSRInput.ReadSingle();
            UndefinedD = bSRInput.ReadInt32();
            UndefinedE = bSRInput.ReadInt32();
            UndefinedF = bSRInput.ReadInt32();
            UndefinedG = bSRInput.ReadInt32();
            UndefinedH = bSRInput.ReadInt32();
            BandwidthHigh = bSRInput.ReadSingle();
            BandwidthLow = bSRInput.ReadSingle();
            oDateTime.AssignedFromFile(bSRInput);
            eSamplingMode = (eAcqSamplingMode)bSRInput.ReadInt32();
            UndefinedI = bSRInput.ReadInt32();
            UndefinedJ = bSRInput.ReadInt32();
            UndefinedK = bSRInput.ReadInt32();
            UndefinedL = bSRInput.ReadInt32();
            if (Revision == eSigRev.SIG_REV_K)
            {
                // The extra K field overwrites UndefinedL, so only the later value is kept.
                UndefinedL = bSRInput.ReadInt32();
            }
        }
    }

    public class tWaveformHeader
    {
        /// <summary>
        /// Initialize the signal header from file 
        /// </summary>
        /// <param name="bSRInput"></param>
        public void AssignedFromFile(BinaryReader bSRInput)
        {
            // The common header reads its own revision from the stream, but the XY headers use
            // this class's eRevisionNumber, which must be set first; left at H, each XY header
            // reads 56 bytes.
            CommonHdr.AssignedFromFile(bSRInput, 0);
            // Revisions numerically at or above K are also copied down, but tXYHeader adds Attr
            // only for exactly J or K.
            if (eRevisionNumber == eSigRev.SIG_REV_J || (int)eRevisionNumber >= (int)eSigRev.SIG_REV_K)
            {
                YHdr.eRevisionNumber = eRevisionNumber;
                XHdrMain.eRevisionNumber = eRevisionNumber;
                XHdrDelayed.eRevisionNumber = eRevisionNumber;
            }
            // Y header, main X header, then delayed X header: this order is the layout being read.
            YHdr.AssignedFromFile(bSRInput);
            XHdrMain.AssignedFromFile(bSRInput);
            XHdrDelayed.AssignedFromFile(bSRInput);
        }

        public tCommonWaveformHeader CommonHdr = new tCommonWaveformHeader();
        public tXYHeader YHdr = new tXYHeader();
        public tXYHeader XHdrMain = new tXYHeader();
        public tXYHeader XHdrDelayed = new tXYHeader();
        /// <summary>
        /// Revision Number of Waveform 
        /// </summary>
        public eSigRev eRevisionNumber = eSigRev.SIG_REV_H; //By default is the first revision
    }

    public class tFileHeader
    {
        public Byte MagicCookie;
        public Byte FileType;
        public UInt16 CheckSum;
        public eSigRev Revision;

        /// <summary>
        /// Import file header
        /// </summary>
        /// <param name="bSRInput"></param>
        public void AssignedFromFile(System.IO.BinaryReader bSRInput)
        {
            // Eight bytes in total: two single bytes, a 16-bit checksum reinterpreted as unsigned,
            // and a 32-bit revision.
            MagicCookie = bSRInput.ReadByte();
            FileType = bSRInput.ReadByte();
            CheckSum = (UInt16)bSRInput.ReadInt16();
            Revision = (eSigRev)bSRInput.ReadInt32();
        }
    }

    public class tMiscHeaderI
    {
        private byte[] UndefinedData;
        public int DataByteSize;
        /// <summary>
        /// Initialize the class from file 
        /// </summary>
        /// <param name="bSRInput"></param>
        public void AssignedFromFile(BinaryReader bSRInput)
        {
            // Skips 36 bytes, then reads the four-byte DataByteSize, 40 bytes in all.
            UndefinedData = new byte[36];
            for (int i = 0; i < 36; i++)
            {
                UndefinedData[i] = bSRInput.ReadByte();
            }
            DataByteSize = bSRInput.ReadInt32();
        }
    }

    public class tMiscHeaderK
    {
        private byte[] UndefinedData;
        public int DataByteSize;
        /// <summary>
        /// Initialize the structure from file 
        /// </summary>
        /// <param name="bSRInput"></param>
        public void AssignedFromFile(System.IO.BinaryReader bSRInput)
        {
            // Same 40-byte layout as tMiscHeaderI.
            UndefinedData = new byte[36];
            for (int i = 0; i < 36; i++)
            {
                UndefinedData[i] = bSRInput.ReadByte();
            }
            DataByteSize = bSRInput.ReadInt32();
        }
    }

    public class tMiscHeaderH
    {
        private byte[] UndefinedData;
        public int DataByteSize;
        public void AssignedFromFile(System.IO.BinaryReader bSRInput)
        {
            // 52 skipped bytes plus the trailing Int32, 56 bytes in all.
            UndefinedData = new byte[52];
            for (int i = 0; i < 52; i++)
            {
                UndefinedData[i] = bSRInput.ReadByte();
            }
            DataByteSize = bSRInput.ReadInt32();
        }
    }

    public class tMiscHeader
    {
        private byte[] UndefinedData;
        public int DataByteSize;
        /// <summary>
        /// Initialize the structure from file 
        /// </summary>
        /// <param name="bSRInput"></param>
        public void AssignedFromFile(BinaryReader bSRInput)
        {
            // 48 skipped bytes plus the trailing Int32, 52 bytes in all.
            UndefinedData = new byte[48];
            for (int i = 0; i < 48; i++)
            {
                UndefinedData[i] = bSRInput.ReadByte();
            }
            DataByteSize = bSRInput.ReadInt32();
        }
    }
}
