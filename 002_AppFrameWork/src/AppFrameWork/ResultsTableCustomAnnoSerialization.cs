/*
 * Stores Annotation rows in a chunked binary file. Rows collect in m_RowData until m_ChunkLength
 * of them arrive; WriteResultIntoFile then appends them as one chunk and records the chunk's file
 * offset in a pointer slot. Slots come in blocks of PARTIAL_CHUNK_COUNT, and the last slot of each
 * block links to the next block, so finding chunk n means following n / PARTIAL_CHUNK_COUNT links.
 * GetAnnotationRow serves rows from memory when they belong to the buffered chunk, and otherwise
 * reloads that whole chunk through ReadResultFromFile, replacing the buffer. SaveLastChunk writes
 * the final partial chunk and closes the writer. The IBusElement and ArrayList members return
 * constant values and never touch the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace AppFrameWork
{
    public class ResultsTableCustomAnnoSerialization : IResultsTable
    {
        private BusShape m_Shape = BusShape.RECTANGLE;
        private Host m_Host;
        private string m_Name;
        private FileStream fileStream = null;
        /// <summary>
        /// File offset of the pointer slot that WriteChunkData fills for the chunk being written.
        /// WriteResultIntoFile recomputes it just before each write.
        /// </summary>
        private long m_WriteChunkDataPosOffset = 0;
        /// <summary>
        /// Offset of the link slot at the end of the newest reference block. New slot offsets are
        /// counted back from it, and the start of the next block is written into it.
        /// </summary>
        private long m_PrevRefPos = 0;
        private long m_ChunkLength = 0;
        /// <summary>
        /// Number of chunks written so far. While rows are being added, this is also the number of
        /// the chunk being filled in m_RowData.
        /// </summary>
        private int m_ChunkIndex = 0;
        private int m_DataStart = 0;
        private long m_TotalRows = 0;
        /// <summary>
        /// Chunk whose rows m_RowData currently holds. GetAnnotationRow goes to the file only when
        /// the requested chunk differs from this one.
        /// </summary>
        private int m_CurrentChunkIndex = 0;

 
        private string m_FileName = null;

        /// <summary>
        /// Number of 8-byte slots in one reference block, with the last slot serving as the link to
        /// the next block.
        /// </summary>
        private int m_PARTIAL_CHUNK_COUNT = 0;
        private string m_RefFileName;
        private string m_DisplayName;
        private List<ResultsColumnMetaData> m_ColumsMetaData;
        private bool m_IsBusResult = false;
        protected int DATA_ELEMENT_LENGTH = 8;
        protected BinaryFormatter binFrmtr = null;
        protected BinaryWriter binWriter = null;
        protected List<Annotation> m_RowData;
        /// <summary>
        /// Last StopIndex of each chunk, recorded only while IsBusResult is true. GetBusRowIndex
        /// searches this list.
        /// </summary>
        List<double> m_StopIndexList;
        /// <summary>
        /// Selects the header layout in WriteChunkRef. It is true only for the first block, which
        /// also carries ChunkLength.
        /// </summary>
        private bool IsFirstChunk = true;

        /// <summary>
        /// Rows per chunk. Reads and writes both compute offsets from this field, so it must be
        /// nonzero and must not change after the first chunk is written. The copy stored in the
        /// file header is never read back.
        /// </summary>
        public long ChunkLength
        {
            get { return m_ChunkLength; }
            set { m_ChunkLength = value; }
        }

        /// <summary>
        /// Slots per reference block. Like ChunkLength, it drives every offset calculation, so it
        /// must be nonzero and stay fixed once writing starts.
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
        /// Returns true without storing anything. This table keeps only Annotation rows.
        /// </summary>
        public bool AddRowData(IBusElement rowData)
        {
            return true;
        }
        /// <summary>
        /// Adds the row to the buffer, and when the buffer holds exactly m_ChunkLength rows, writes
        /// it out as one chunk. The buffer is cleared only if that write succeeds; when IsBusResult
        /// is set, the chunk's last StopIndex is recorded either way. m_TotalRows counts every row
        /// passed in, including rows still in the unwritten buffer.
        /// </summary>
        public bool AddRowData(Annotation rowData)
        {
            m_RowData.Add(rowData);
            if (m_RowData.Count == m_ChunkLength)
            {
                if(WriteResultIntoFile())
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
        /// Splits a row number into a chunk (index / m_ChunkLength) and an offset within that
        /// chunk. With 100000 rows per chunk, index 250000 is row 50000 of chunk 2. An index at or
        /// past m_TotalRows, a failed chunk load or any exception returns null.
        /// </summary>
        public Annotation GetAnnotationRow(int index)
        {
            try
            {
                if (index < m_TotalRows)
                {
                    int chunkNo = (int)(index / m_ChunkLength);
                    // A file read happens only when the requested chunk is not the buffered one.
                    // While rows are being written, the buffered chunk is the one still being
                    // filled.
                    if (chunkNo != m_CurrentChunkIndex)
                    {
                        if (!ReadResultFromFile(chunkNo))
                        {
                            return null;
                        }
                        m_CurrentChunkIndex = chunkNo;
                        return (Annotation)m_RowData[(int)(index - (m_CurrentChunkIndex * m_ChunkLength))];
                    }
                    else
                    {
                        return (Annotation)m_RowData[(int)(index - (m_CurrentChunkIndex * m_ChunkLength))];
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
        /// The ArrayList overloads ignore their input: AddRowData reports true and EditRowData
        /// reports false.
        /// </summary>
        public bool AddRowData(ArrayList rowData)
        {
            return true;
        }
        public bool EditRowData(ArrayList rowData, int index)
        {
            return false;
        }
        /// <summary>
        /// Returns the first row of the first chunk whose last StopIndex is at least signalIndex.
        /// Example: stop values 500 and 1200 with 100000 rows per chunk; signalIndex 800 fails at i
        /// = 0, matches at i = 1, and gives 100000. An empty list or a signalIndex past every chunk
        /// gives 0.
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
        /// Writes the partly filled last chunk, if any rows are buffered, then closes the writer.
        /// After this call no more rows can be written. The buffer is not cleared, but
        /// m_CurrentChunkIndex has moved past it, so later reads of that chunk come from the file.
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
        /// Finds the current chunk's pointer slot, writes the chunk, then advances m_ChunkIndex and
        /// m_CurrentChunkIndex together. Chunk 0, and every chunk whose number is a multiple of
        /// PARTIAL_CHUNK_COUNT, opens a new reference block through WriteChunkRef; all other chunks
        /// fill a slot through WriteChunkData. An exception from either is logged and returned as
        /// false, and the counters stay unchanged.
        /// </summary>
        private bool WriteResultIntoFile()
        {
            try
            {
                int groupCount = 0;
                int remainCount = 0;
                if (m_ChunkIndex < m_PARTIAL_CHUNK_COUNT)
                {
                    // In the first block, chunk k's slot lies (PARTIAL_CHUNK_COUNT - k) slots
                    // before the link slot. With 100 slots and the link at 808, chunk 1 maps to 16
                    // and chunk 99 maps to 800. For chunk 0 the value is computed but not used.
                    m_WriteChunkDataPosOffset = m_PrevRefPos - (m_PARTIAL_CHUNK_COUNT - m_ChunkIndex) * DATA_ELEMENT_LENGTH;
                }
                else
                {
                    groupCount = m_ChunkIndex / PARTIAL_CHUNK_COUNT;
                    remainCount = m_ChunkIndex % PARTIAL_CHUNK_COUNT;
                    // A remainder of zero means this chunk opens a new block. WriteChunkRef fills
                    // the first slot of that block itself.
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
                        // The same count-back inside a later block. If the block starts at B, its
                        // link slot is B + 800, so remainder 1 maps to B + 8.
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
        /// Appends a reference block and then the buffered rows. The first block is the file
        /// header: ChunkLength at 0, chunk 0's data offset at 8, then PARTIAL_CHUNK_COUNT zeroed
        /// slots, so with 100 slots the rows begin at 816. For a later block, the current length L
        /// is first stored in the previous link slot; the block then holds its chunk's data offset
        /// followed by the zeroed slots. Errors are logged and rethrown, so WriteResultIntoFile
        /// reports them.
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
                    // The rows start after the 8-byte length header plus m_DataStart bytes of
                    // slots: 8 + 808 = 816.
                    binWriter.Write((long)m_DataStart + DATA_ELEMENT_LENGTH);
                }
                else
                {
                    fileStream.Position = m_PrevRefPos;
                    // Links the previous block to the new one. Length is read here before anything
                    // is appended, so the value stored is the new block's start.
                    binWriter.Write(fileStream.Length);
                    fileStream.Position = fileStream.Length;
                    // Length is still L, because the write above replaced existing bytes. A later
                    // block is m_DataStart bytes long (one slot plus PARTIAL_CHUNK_COUNT slots),
                    // so its rows start at L + m_DataStart.
                    binWriter.Write(m_DataStart + fileStream.Length);
                }
                for (int i = 0; i < PARTIAL_CHUNK_COUNT; i++)
                {
                    binWriter.Write((Int64)0);
                }
                // The last zeroed slot becomes the link slot for the next block, and later slot
                // offsets are counted back from it.
                m_PrevRefPos = binWriter.BaseStream.Length - DATA_ELEMENT_LENGTH;
                if (!Custom_Serialization())
                    throw new IOException("Chunk rows could not be written.");
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteChunkRef() - ", e);
                throw;
            }

        }
        /// <summary>
        /// Stores the current end of the file in the slot chosen by WriteResultIntoFile, then
        /// appends the rows at that end. The position must be moved back to the end before
        /// serializing; otherwise the rows would overwrite the slot table.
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
                if (!Custom_Serialization())
                    throw new IOException("Chunk rows could not be written.");
            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteChunkData() - ", e);
                throw;
            }
        }
        /// <summary>
        /// Writes each row as StartIndex, StopIndex, AnnoValue and AnnoCount, with no row count or
        /// separators. Custom_DeSerialization reads these back as double, double, UInt64 and byte,
        /// which is 25 bytes per row, so an override must change both methods together. A failing
        /// write is logged and returns false, possibly after part of the chunk has been written.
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
                    binWriter.Write(m_RowData[i].AnnoValue);
                    binWriter.Write(m_RowData[i].AnnoCount);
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
        /// Reads up to m_ChunkLength rows from the reader's current position. If the stream ends
        /// first, as it does for a final partial chunk, the read throws; the exception is logged
        /// and the rows read so far are returned.
        /// </summary>
        public virtual List<Annotation> Custom_DeSerialization(BinaryReader objReader)
        {
            List<Annotation> rows = new List<Annotation>();
            try
            {
                for (int j = 0; j < m_ChunkLength; ++j)
                {
                    Annotation row = new Annotation();
                    row.StartIndex = objReader.ReadDouble();
                    row.StopIndex = objReader.ReadDouble();
                    row.AnnoValue = objReader.ReadUInt64();
                    row.AnnoCount = objReader.ReadByte();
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
        /// Closes the writer's stream and the writer, and removes the assembly resolver the
        /// constructor added. Reads still work afterwards because ReadResultFromFile opens its own
        /// stream.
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
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
                return true;

            }
            catch (Exception e)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : CloseFile() - ", e);
                return false;
            }
        }
        /// <summary>
        /// Loads chunk index into m_RowData, replacing the buffer. The chunk's slot is located
        /// directly in the first block or by following links for later blocks, and the value in
        /// that slot is the offset of the chunk's rows. An index beyond m_ChunkIndex is only
        /// logged: the method returns true and leaves m_RowData as it was. A missing file or any
        /// exception returns false.
        /// </summary>
        public bool ReadResultFromFile(int index)
        {
            // These locals shadow the writer field, so closing them leaves the writer open.
            // Opening with FileShare.ReadWrite lets this read-only stream coexist with the
            // writer's open handle.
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
                        // Example with 100 slots: chunk 250 is group 2, slot 50. The link stored
                        // at m_DataStart gives the start of group 1, which is the second block.
                        int groupIndex = index / PARTIAL_CHUNK_COUNT;
                        int remainIndex = index % PARTIAL_CHUNK_COUNT;
                        fileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        objReader = new BinaryReader(fileStream);
                        fileStream.Position = m_DataStart;
                        long currentRefPos = objReader.ReadInt64();
                        long refDataPos = currentRefPos;
                        // Each pass follows one more link, found PARTIAL_CHUNK_COUNT slots into
                        // the current block. Group 1 needs no passes and group 2 needs one.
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
                        // In the first block, chunk k's slot comes after the length header at 8 +
                        // 8k, so chunk 3 is at 32.
                        currentChunkPosition = index * DATA_ELEMENT_LENGTH + DATA_ELEMENT_LENGTH;
                    }
                    if (File.Exists(m_FileName))
                    {
                        fileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        objReader = new BinaryReader(fileStream);
                        fileStream.Position = currentChunkPosition;

                        // The slot holds the file offset where the chunk's rows begin.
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
        /// GetBusElement and GetTableRow always return null in this table.
        /// </summary>
        public IBusElement GetBusElement(int index)
        {
            return null;
        }
        public ArrayList GetTableRow(int index)
        {
            return null;
        }


        private bool SerializeData()
        {
            return true;
        }
        private bool LoadData(int index)
        {
            return true;
        }

        /// <summary>
        /// Fixes the layout at 100 slots per block and 100000 rows per chunk, which makes
        /// m_DataStart 100 * 8 + 8 = 808. That is both the offset of the first block's link slot
        /// and the size of every later block. The data file is then created, replacing any existing
        /// file with the same name.
        /// </summary>
        public ResultsTableCustomAnnoSerialization(string name ,string dispName ,Host hostInstance)
        {
            try
            {
                // IsBusResult starts false, so callers must set it before adding rows if they need
                // GetBusRowIndex.
                IsBusResult = false;
                m_StopIndexList = new List<double>();
                m_Host = hostInstance;
                
                m_Name = name;
                m_DisplayName = dispName;
                Shape = BusShape.ROUNDED_RECTANGLE;
                m_RowData = new List<Annotation>();
                // The pieces are joined with no separator added, so AppDataFolder must already end
                // with one.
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
                // Registers the name-only assembly resolver for the whole AppDomain; CloseFile
                // removes it again.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable() : ", ex);
            }
        }
        /// <summary>
        /// Compares only the simple name (the text before the first comma) against each assembly
        /// already loaded in the AppDomain. It returns the first match whatever its version,
        /// culture or key, or null when none matches.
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
        /// Closes any earlier writer, then opens the data file with FileMode.Create, which
        /// truncates an existing file. Reads go through separate streams, so this stream is
        /// write-only.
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
        /// Returns true without changing anything; RemoveAll and RemoveRowData below do the same.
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
