/*
 * Parses captured PCIe ordered-set text into typed packet objects and checks each one against a
 * fixed symbol layout. PCIEPacketFactory.CreatePacket splits a "time:data" line and picks the
 * subclass from the leading type token. It passes on the byte list, where element 0 is the header
 * and the rest are symbols. The PCIEPacket base constructor stores the bytes and calls the
 * overridden VerifyPacket before any subclass constructor body runs, throwing ProtocolException on
 * a mismatch; the factory catches that and falls back to UnknownPacket. Both the factory and the
 * EIEOS check read the DataRate property of FWAppObj to choose between 8e9 and 16e9 handling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AppFrameWork;
using IxraTra;

namespace PCIECEM6RxTestPlugin.Protocols
{
    public class OrderedSetEIEOS : PCIEPacket
    {
        public override string PacketType { get { return "EIEOS"; } }
        public override IDictionary<string, string> PacketDetails { get; } = new Dictionary<string, string>();

        public OrderedSetEIEOS(IList<byte> bytes, double acquisitionTime, double dataRate) : base(bytes, acquisitionTime, dataRate) { }

        /// <summary>
        /// Requires header 0x01 and exactly 16 symbols after it, so 17 raw bytes. When DataRate is
        /// "Gen4_16G" the symbols must come in pairs, 00 00 FF FF repeated four times; otherwise
        /// single bytes alternate 00 FF eight times. Because the base constructor calls this
        /// method, the property is read when the packet is built.
        /// </summary>
        public override bool VerifyPacket()
        {
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                return Header == 0x01 &&
                PacketData.Count() == 16 &&
                Verify(0, 0x00) &&
                Verify(2, 0xFF) &&
                Verify(1, 0x00) &&
                Verify(3, 0xFF) &&
                Verify(4, 0x00) &&
                Verify(6, 0xFF) &&
                Verify(5, 0x00) &&
                Verify(7, 0xFF) &&
                Verify(8, 0x00) &&
                Verify(10, 0xFF) &&
                Verify(9, 0x00) &&
                Verify(11, 0xFF) &&
                Verify(12, 0x00) &&
                Verify(14, 0xFF) &&
                Verify(13, 0x00) &&
                Verify(15, 0xFF);
            }
            else
            return Header == 0x01 &&
                PacketData.Count() == 16 &&
                Verify(0, 0x00) &&
                Verify(1, 0xFF) &&
                Verify(2, 0x00) &&
                Verify(3, 0xFF) &&
                Verify(4, 0x00) &&
                Verify(5, 0xFF) &&
                Verify(6, 0x00) &&
                Verify(7, 0xFF) &&
                Verify(8, 0x00) &&
                Verify(9, 0xFF) &&
                Verify(10, 0x00) &&
                Verify(11, 0xFF)&&
                Verify(12, 0x00) &&
                Verify(13, 0xFF) &&
                Verify(14, 0x00) &&
                Verify(15, 0xFF);
        }
    }

    public class OrderedSetSkip : PCIEPacket
    {
        public override string PacketType { get { return "SKIP"; } }
        public override IDictionary<string, string> PacketDetails { get; } = new Dictionary<string, string>();

        public OrderedSetSkip(IList<byte> bytes, double acquisitionTime, double dataRate) : base(bytes, acquisitionTime, dataRate) { }

        /// <summary>
        /// Passes when the header is 0x01 and the run of 0xAA symbols at the start has a length
        /// divisible by 4. A packet whose first symbol is not 0xAA has a run of 0 and passes; runs
        /// of 4 or 8 pass, a run of 6 fails. Symbols after the run are not checked.
        /// </summary>
        public override bool VerifyPacket()
        {
            return Header == 0x01 &&
                PacketData.TakeWhile(b => b == 0xAA).Count() % 4 == 0;
        }
    }

    public class OrderedSetTS1 : PCIEPacket
    {
        /// <summary>
        /// Expected values that VerifyPacket checks, for symbol 0 and symbols 10 to 13.
        /// </summary>
        private const byte TS1Symbol00 = 0x1e;
        private const byte TS1Symbol10 = 0x4A;
        private const byte TS1Symbol11 = 0x4A;
        private const byte TS1Symbol12 = 0x4A;
        private const byte TS1Symbol13 = 0x4A;
        private static byte[] TS1Symbol14Array = { 0x4A, 0x20, 0xDF };

        private static byte[] TS1Symbol15Array = { 0x4A, 0x08, 0xF7 };

        private readonly IDictionary<string, string> _PacketDetails;
        public override string PacketType { get { return "TS1"; } }
        public override IDictionary<string, string> PacketDetails { get { return _PacketDetails; } }

        /// <summary>
        /// This body runs after the base constructor has already verified the packet, so the
        /// decoding here reads bytes that passed VerifyPacket. Supported rates are written in Gbps
        /// with "###.#", so 2.5e9 becomes "2.5Gbps" and 8e9 becomes "8Gbps". They are joined with
        /// commas in AllDataRates order.
        /// </summary>
        public OrderedSetTS1(IList<byte> bytes, double acquisitionTime, double dataRate) : base(bytes, acquisitionTime, dataRate)
        {
            _PacketDetails = new Dictionary<string, string>
            {
                {
                    "Supported Data Rates", String.Join(",", AllDataRates.Where(r=>IsDataRateSupported(r)).Select(r=> $"{(r/1000000000).ToString("###.#")}Gbps"))
                }
                ,
                { "EQ Preset", EQPreset().ToString() },
                { "EQ Precursor Coefficient", EQPrecursorCoefficient().ToString() },
                { "EQ Cursor Coefficient", EQCursorCoefficient().ToString() },
                { "EQ Postcursor Coefficient", EQPostCursorCoefficient().ToString() },
            };
        }

        /// <summary>
        /// Checks only the header, symbol 0 and symbols 10 to 13; symbols 1 to 9 hold the fields
        /// decoded below and are not checked. A packet with fewer than 14 symbols throws on the
        /// index access, and the factory turns that into an UnknownPacket.
        /// </summary>
        public override bool VerifyPacket()
        {
            return Header == 0x01 &&
                Verify(0,TS1Symbol00) &&
                Verify(10, TS1Symbol10) &&
                Verify(11, TS1Symbol11) &&
                Verify(12, TS1Symbol12) &&
                Verify(13, TS1Symbol13);
        }

        /// <summary>
        /// Maps each rate to one of bits 1 to 4 of symbol 4, lowest rate first. The cast to long
        /// makes the match exact, so any other rate returns false. Example: symbol 4 = 0x0E sets
        /// bits 1, 2 and 3, so 2.5e9, 5e9 and 8e9 are supported and 16e9 is not.
        /// </summary>
        public bool IsDataRateSupported(double dataRate)
        {

            switch ((long)dataRate)
            {
                case 2500000000:
                    return (GetBit(4, 1) == 0x01);
                case 5000000000:
                    return (GetBit(4, 2) == 0x01);
                case 8000000000:
                    return (GetBit(4, 3) == 0x01);
                case 16000000000:
                    return (GetBit(4, 4) == 0x01);
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Six-bit field from bits 0 to 5 of symbol 7, giving 0 to 63. The cursor and postcursor
        /// values read the same bits of symbols 8 and 9.
        /// </summary>
        public byte EQPrecursorCoefficient()
        {
            return GetBits(7, 0, 5);
        }

        public byte EQCursorCoefficient()
        {
            return GetBits(8, 0, 5);
        }

        public byte EQPostCursorCoefficient()
        {
            return GetBits(9, 0, 5);
        }

        /// <summary>
        /// Four-bit field from bits 3 to 6 of symbol 6. Example: symbol 6 = 0x38 has bits 3, 4 and
        /// 5 set and bit 6 clear, so the preset is 7.
        /// </summary>
        public byte EQPreset()
        {
            return GetBits(6, 3, 6);
        }

        public bool UsePresetBoolean()
        {
            return UsePreset() > 0;
        }

        /// <summary>
        /// Bit 7 of symbol 6, returned as 0 or 1; UsePresetBoolean turns 1 into true.
        /// </summary>
        public byte UsePreset()
        {
            return GetBit(6, 7);
        }
    }

    /// <summary>
    /// Index arguments of GetBit, GetBits, SetBit and Verify count symbols after the header, so
    /// index 0 means RawData[1].
    /// </summary>
    public abstract class PCIEPacket
    {
        // Returns every rate the PCIE protocol supports
        public static readonly double[] AllDataRates = new[] { 2.5e9, 5e9, 8e9, 16e9 };

        // Returns the string of the packet type ("TS1", "SKIP", "EIEOS", etc.)
        public abstract string PacketType { get; }

        // Returns a dictionary of packet parameters 
        public abstract IDictionary<string, string> PacketDetails { get; }

        // Checks whether the packet matches the protocol spec.
        public abstract bool VerifyPacket();

        // Null packet data
        private IList<byte> _RawData = null;

        // Byte [0] of packet data
        public byte Header { get { return RawData[0]; } }

        // Raw packet data, which includes the header and 15 packet symbols
        public IList<byte> RawData { get
            {
                // An UnknownPacket built from a line without exactly one colon holds null here, so
                // reading Header, PacketData or RawData on it throws.
                if (_RawData == null)
                    throw new NullReferenceException("Packet is not initialized");
                return _RawData;
            } private set { _RawData = value; }
        }

        // Packet symbols, which excludes the header
        public IList<byte> PacketData { get { return RawData.Skip(1).ToList(); } }

        // Acquisition timestamp of when this packet was parsed
        public double AcquisitionTime { get; private set; }
        /// <summary>
        /// Rate passed in by the factory: 16e9 under "Gen4_16G", otherwise 8e9.
        /// </summary>
        public double DataRate { get; private set; }
        // This packet must be initialized with byte data
        public PCIEPacket(IList<byte> bytes, double acquisitionTime, double dataRate)
        {
            // All three values are assigned before VerifyPacket runs, because that virtual call
            // executes the subclass override, which reads RawData. At that point, subclass fields
            // with initializers are already set, but subclass constructor bodies have not run.
            RawData = bytes;
            AcquisitionTime = acquisitionTime;
            DataRate = dataRate;

            // Must be a valid packet
            if(!VerifyPacket())
            {
                throw new ProtocolException("Error verifying packet data");
            }
        }

        // Starting at the specified index, run through packets until the first in which a packet is no identical to this one
        public int Repetitions(IList<PCIEPacket> packets, int startIndex = 0)
        {
            // Counts from startIndex while each packet has the same raw bytes as this one.
            // Example: for [A, A, B, A], with this packet equal to A, startIndex 0 gives 2 and
            // startIndex 3 gives 1; a startIndex past the end gives 0.
            return packets.Skip(startIndex).TakeWhile(p => Equals(p)).Count();
        }

        // Check if this packet is identical to the specified packet
        public bool Equals(PCIEPacket packet)
        {
            // Compares byte by byte in order, so the two packets must also have equal length. This
            // overload is the one the lambda in Repetitions binds to.
            return RawData.SequenceEqual(packet.RawData);
        }

        // Get the packet bit, where index refers to the byte and bit refers to the location in the byte
        public byte GetBit(int index, int bit)
        {
            // Shifts the symbol right by bit and keeps the lowest bit, so the result is 0 or 1.
            return (byte)((PacketData[index] >> bit) & 0x01);
        }

        /// <summary>
        /// Collects bits startBit through stopBit inclusive and packs them from bit 0 upward, so
        /// GetBits(6, 3, 6) yields a value from 0 to 15. If startBit is greater than stopBit the
        /// loop does not run and 0 is returned.
        /// </summary>
        public byte GetBits(int index, int startBit, int stopBit)
        {
            byte outByte = 0;
            for (int i = startBit; i <= stopBit; ++i)
                outByte |= (byte)(GetBit(index, i) << (i - startBit));
            return outByte;
        }

        // Sets a bit at the specified index and bit location
        public void SetBit(int index, int bit, int val)
        {
            // Adds 1 to index to skip the header, so it addresses the same symbol as GetBit. The
            // bit is ORed in, so a val of 0 leaves a set bit unchanged. The write goes to the
            // stored list, not to a PacketData copy.
            RawData[index + 1] |= (byte)((val & 0x01) << bit);
        }

        // Verifies the byte at the index location matchese the specified byte
        protected bool Verify(int index, byte b)
        {
            // PacketData builds a new list on each read, so each Verify call copies the symbols.
            return PacketData[index] == b;
        }
    }

    public class PCIEPacketFactory
    {
        // Factory method to create packets of the appropriate inherited subclass based on the packet type. Returns an
        // UnknownPacket if the packet is not recognized as a valid type.
        public static PCIEPacket CreatePacket(string rawString)
        {
            // The rate comes from the application property, not from the line: 16e9 only for
            // "Gen4_16G", otherwise 8e9.
            double dataRate = 8e9;
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                dataRate = 16e9;
            }

            var arr = rawString.Split(':');
            // A line that does not split into exactly two parts at ':' yields an UnknownPacket
            // with null bytes and time -9e36.
            if (!(arr.Count() == 2))
                return new UnknownPacket(null, -9e36, dataRate);
        
            Debug.WriteLine(rawString);
            // This Double.Parse and the byte.Parse calls below sit outside the try block, so a bad
            // number throws to the caller instead of producing an UnknownPacket.
            double time = Double.Parse(arr[0]);
            var data = arr[1];

            char[] trimChar = { ' ', '[', ']' };
            char[] trimColonChar = { '\'' };
            // The type is the first comma-separated token, with spaces, brackets and single quotes
            // trimmed. The symbols are every later token parsed as a decimal byte, header first.
            // Example: "2.0:[TS1, 1, 30]" gives time 2.0, type "TS1" and symbols [1, 30].
            var packetType = data.Trim(trimChar).Split(',').First().Trim(trimChar).Trim(trimColonChar);
            var packetSymbols = string.Join("", data.Skip(data.IndexOf(',') + 1)).Trim(trimChar).Split(',').Select(b => byte.Parse(b.Trim(trimColonChar))).ToList();

            try
            {
                // Matching ignores case and accepts both "skp" and "skip". An unmatched type, or
                // any exception from a constructor such as a failed check or an index out of
                // range, ends in an UnknownPacket with the same symbols.
                switch (packetType.ToLowerInvariant())
                {
                    case "ts1":
                        return new OrderedSetTS1(packetSymbols, time, dataRate);
                    case "eieos":
                        return new OrderedSetEIEOS(packetSymbols, time, dataRate);
                    case "skp":
                    case "skip":
                        return new OrderedSetSkip(packetSymbols, time, dataRate);
                }
            }
            catch
            { }
            return new UnknownPacket(packetSymbols, time, dataRate);
        }
    }

    public class ProtocolException : Exception
    {
        /// <summary>
        /// The only constructor appends ": " plus the argument to "Invalid PCIE Packet", so the
        /// default empty argument still leaves a trailing ": ".
        /// </summary>
        public override string Message { get { return _Message; } }
        private string _Message = "Invalid PCIE Packet";

        public ProtocolException(string message = "")
        {
            _Message += string.Format(": {0}", message);
        }
    }

    // This class is *unverified* and provides a generic type of packet for unrecognized packet types
    public class UnknownPacket : PCIEPacket
    {
        public UnknownPacket(IList<byte> bytes, double acquisitionTime, double dataRate) : base(bytes, acquisitionTime, dataRate) { }

        public override string PacketType { get { return "Unknown"; } }
        /// <summary>
        /// This property has no initializer, so it returns null for unknown packets.
        /// </summary>
        public override IDictionary<string, string> PacketDetails { get; }

        /// <summary>
        /// Accepts any bytes, including null, which lets the factory build a fallback packet for
        /// lines it cannot match.
        /// </summary>
        public override bool VerifyPacket()
        {
            return true;
        }
    }
}
