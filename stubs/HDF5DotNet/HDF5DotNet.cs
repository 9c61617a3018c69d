// Stand-in for HDF5DotNet (the HDF Group's C++/CLI wrapper, Windows only): the members the Keysight
// .h5 waveform reader calls, each handed on to the system's HDF5 C library (Debian package
// libhdf5-103-1, libhdf5_serial.so.103; HDF5 1.10: hid_t 64-bit, hsize_t unsigned 64-bit).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace HDF5DotNet
{
    public class HDFException : Exception
    {
        public HDFException(string message) : base(message) { }
    }

    public class H5DopenException : HDFException
    {
        public H5DopenException(string message) : base(message) { }
    }

    public class H5GopenException : HDFException
    {
        public H5GopenException(string message) : base(message) { }
    }

    /// <summary>An HDF5 identifier (hid_t).</summary>
    public class H5Id
    {
        public long Id { get; private set; }

        internal H5Id(long id)
        {
            Id = id;
        }
    }

    public class H5ObjectWithAttributes : H5Id
    {
        internal H5ObjectWithAttributes(long id) : base(id) { }
    }

    public class H5LocId : H5ObjectWithAttributes
    {
        internal H5LocId(long id) : base(id) { }
    }

    public class H5FileId : H5LocId
    {
        internal H5FileId(long id) : base(id) { }
    }

    public class H5GroupId : H5LocId
    {
        internal H5GroupId(long id) : base(id) { }
    }

    public class H5DataSetId : H5ObjectWithAttributes
    {
        internal H5DataSetId(long id) : base(id) { }
    }

    public class H5DataSpaceId : H5Id
    {
        internal H5DataSpaceId(long id) : base(id) { }
    }

    public class H5DataTypeId : H5Id
    {
        internal H5DataTypeId(long id) : base(id) { }
    }

    public class H5AttributeId : H5Id
    {
        internal H5AttributeId(long id) : base(id) { }
    }

    public class H5PropertyListId : H5Id
    {
        internal H5PropertyListId(long id) : base(id) { }

        public H5PropertyListId(H5P.Template template) : base(0) { }   // H5P_DEFAULT
    }

    /// <summary>Wraps the managed array a read fills.</summary>
    public class H5Array<Type>
    {
        internal readonly Type[] Data;

        public H5Array(Type[] data)
        {
            Data = data;
        }
    }

    public enum H5IndexType
    {
        CRT_ORDER = 1       // H5_INDEX_CRT_ORDER
    }

    public enum H5IterationOrder
    {
        INCREASING = 0      // H5_ITER_INC
    }

    public enum H5IterationResult
    {
        CONTINUE = 0
    }

    /// <summary>H5A_info_t of the attribute being visited.</summary>
    public class H5AttributeInfo
    {
        public bool creationOrderValid;
        public long creationOrder;
        public long dataSize;
    }

    public delegate H5IterationResult H5AIterateCallback(H5AttributeId attributeId, string attributeName, H5AttributeInfo info, object param);

    internal static class Native
    {
        const string Lib = "libhdf5_serial.so.103";

        [DllImport(Lib)] public static extern int H5open();
        [DllImport(Lib)] public static extern int H5Eset_auto2(long estack, IntPtr func, IntPtr clientData);
        [DllImport(Lib)] public static extern long H5Fopen(string name, uint flags, long fapl);
        [DllImport(Lib)] public static extern int H5Fclose(long file);
        [DllImport(Lib)] public static extern long H5Gopen2(long loc, string name, long gapl);
        [DllImport(Lib)] public static extern int H5Gclose(long group);
        [DllImport(Lib)] public static extern long H5Lget_name_by_idx(long loc, string groupName, int idxType, int order, ulong n, byte[] name, UIntPtr size, long lapl);
        [DllImport(Lib)] public static extern long H5Dopen2(long loc, string name, long dapl);
        [DllImport(Lib)] public static extern int H5Dclose(long dset);
        [DllImport(Lib)] public static extern long H5Dget_space(long dset);
        [DllImport(Lib)] public static extern long H5Dget_type(long dset);
        [DllImport(Lib)] public static extern long H5Dget_create_plist(long dset);
        [DllImport(Lib)] public static extern int H5Dread(long dset, long memType, long memSpace, long fileSpace, long xferPlist, IntPtr buf);
        [DllImport(Lib)] public static extern int H5Sget_simple_extent_ndims(long space);
        [DllImport(Lib)] public static extern int H5Sget_simple_extent_dims(long space, ulong[] dims, ulong[] maxDims);
        [DllImport(Lib)] public static extern long H5Screate_simple(int rank, ulong[] dims, ulong[] maxDims);
        [DllImport(Lib)] public static extern int H5Sselect_hyperslab(long space, int op, ulong[] start, ulong[] stride, ulong[] count, ulong[] block);
        [DllImport(Lib)] public static extern int H5Tget_class(long type);
        [DllImport(Lib)] public static extern UIntPtr H5Tget_size(long type);
        [DllImport(Lib)] public static extern int H5Tenum_nameof(long type, byte[] value, byte[] name, UIntPtr size);
        [DllImport(Lib)] public static extern long H5Tcopy(long type);
        [DllImport("libdl.so.2")] public static extern IntPtr dlopen(string file, int mode);
        [DllImport("libdl.so.2")] public static extern IntPtr dlsym(IntPtr handle, string name);
        [DllImport(Lib)] public static extern long H5Aopen(long obj, string name, long aapl);
        [DllImport(Lib)] public static extern int H5Aclose(long attr);
        [DllImport(Lib)] public static extern long H5Aget_type(long attr);
        [DllImport(Lib)] public static extern int H5Aread(long attr, long memType, IntPtr buf);

        [StructLayout(LayoutKind.Sequential)]
        public struct H5A_info_t
        {
            public int corder_valid;    // hbool_t (bool), padded to the next field
            public uint corder;
            public int cset;
            public ulong data_size;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int H5A_operator2_t(long location, IntPtr attrName, ref H5A_info_t info, IntPtr opData);

        [DllImport(Lib)] public static extern int H5Aiterate2(long obj, int idxType, int order, ref ulong idx, H5A_operator2_t op, IntPtr opData);

        public static long Check(long id, string what)
        {
            if (id < 0)
                throw new HDFException(what + " failed");
            return id;
        }

        /// <summary>Reads into the pinned managed array.</summary>
        public static int Pinned(Array data, Func<IntPtr, int> read)
        {
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return read(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }
    }

    public static class H5
    {
        public static int Open()
        {
            int status = Native.H5open();
            if (status < 0)
                throw new HDFException("H5open failed");
            Native.H5Eset_auto2(0, IntPtr.Zero, IntPtr.Zero);   // failures are reported as exceptions
            return status;
        }
    }

    public static class H5F
    {
        public enum OpenMode : uint
        {
            ACC_RDONLY = 0
        }

        public static H5FileId open(string filename, OpenMode flags)
        {
            return new H5FileId(Native.Check(Native.H5Fopen(filename, (uint)flags, 0), "H5Fopen " + filename));
        }

        public static int close(H5FileId fileId)
        {
            return (int)Native.Check(Native.H5Fclose(fileId.Id), "H5Fclose");
        }
    }

    public static class H5G
    {
        public static H5GroupId open(H5LocId groupOrFileId, string groupName)
        {
            long id = Native.H5Gopen2(groupOrFileId.Id, groupName, 0);
            if (id < 0)
                throw new H5GopenException("H5Gopen " + groupName + " failed");
            return new H5GroupId(id);
        }

        public static int close(H5GroupId groupId)
        {
            return (int)Native.Check(Native.H5Gclose(groupId.Id), "H5Gclose");
        }

        /// <summary>Name of the object at objectIndex in the group, in increasing name order.</summary>
        public static string getObjectNameByIndex(H5LocId groupOrFileId, ulong objectIndex)
        {
            long length = Native.Check(Native.H5Lget_name_by_idx(groupOrFileId.Id, ".", 0, 0, objectIndex, null, UIntPtr.Zero, 0), "H5Lget_name_by_idx");
            byte[] name = new byte[length + 1];
            Native.Check(Native.H5Lget_name_by_idx(groupOrFileId.Id, ".", 0, 0, objectIndex, name, (UIntPtr)name.Length, 0), "H5Lget_name_by_idx");
            return Encoding.UTF8.GetString(name, 0, (int)length);
        }
    }

    public static class H5D
    {
        public static H5DataSetId open(H5LocId groupOrFileId, string dataSetName)
        {
            long id = Native.H5Dopen2(groupOrFileId.Id, dataSetName, 0);
            if (id < 0)
                throw new H5DopenException("H5Dopen " + dataSetName + " failed");
            return new H5DataSetId(id);
        }

        public static int close(H5DataSetId dataSetId)
        {
            return (int)Native.Check(Native.H5Dclose(dataSetId.Id), "H5Dclose");
        }

        public static H5DataSpaceId getSpace(H5DataSetId dataSetId)
        {
            return new H5DataSpaceId(Native.Check(Native.H5Dget_space(dataSetId.Id), "H5Dget_space"));
        }

        public static H5DataTypeId getType(H5DataSetId dataSetId)
        {
            return new H5DataTypeId(Native.Check(Native.H5Dget_type(dataSetId.Id), "H5Dget_type"));
        }

        public static H5PropertyListId getCreatePropertyList(H5DataSetId dataSetId)
        {
            return new H5PropertyListId(Native.Check(Native.H5Dget_create_plist(dataSetId.Id), "H5Dget_create_plist"));
        }

        public static void read<Type>(H5DataSetId dataSetId, H5DataTypeId memType, H5DataSpaceId memSpace, H5DataSpaceId fileSpace, H5PropertyListId xferPropList, H5Array<Type> data)
        {
            Native.Check(Native.Pinned(data.Data, p => Native.H5Dread(dataSetId.Id, memType.Id, memSpace.Id, fileSpace.Id, xferPropList.Id, p)), "H5Dread");
        }
    }

    public static class H5S
    {
        public enum SelectOperator
        {
            SET = 0         // H5S_SELECT_SET
        }

        public static long[] getSimpleExtentDims(H5DataSpaceId spaceId)
        {
            int rank = (int)Native.Check(Native.H5Sget_simple_extent_ndims(spaceId.Id), "H5Sget_simple_extent_ndims");
            ulong[] dims = new ulong[rank];
            Native.Check(Native.H5Sget_simple_extent_dims(spaceId.Id, dims, null), "H5Sget_simple_extent_dims");
            return Array.ConvertAll(dims, d => (long)d);
        }

        public static H5DataSpaceId create_simple(int rank, long[] dims)
        {
            return new H5DataSpaceId(Native.Check(Native.H5Screate_simple(rank, Array.ConvertAll(dims, d => (ulong)d), null), "H5Screate_simple"));
        }

        public static void selectHyperslab(H5DataSpaceId spaceId, SelectOperator op, long[] start, long[] count)
        {
            Native.Check(Native.H5Sselect_hyperslab(spaceId.Id, (int)op, Array.ConvertAll(start, d => (ulong)d), null, Array.ConvertAll(count, d => (ulong)d), null), "H5Sselect_hyperslab");
        }
    }

    public static class H5P
    {
        public enum Template
        {
            DEFAULT
        }
    }

    public static class H5T
    {
        /// <summary>H5T_class_t; values are the library's.</summary>
        public enum H5TClass
        {
            INTEGER = 0,
            FLOAT = 1,
            STRING = 3
        }

        public enum H5Type
        {
            NATIVE_DOUBLE
        }

        /// <summary>A copy of the predefined type; the library keeps its id in the global
        /// H5T_NATIVE_DOUBLE_g, set by H5open.</summary>
        public static H5DataTypeId copy(H5Type type)
        {
            H5.Open();
            IntPtr global = Native.dlsym(Native.dlopen("libhdf5_serial.so.103", 1), "H5T_" + type + "_g");
            if (global == IntPtr.Zero)
                throw new HDFException("H5T_" + type + " not found");
            return new H5DataTypeId(Native.Check(Native.H5Tcopy(Marshal.ReadInt64(global)), "H5Tcopy"));
        }

        public static H5TClass getClass(H5DataTypeId typeId)
        {
            int c = Native.H5Tget_class(typeId.Id);
            if (c < 0)
                throw new HDFException("H5Tget_class failed");
            return (H5TClass)c;
        }

        public static int getSize(H5DataTypeId typeId)
        {
            int size = (int)(ulong)Native.H5Tget_size(typeId.Id);
            if (size == 0)
                throw new HDFException("H5Tget_size failed");
            return size;
        }

        /// <summary>Name of the enumeration member whose value is given; the value is taken as its
        /// first (least significant) byte, the rest zero.</summary>
        public static string enumNameOf(H5DataTypeId typeId, ref byte value)
        {
            byte[] buffer = new byte[Math.Max(getSize(typeId), 1)];
            buffer[0] = value;
            byte[] name = new byte[256];
            Native.Check(Native.H5Tenum_nameof(typeId.Id, buffer, name, (UIntPtr)name.Length), "H5Tenum_nameof");
            int end = Array.IndexOf(name, (byte)0);
            return Encoding.UTF8.GetString(name, 0, end < 0 ? name.Length : end);
        }
    }

    public static class H5A
    {
        public static H5DataTypeId getType(H5AttributeId attrId)
        {
            return new H5DataTypeId(Native.Check(Native.H5Aget_type(attrId.Id), "H5Aget_type"));
        }

        /// <summary>Reads the attribute; when the array is smaller than the attribute, the part
        /// that fits is copied.</summary>
        public static void read<Type>(H5AttributeId attrId, H5DataTypeId memTypeId, H5Array<Type> data)
        {
            int size = getSize(attrId, memTypeId);
            int have = Buffer.ByteLength(data.Data);
            if (size <= have)
            {
                Native.Check(Native.Pinned(data.Data, p => Native.H5Aread(attrId.Id, memTypeId.Id, p)), "H5Aread");
                return;
            }
            byte[] whole = new byte[size];
            Native.Check(Native.Pinned(whole, p => Native.H5Aread(attrId.Id, memTypeId.Id, p)), "H5Aread");
            Buffer.BlockCopy(whole, 0, data.Data, 0, have);
        }

        // Bytes H5Aread writes: element size times the number of elements of the attribute's space.
        [DllImport("libhdf5_serial.so.103")] static extern long H5Aget_space(long attr);
        [DllImport("libhdf5_serial.so.103")] static extern long H5Sget_simple_extent_npoints(long space);
        [DllImport("libhdf5_serial.so.103")] static extern int H5Sclose(long space);

        static int getSize(H5AttributeId attrId, H5DataTypeId memTypeId)
        {
            long space = Native.Check(H5Aget_space(attrId.Id), "H5Aget_space");
            try
            {
                return (int)(H5T.getSize(memTypeId) * Math.Max(H5Sget_simple_extent_npoints(space), 1));
            }
            finally
            {
                H5Sclose(space);
            }
        }

        /// <summary>Calls the callback for each attribute of the object, with the attribute opened.</summary>
        public static int iterate(H5ObjectWithAttributes objectId, H5IndexType indexType, H5IterationOrder order, ref long position, H5AIterateCallback callback, object param)
        {
            Exception failure = null;
            Native.H5A_operator2_t op = (long location, IntPtr attrName, ref Native.H5A_info_t info, IntPtr opData) =>
            {
                string name = Marshal.PtrToStringAnsi(attrName);
                long attr = Native.H5Aopen(location, name, 0);
                if (attr < 0)
                    return -1;
                try
                {
                    H5AttributeInfo managed = new H5AttributeInfo { creationOrderValid = (info.corder_valid & 0xFF) != 0, creationOrder = info.corder, dataSize = (long)info.data_size };
                    return (int)callback(new H5AttributeId(attr), name, managed, param);
                }
                catch (Exception e)
                {
                    failure = e;
                    return -1;
                }
                finally
                {
                    Native.H5Aclose(attr);
                }
            };
            ulong idx = (ulong)position;
            int status = Native.H5Aiterate2(objectId.Id, (int)indexType, (int)order, ref idx, op, IntPtr.Zero);
            GC.KeepAlive(op);
            position = (long)idx;
            if (failure != null)
                throw failure;
            if (status < 0)
                throw new HDFException("H5Aiterate2 failed");
            return status;
        }
    }
}
