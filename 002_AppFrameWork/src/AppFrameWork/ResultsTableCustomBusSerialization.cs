/*
 * Stores IBusElement rows in a chunked binary file. Rows gather in m_RowData; each full chunk of
 * m_ChunkLength rows is appended to the file, and its offset goes into a pointer slot. Slots are
 * grouped in blocks of PARTIAL_CHUNK_COUNT, and each block's last slot links to the next block.
 * GetBusElement and GetTableRow read from the in-memory chunk when it matches, and otherwise
 * reload the whole chunk through ReadResultFromFile. Each row's byte layout depends on Shape, so
 * Shape must be the same when writing and reading. SaveLastChunk writes the last partial chunk and
 * closes the writer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace AppFrameWork
{
    public class ResultsTableCustomBusSerialization : IResultsTable
    {
        private BusShape m_Shape = BusShape.RECTANGLE;
        private Host m_Host;
        private string m_Name;
        private FileStream fileStream = null;
        /// <summary>
        /// Offset of the pointer slot for the chunk about to be written by WriteChunkData.
        /// WriteResultIntoFile sets it before each write.
        /// </summary>
        private long m_WriteChunkDataPosOffset = 0;
        /// <summary>
        /// Offset of the newest block's link slot. Slot positions are counted back from it, and the
        /// next block's start is stored in it.
        /// </summary>
        private long m_PrevRefPos = 0;
        private long m_ChunkLength = 0;
        /// <summary>
        /// Count of chunks written so far. While rows are being added, this is also the number of
        /// the chunk being filled.
        /// </summary>
        private int m_ChunkIndex = 0;
        private int m_DataStart = 0;
        private long m_TotalRows = 0;
        /// <summary>
        /// Chunk held in m_RowData. GetBusElement reloads from the file only when a different chunk
        /// is requested.
        /// </summary>
        private int m_CurrentChunkIndex = 0;

 
        private string m_FileName = null;

        /// <summary>
        /// Slots per reference block; the last slot links to the next block.
        /// </summary>
        private int m_PARTIAL_CHUNK_COUNT = 0;
        private string m_RefFileName;
        private string m_DisplayName;
        private List<ResultsColumnMetaData> m_ColumsMetaData;
        private bool m_IsBusResult = false;
        protected int DATA_ELEMENT_LENGTH = 8;
        protected BinaryFormatter binFrmtr = null;
        protected BinaryWriter binWriter = null;
        protected List<IBusElement> m_RowData;
        /// <summary>
        /// Last StopIndex of each chunk, recorded only while IsBusResult is true. GetBusRowIndex
        /// searches it.
        /// </summary>
        List<double> m_StopIndexList;
        /// <summary>
        /// True only for the first block, which WriteChunkRef prefixes with ChunkLength.
        /// </summary>
        private bool IsFirstChunk = true;

        /// <summary>
        /// Rows per chunk. Both read and write offsets are computed from this field, so it must be
        /// nonzero and fixed once writing starts. The header copy in the file is not read back.
        /// </summary>
        public long ChunkLength
        {
            get { return m_ChunkLength; }
            set { m_ChunkLength = value; }
        }

        /// <summary>
        /// Slots per block. It is used in every offset calculation, so it must be nonzero and stay
        /// the same after the first write.
        /// </summary>
        public int PARTIAL_CHUNK_COUNT
        {
            get { return m_PARTIAL_CHUNK_COUNT; }
            set { m_PARTIAL_CHUNK_COUNT = value; }
        
        }
        public string RefFileName
        {
            get { return m_RefFileName; }
            set { m_RefFileName = value; }

        }

        public BusShape Shape { get { return m_Shape; } set { m_Shape = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string DisplayName { get { return m_DisplayName; } set { m_DisplayName = value; } }
        public List<ResultsColumnMetaData> ColumsMetaData { get { return m_ColumsMetaData; } set { m_ColumsMetaData = value; } }
        public bool AddColumnMetaData(ResultsColumnMetaData metaData)
        {
            m_ColumsMetaData.Add(metaData);
            return true;
        }
        public bool IsBusResult { get { return m_IsBusResult; } set { m_IsBusResult = value; } }

        /// <summary>
        /// Buffers the element, and when exactly m_ChunkLength rows are held, writes them as one
        /// chunk. The buffer is cleared only when WriteResultIntoFile returns true. With
        /// IsBusResult set, the filling row's StopIndex is recorded as the chunk's last.
        /// m_TotalRows counts buffered rows too.
        /// </summary>
        public bool AddRowData(IBusElement rowData)
        {
            m_RowData.Add(rowData);
            if (m_RowData.Count == m_ChunkLength)
            {
                if (WriteResultIntoFile())
                {
                    m_RowData.Clear();
                }
                if(IsBusResult)
                {
                    m_StopIndexList.Add(rowData.StopIndex);
                }
            }
            m_TotalRows++;
            return true;
        }
        /// <summary>
        /// Annotation rows are not kept by this table; these members and the ArrayList overloads
        /// below return constant values.
        /// </summary>
        public bool AddRowData(Annotation rowData)
        {
            return true;
        }
        public Annotation GetAnnotationRow(int index)
        {
            return null;
        }
        public bool AddRowData(ArrayList rowData)
        {
            return true;
        }
        public bool EditRowData(ArrayList rowData, int index)
        {
            return false;
        }
        /// <summary>
        /// Finds the first chunk whose last StopIndex is at least signalIndex and returns that
        /// chunk's first row number. With stops 500 and 1200 and 100000 rows per chunk, signalIndex
        /// 1000 gives 100000. With no match or an empty list, the result is 0.
        /// </summary>
        public long GetBusRowIndex(double signalIndex)
        {
            long rowIndex = 0;
            try
            {
                for (int i = 0; i < m_StopIndexList.Count; i++)
                {
                    if (signalIndex <= m_StopIndexList[i])
                    {
                        rowIndex = i * ChunkLength;
                        break;
                    }
                }
            }
            catch( Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : GetBusRowIndex() - ", ex);
            }
            return rowIndex;
        }
        /// <summary>
        /// Writes any buffered rows as a final, shorter chunk, then closes the writer even if
        /// nothing was buffered. No rows can be written afterwards. Since m_CurrentChunkIndex moves
        /// past the final chunk, later reads of it go to the file.
        /// </summary>
        public bool SaveLastChunk()
        {
            try
            {
                if (m_RowData.Count > 0)
                {
                    // The stop value is recorded before the write, so it is kept even if the write
                    // fails.
                    if(IsBusResult)
                    {
                        m_StopIndexList.Add(m_RowData[m_RowData.Count- 1].StopIndex);
                    }
                    if (WriteResultIntoFile())
                    {
                    }
                }
                CloseFile();
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : SaveLastChunk() - ", e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Locates the chunk's pointer slot, writes the chunk, then advances m_ChunkIndex and
        /// m_CurrentChunkIndex together. Chunk 0 and each multiple of PARTIAL_CHUNK_COUNT start a
        /// new block through WriteChunkRef; other chunks use WriteChunkData. Those two methods log
        /// their own exceptions and ignore Custom_Serialization's result, so a failed write still
        /// returns true here and the counters still advance.
        /// </summary>
        private bool WriteResultIntoFile()
        {
            try
            {
                int groupCount = 0;
                int remainCount = 0;
                if (m_ChunkIndex < m_PARTIAL_CHUNK_COUNT)
                {
                    // Within the first block, chunk k's slot is (PARTIAL_CHUNK_COUNT - k) slots
                    // before the link at 808. With 100 slots, chunk 1 is at 16 and chunk 50 is at
                    // 408. The value for chunk 0 is not used.
                    m_WriteChunkDataPosOffset = m_PrevRefPos - (m_PARTIAL_CHUNK_COUNT - m_ChunkIndex) * DATA_ELEMENT_LENGTH;
                }
                else
                {
                    groupCount = m_ChunkIndex / PARTIAL_CHUNK_COUNT;
                    remainCount = m_ChunkIndex % PARTIAL_CHUNK_COUNT;
                    // Remainder zero means this chunk begins a new block. WriteChunkRef writes
                    // that block's first slot directly.
                    if(remainCount == 0)
                    {
                        IsFirstChunk = false;
                        WriteChunkRef();
                        m_ChunkIndex++;
                        m_CurrentChunkIndex = m_ChunkIndex;
                        return true;
                    }
                    else
                    {
                        // Count-back inside a later block: if the block starts at B, its link is
                        // at B + 800, so remainder 2 maps to B + 16.
                        m_WriteChunkDataPosOffset = m_PrevRefPos - (PARTIAL_CHUNK_COUNT - remainCount) * DATA_ELEMENT_LENGTH;
                    }
                }
                if (m_ChunkIndex == 0)
                {
                    IsFirstChunk = true;
                    WriteChunkRef();
                }
                else
                {
                    WriteChunkData();
                }
                m_ChunkIndex++;
                m_CurrentChunkIndex = m_ChunkIndex;
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteDataIntoFile() - ", e);
                return false;
            }
            return true;
        }        
        /// <summary>
        /// Appends a reference block and then the buffered rows. The first block starts with
        /// ChunkLength at 0 and chunk 0's data offset at 8, followed by PARTIAL_CHUNK_COUNT zero
        /// slots, so the rows begin at 816. For a later block, the previous link slot first
        /// receives the current length L; the block then holds this chunk's data offset and the
        /// zero slots. Exceptions are logged and not rethrown.
        /// </summary>
        private void WriteChunkRef()
        {
            try
            {
                string folder = System.IO.Path.GetDirectoryName(m_FileName);
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                if (IsFirstChunk)
                {
                    binWriter.Write(m_ChunkLength);
                    // The header's 8 bytes plus m_DataStart (808) bytes of slots put the first
                    // rows at 816.
                    binWriter.Write((long)m_DataStart + DATA_ELEMENT_LENGTH);
                }
                else
                {
                    fileStream.Position = m_PrevRefPos;
                    // Length is read before anything is appended, so the link points at the block
                    // about to be written.
                    binWriter.Write(fileStream.Length);
                    fileStream.Position = fileStream.Length;
                    // Overwriting the link did not change Length, which is still L. A later block
                    // takes m_DataStart bytes, so its rows begin at L + m_DataStart.
                    binWriter.Write(m_DataStart + fileStream.Length);
                }
                for (int i = 0; i < PARTIAL_CHUNK_COUNT; i++)
                {
                    binWriter.Write((Int64)0);
                }
                // The last zero slot is this block's link; later slot offsets are counted back
                // from it.
                m_PrevRefPos = binWriter.BaseStream.Length - DATA_ELEMENT_LENGTH;
                Custom_Serialization();
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteChunkRef() - ", e);
            }

        }
        /// <summary>
        /// Writes the current end of file into the chosen slot, then seeks back to the end and
        /// appends the rows. Skipping that seek would write the rows over the slot table. Errors
        /// are logged only.
        /// </summary>
        private void WriteChunkData()
        {
            try
            {
                string folder = System.IO.Path.GetDirectoryName(m_FileName);
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                long writePos = fileStream.Length;
                fileStream.Position = m_WriteChunkDataPosOffset;
                binWriter.Write(writePos);
                fileStream.Position = writePos;
                Custom_Serialization();
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteChunkData() - ", e);
            }
        }
        /// <summary>
        /// Writes each row as StartIndex, StopIndex, Data_10BitValue, ColorIndex and
        /// Data_DeScrambledValue, plus IsRightDirected when Shape is PENTAGON. The read side takes
        /// these as double, double, Int32, byte, Int32 and an optional bool, so a row is 25 bytes,
        /// or 26 with PENTAGON. An override must change both methods together. A failure is logged
        /// and returns false, but the callers here do not check the result.
        /// </summary>
        public virtual bool Custom_Serialization()
        {
            bool IsSaved = true;
            try
            {
                for (int i = 0; i < m_RowData.Count; i++)
                {
                    binWriter.Write(m_RowData[i].StartIndex);
                    binWriter.Write(m_RowData[i].StopIndex);
                    binWriter.Write(m_RowData[i].Data_10BitValue);
                    binWriter.Write(m_RowData[i].ColorIndex);
                    binWriter.Write(m_RowData[i].Data_DeScrambledValue);
                    if(Shape == BusShape.PENTAGON)
                    {
                        binWriter.Write(m_RowData[i].IsRightDirected);
                    }
                }
            }
            catch (Exception e)
            {
                IsSaved = false;
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAResultsTable : CustomSerialization() -> ", e);
                return false;
            }
            return IsSaved;
        }
        /// <summary>
        /// Reads up to m_ChunkLength elements from the current position, and the Shape at read time
        /// decides whether the direction flag is read. When the stream ends early, as it does for
        /// the final partial chunk, the exception is logged and the elements read so far are
        /// returned.
        /// </summary>
        public virtual List<IBusElement> Custom_DeSerialization(BinaryReader objReader)
        {
            List<IBusElement> rows = new List<IBusElement>();
            try
            {
                for (int j = 0; j < m_ChunkLength; ++j)
                {
                    IBusElement row = new BusElement();
                    row.StartIndex = objReader.ReadDouble();
                    row.StopIndex = objReader.ReadDouble();
                    row.Data_10BitValue = objReader.ReadInt32();
                    row.ColorIndex = objReader.ReadByte();
                    row.Data_DeScrambledValue = objReader.ReadInt32();
                    if (Shape == BusShape.PENTAGON)
                    {
                        row.IsRightDirected = objReader.ReadBoolean();
                    }
                    rows.Add(row);
                }
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAResultsTable : Custom_DeSerialization() -> ", e);
            }
            return rows;
        }
        /// <summary>
        /// Closes the writer's stream and the writer; ReadResultFromFile opens its own stream, so
        /// reading still works afterwards.
        /// </summary>
        public bool CloseFile()
        {
            try
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (binWriter != null)
                {
                    binWriter.Close();
                }
                return true;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : CloseFile() - ", e);
                return false;
            }
        }
        /// <summary>
        /// Replaces m_RowData with chunk index read from the file. The chunk's slot is computed
        /// directly in the first block or reached by following block links; the 8-byte value there
        /// is the offset of the rows. An index past m_ChunkIndex is only logged and returns true
        /// with the buffer unchanged. A missing file or any exception returns false.
        /// </summary>
        public bool ReadResultFromFile(int index)
        {
            // These locals shadow the writer field, so closing them does not close the writer.
            // FileShare.ReadWrite lets this read stream open while the writer's handle is still
            // open.
            FileStream fileStream = null;
            BinaryReader objReader = null;
            BinaryFormatter objFormatter = null;
            try
            {
                if (index <= m_ChunkIndex)
                {
                    long currentChunkPosition = 0;
                    if (index >= PARTIAL_CHUNK_COUNT)
                    {
                        // With 100 slots, chunk 130 is group 1, slot 30. The link read at
                        // m_DataStart already gives group 1's block start, so the loop below does
                        // not run.
                        int groupIndex = index / PARTIAL_CHUNK_COUNT;
                        int remainIndex = index % PARTIAL_CHUNK_COUNT;
                        fileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        objReader = new BinaryReader(fileStream);
                        fileStream.Position = m_DataStart;
                        long currentRefPos = objReader.ReadInt64();
                        long refDataPos = currentRefPos;
                        // Each pass reads the link found PARTIAL_CHUNK_COUNT slots into the
                        // current block, moving one block further; group g needs g - 1 passes.
                        for (int i = 2; i <= groupIndex; i++)
                        {
                            fileStream.Position = refDataPos + (PARTIAL_CHUNK_COUNT * DATA_ELEMENT_LENGTH);
                            refDataPos = objReader.ReadInt64();
                        }
                        currentChunkPosition = refDataPos + remainIndex * DATA_ELEMENT_LENGTH;
                        objReader.Close();
                        fileStream.Close();
                    }
                    else
                    {
                        // First-block slots follow the 8-byte header at 8 + 8k, so chunk 5's slot
                        // is at 48.
                        currentChunkPosition = index * DATA_ELEMENT_LENGTH + DATA_ELEMENT_LENGTH;
                    }
                    if (File.Exists(m_FileName))
                    {
                        fileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        objReader = new BinaryReader(fileStream);
                        fileStream.Position = currentChunkPosition;

                        // The slot value is the file offset where the chunk's rows start.
                        long currentDataPos = objReader.ReadInt64();


                        fileStream.Position = currentDataPos;
                        m_RowData = Custom_DeSerialization(objReader);
                        objReader.Close();
                        fileStream.Close();
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : ReadDataFromFile() - Index = " + index.ToString());
                }
            }
            catch (Exception e)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : ReadDataFromFile() - ", e);
                return false;
            }
            return true;
        }
        public long GetTotalRows()
        {
            return m_TotalRows;
        }
        /// <summary>
        /// Maps index to chunk index / m_ChunkLength and its offset within that chunk. With 100000
        /// rows per chunk, index 123456 is row 23456 of chunk 1. An index at or past m_TotalRows, a
        /// failed load or an exception gives null.
        /// </summary>
        public IBusElement GetBusElement(int index)
        {
            try
            {
                if (index < m_TotalRows)
                {
                    int chunkNo = (int)(index / m_ChunkLength);
                    // A file read happens only for a chunk other than the buffered one; during
                    // writing the buffered chunk is the one being filled.
                    if (chunkNo != m_CurrentChunkIndex)
                    {
                        if (!ReadResultFromFile(chunkNo))
                        {
                            return null;
                        }
                        m_CurrentChunkIndex = chunkNo;
                        return (IBusElement)m_RowData[(int)(index - (m_CurrentChunkIndex * m_ChunkLength))];
                    }
                    else
                    {
                        return (IBusElement)m_RowData[(int)(index - (m_CurrentChunkIndex * m_ChunkLength))];
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable : GetRow() - ", ex);
                return null;
            }
        }
        /// <summary>
        /// Returns seven items in order: row number, StartIndex, StopIndex, Data_10BitValue, Data,
        /// ColorIndex and Data_DeScrambledValue. When GetBusElement returns null, reading
        /// StartIndex throws, the exception is logged and null is returned.
        /// </summary>
        public ArrayList GetTableRow(int index)
        {
            ArrayList rowData = new ArrayList();
            try
            {
                IBusElement element = GetBusElement(index);
                rowData.Add(index);
                rowData.Add(element.StartIndex);
                rowData.Add(element.StopIndex);
                rowData.Add(element.Data_10BitValue);
                rowData.Add(element.Data);
                rowData.Add(element.ColorIndex);
                rowData.Add(element.Data_DeScrambledValue);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable : GetRow() - ", ex);
                return null;
            }
            return rowData;
        }


        /// <summary>
        /// SerializeData and LoadData do nothing and return true.
        /// </summary>
        private bool SerializeData()
        {
            return true;
        }
        private bool LoadData(int index)
        {
            return true;
        }

        /// <summary>
        /// Sets 100 slots per block and 100000 rows per chunk, so m_DataStart is 100 * 8 + 8 = 808,
        /// the size of every later block. Any existing file with the same name is replaced. The
        /// assembly resolver below is not attached anywhere in this class.
        /// </summary>
        public ResultsTableCustomBusSerialization(string name ,string dispName ,Host hostInstance)
        {
            try
            {
                IsBusResult = false;
                m_StopIndexList = new List<double>();
                m_Host = hostInstance;
                
                m_Name = name;
                m_DisplayName = dispName;
                // With ROUNDED_RECTANGLE the direction flag is not stored. A caller that needs
                // PENTAGON rows must set Shape before the first chunk is written and keep it for
                // reads.
                Shape = BusShape.ROUNDED_RECTANGLE;
                m_RowData = new List<IBusElement>();
                // No separator is inserted, so AppDataFolder must end with one.
                m_FileName = m_Host.ModuleManager.ActiveModule.AppDataFolder + "AppData\\" + Name + ".bin";
                m_RefFileName = m_Host.ModuleManager.ActiveModule.AppDataFolder + "AppData\\" + Name + "Ref.bin";
                m_PARTIAL_CHUNK_COUNT = 100;
                m_ChunkLength = 100000;
                m_ChunkIndex = 0;
                m_DataStart = (m_PARTIAL_CHUNK_COUNT * DATA_ELEMENT_LENGTH) + 8;
                m_TotalRows = 0;
                m_CurrentChunkIndex = 0;
                m_WriteChunkDataPosOffset = 0;
                m_PrevRefPos = 0;
                IsFirstChunk = true;
                m_ColumsMetaData = new List<ResultsColumnMetaData>();
                CreateFile();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable() : ", ex);
            }
        }
        /// <summary>
        /// Matches the requested simple name, the part before the first comma, against each loaded
        /// assembly and returns the first match regardless of version, culture or key. If none
        /// matches, it returns null.
        /// </summary>
        public Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly objDll = null;
            try
            {
                string findAssemblyName = args.Name.Split(',')[0];
                Assembly[] allAssemblies = System.AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in allAssemblies)
                {

                    if (findAssemblyName == assembly.FullName.Split(',')[0])
                    {
                        objDll = assembly;
                        break;
                    }
                }
                return objDll;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BRIVATRAResultsTable() : CurrentDomain_AssemblyResolve()", ex);
                return objDll;
            }
        }
        /// <summary>
        /// Closes any earlier writer and reopens the file with FileMode.Create, truncating existing
        /// contents. Only write access is requested because reads use separate streams.
        /// </summary>
        public bool CreateFile()
        {
            try
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (binWriter != null)
                {
                    binWriter.Close();
                }
                fileStream = new FileStream(m_FileName, FileMode.Create, FileAccess.Write);
                binWriter = new BinaryWriter(fileStream);
                return true;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BRIVATRAResultsTable() : CreateFile()", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true without changing any rows; RemoveAll and RemoveRowData below behave the
        /// same way.
        /// </summary>
        public bool Interchange(int index1, int index2)
        {
            return true;
        }

        public bool RemoveAll(ArrayList rowData)
        {
            return true;
        }
        public bool RemoveRowData(ArrayList rowData, int index)
        {
            return true;
        }
    }
}
