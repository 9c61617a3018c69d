using System;
using System.Runtime.InteropServices;
namespace FenvoDex
{
    /// <summary>
    /// Wraps one zlib inflate stream; the stream is initialised for inflating in the constructor
    /// and must be released with EndZLib.
    /// </summary>
    public class ZLibStream
    {
        public ZStream zStream;
        public eZResult zlibError;

        // ZLIB1.dll is absent: inflate runs on the framework's DeflateStream (ZInflate).
        public static Int32 inflateInit_(ref ZStream sz, string vs, Int32 size) { return ZInflate.Init(ref sz); }

        public static Int32 inflate(ref ZStream sz, Int32 flush) { return ZInflate.Inflate(ref sz, flush); }

        public static Int32 inflateReset(ref ZStream sz) { return ZInflate.Reset(ref sz); }

        public static Int32 inflateEnd(ref ZStream sz) { return ZInflate.End(ref sz); }

        [DllImport("ZLIB1.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 deflateInit_(ref ZStream sz, Int32 level, string vs, Int32 size);

        [DllImport("ZLIB1.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 deflate(ref ZStream sz, Int32 flush);

        [DllImport("ZLIB1.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 deflateReset(ref ZStream sz);

        [DllImport("ZLIB1.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 deflateEnd(ref ZStream sz);

        public static long INFLATE_BUFFER_SIZE = 65536;

        char[] inflateBuffer = new char[INFLATE_BUFFER_SIZE];

        GCHandle outDataHandle;

        public ZLibStream()
        {
            this.zStream = new ZStream();
            this.zlibError = (eZResult)inflateInit_(ref this.zStream, "1.2.1", Marshal.SizeOf(zStream));
        }

        public void AssignOutDataArray(ref byte[] Data, Int64 iSize)
        {
            zStream.avail_out = (UInt32)iSize;
            GCHandle h;
            // The buffer is pinned so the native library can write to its address; the handle is
            // kept until the next output buffer is assigned or the stream is ended.
            if (outDataHandle.IsAllocated)
                outDataHandle.Free();
            h = GCHandle.Alloc(Data, GCHandleType.Pinned);
            outDataHandle = h;
            zStream.next_out = h.AddrOfPinnedObject();
        }

        public void EndZLib()
        {
            inflateEnd(ref this.zStream);
            if (outDataHandle.IsAllocated)
                outDataHandle.Free();
        }

        public void AddInArray(byte[] Data, Int64 iSize)
        {
            long DestLength = iSize;
            long Offset = 0;
            eZFlushValue eFlushValue = eZFlushValue.Z_NO_FLUSH;
            // Each pass inflates at most INFLATE_BUFFER_SIZE bytes of input; the loop ends as soon
            // as inflate returns anything but Z_OK.
            while (this.zlibError == eZResult.Z_OK)
            {
                // get more input
                if (zStream.avail_in == 0 || DestLength > 0)
                {
                    if (DestLength > 0)
                    {
                        // just to be safe not to assign more than INFLATE_BUFFER_SIZE to avail_in
                        long InputSize = Math.Min(INFLATE_BUFFER_SIZE, DestLength);
                        zStream.avail_in = (UInt32)InputSize;
                        byte[] InData = new byte[InputSize];
                        // Copying starts at the first byte of Data not yet consumed by inflate.
                        Array.Copy(Data, Offset, InData, 0, InputSize);
                        GCHandle h;
                        h = GCHandle.Alloc(InData, GCHandleType.Pinned);
                        zStream.next_in = h.AddrOfPinnedObject();

                        // Each pass allocates a fresh output buffer of iSize bytes and appends it
                        // to the shared waveform list before inflating into it.
                        byte[] OutData = new byte[iSize];
                        OfflineCapture.m_oWaveform.Add(OutData);
                        AssignOutDataArray(ref OutData, iSize);
                        this.zlibError = (eZResult)inflate(ref zStream, (int)eFlushValue);
                        h.Free();
                        // Whatever input of Data is still unconsumed decides whether another pass
                        // runs; zero ends the call.
                        long Consumed = InputSize - (long)zStream.avail_in;
                        Offset += Consumed;
                        DestLength -= Consumed;
                    }
                    else
                    {
                        // no further input data
                        eFlushValue = eZFlushValue.Z_FINISH;
                        return;
                    }
                }
            }
        }

    }

}
