using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace FenvoDex
{
    /// <summary>
    /// Result codes of the zlib inflate calls (values as in zlib.h).
    /// </summary>
    public enum eZResult
    {
        Z_OK = 0,
        Z_STREAM_END = 1,
        Z_STREAM_ERROR = -2,
        Z_DATA_ERROR = -3,
        Z_BUF_ERROR = -5
    }

    /// <summary>
    /// Flush values passed to inflate (values as in zlib.h).
    /// </summary>
    public enum eZFlushValue
    {
        Z_NO_FLUSH = 0,
        Z_FINISH = 4
    }

    /// <summary>
    /// The stream record of the zlib C API: the caller points next_in/next_out at pinned buffers
    /// and sets avail_in/avail_out; each inflate call advances them. state holds the inflater.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ZStream
    {
        public IntPtr next_in;
        public uint avail_in;
        public uint total_in;
        public IntPtr next_out;
        public uint avail_out;
        public uint total_out;
        public IntPtr msg;
        public IntPtr state;
    }

    /// <summary>
    /// inflate of the zlib C API over System.IO.Compression.DeflateStream (no native zlib
    /// library): strips the two-byte zlib header and inflates the deflate data behind it.
    /// Input the inflater has not taken yet is left in avail_in, as zlib leaves it, and is
    /// expected at the front of the next call's input.
    /// </summary>
    internal static class ZInflate
    {
        private class InflateState
        {
            public InputQueue Input = new InputQueue();
            public DeflateStream Inflater;
            public bool HeaderDone;
            public bool Finished;
            public int HeldBack;
        }

        /// <summary>
        /// The deflate data received so far; the inflater reads it from here.
        /// </summary>
        private class InputQueue : Stream
        {
            private readonly Queue<byte> m_Bytes = new Queue<byte>();
            public bool Starved;
            public int Count { get { return m_Bytes.Count; } }
            public void Append(byte[] data, int offset, int count)
            {
                for (int i = offset; i < offset + count; i++)
                {
                    m_Bytes.Enqueue(data[i]);
                }
            }
            public byte Take() { return m_Bytes.Dequeue(); }
            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = Math.Min(count, m_Bytes.Count);
                if (n == 0)
                {
                    Starved = true;
                }
                for (int i = 0; i < n; i++)
                {
                    buffer[offset + i] = m_Bytes.Dequeue();
                }
                return n;
            }
            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }

        private static InflateState GetState(ref ZStream sz)
        {
            if (sz.state == IntPtr.Zero)
            {
                return null;
            }
            return GCHandle.FromIntPtr(sz.state).Target as InflateState;
        }

        public static int Init(ref ZStream sz)
        {
            InflateState oState = new InflateState();
            oState.Inflater = new DeflateStream(oState.Input, CompressionMode.Decompress, true);
            sz.state = GCHandle.ToIntPtr(GCHandle.Alloc(oState));
            sz.total_in = 0;
            sz.total_out = 0;
            return (int)eZResult.Z_OK;
        }

        public static int Reset(ref ZStream sz)
        {
            End(ref sz);
            return Init(ref sz);
        }

        public static int End(ref ZStream sz)
        {
            InflateState oState = GetState(ref sz);
            if (oState == null)
            {
                return (int)eZResult.Z_STREAM_ERROR;
            }
            oState.Inflater.Dispose();
            GCHandle.FromIntPtr(sz.state).Free();
            sz.state = IntPtr.Zero;
            return (int)eZResult.Z_OK;
        }

        public static int Inflate(ref ZStream sz, int flush)
        {
            InflateState oState = GetState(ref sz);
            if (oState == null)
            {
                return (int)eZResult.Z_STREAM_ERROR;
            }
            int iAvailIn = (int)sz.avail_in;
            // The bytes left in avail_in by the previous call come back first; they are held already.
            int iSkip = Math.Min(oState.HeldBack, iAvailIn);
            if (iAvailIn > iSkip)
            {
                byte[] input = new byte[iAvailIn - iSkip];
                Marshal.Copy(IntPtr.Add(sz.next_in, iSkip), input, 0, input.Length);
                oState.Input.Append(input, 0, input.Length);
            }
            int iNewIn = iAvailIn - iSkip;

            int iProduced = 0;
            eZResult eResult = eZResult.Z_OK;
            try
            {
                if (!oState.HeaderDone && oState.Input.Count >= 2)
                {
                    int cmf = oState.Input.Take();
                    int flg = oState.Input.Take();
                    // zlib header: method 8 (deflate), check bits, no preset dictionary
                    if ((cmf & 0x0F) != 8 || ((cmf << 8) + flg) % 31 != 0 || (flg & 0x20) != 0)
                    {
                        return (int)eZResult.Z_DATA_ERROR;
                    }
                    oState.HeaderDone = true;
                }
                if (oState.HeaderDone && !oState.Finished && sz.avail_out > 0)
                {
                    byte[] output = new byte[sz.avail_out];
                    while (iProduced < output.Length)
                    {
                        oState.Input.Starved = false;
                        int n = oState.Inflater.Read(output, iProduced, output.Length - iProduced);
                        if (n <= 0)
                        {
                            oState.Finished = !oState.Input.Starved;
                            break;
                        }
                        iProduced += n;
                    }
                    Marshal.Copy(output, 0, sz.next_out, iProduced);
                }
            }
            catch (InvalidDataException)
            {
                return (int)eZResult.Z_DATA_ERROR;
            }

            // What the inflater has not read stays in avail_in. While output is still to come and
            // the inflater has read ahead all input, one byte is left there, so that the caller
            // (which stops when its input is used up) asks for the rest.
            int iLeft = oState.Finished ? 0 : oState.Input.Count;
            if (!oState.Finished && iLeft == 0 && iProduced == sz.avail_out && iAvailIn > 0)
            {
                iLeft = 1;
            }
            iLeft = Math.Min(iLeft, iAvailIn);
            if (oState.Finished)
            {
                eResult = eZResult.Z_STREAM_END;
            }
            else if (iProduced == 0 && iNewIn == 0)
            {
                eResult = eZResult.Z_BUF_ERROR;
            }
            oState.HeldBack = iLeft;

            sz.next_in = IntPtr.Add(sz.next_in, iAvailIn - iLeft);
            sz.total_in += (uint)(iAvailIn - iLeft);
            sz.avail_in = (uint)iLeft;
            sz.next_out = IntPtr.Add(sz.next_out, iProduced);
            sz.avail_out -= (uint)iProduced;
            sz.total_out += (uint)iProduced;
            return (int)eResult;
        }
    }
}
