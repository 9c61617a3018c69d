/*
 * Stores the rows of one named result table, keeping one chunk of rows in memory and writing each
 * full chunk to a binary file from which any row can be read back by number. AddRowData buffers
 * rows; every ChunkLength rows WriteResultIntoFile chooses the file slot for the chunk's position
 * and calls WriteChunkRef (a new reference block plus the data) or WriteChunkData (fill a slot,
 * then append the data). GetTableRow maps a row number to a chunk and, when that chunk is not the
 * one in memory, ReadResultFromFile follows the chain of reference blocks to find and deserialize
 * it. InitializeTable must run before any write, since it sets the layout values and opens the
 * file; SaveLastChunk writes the partial last chunk and closes the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Reflection;

namespace AppFrameWork
{
    public class ResultsTable : IResultsTable
    {
        protected Host m_Host;

        protected BusShape m_BusShape = BusShape.RECTANGLE;
        protected bool m_IsBusElement = false;

        /// <summary>
        /// When true, AddRowData and SaveLastChunk record each chunk's last StopIndex (row element
        /// 2) in m_StopIndexList for GetBusRowIndex.
        /// </summary>
        public bool IsBusResult
        {
            get
            {
                return m_IsBusElement;
            }
            set
            {
               m_IsBusElement = value;
            }
        }
        public BusShape Shape
        {   
            get
            {
                return m_BusShape;
            }
            set
            {
                 m_BusShape = value;
            }
        }

        protected string m_Name;
        /// <summary>
        /// Rows per chunk, 100000 after InitializeTable; GetTableRow divides row numbers by it, so
        /// it must be nonzero and must not change once chunks are written.
        /// </summary>
        public long ChunkLength
        {
            get { return m_ChunkLength; }
            set { m_ChunkLength = value; }
        }
        public int PARTIAL_CHUNK_COUNT
        {
            get { return m_PARTIAL_CHUNK_COUNT; }
            set { m_PARTIAL_CHUNK_COUNT = value; }
        }

        private string m_RefFileName;
        public string RefFileName
        {
            get { return m_RefFileName; }
            set { m_RefFileName = value; }
        }
        public string Name
        {
            get
            {
                return m_Name;

            }
            set
            {
                m_Name = value;
            }
        }

        protected string m_DisplayName;
        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
            }
        }

        protected List<ResultsColumnMetaData> m_ColumsMetaData;

        public List<ResultsColumnMetaData> ColumsMetaData
        {
            get
            {
                return m_ColumsMetaData;
            }
            set
            {
                m_ColumsMetaData = value;
            }
        }

        /// <summary>
        /// Rows of the chunk numbered m_CurrentChunkIndex; element 0 of each row is the row number
        /// that AddRowData put in front.
        /// </summary>
        protected List<ArrayList> m_RowData;
        /// <summary>
        /// One entry per written chunk, holding the StopIndex of its last row, so position i
        /// answers for rows i*ChunkLength onward.
        /// </summary>
        protected List<double> m_StopIndexList;

        /// <summary>
        /// File position of the slot that receives the next chunk's data position; set by
        /// WriteResultIntoFile and used by WriteChunkData.
        /// </summary>
        protected long m_WriteChunkDataPosOffset;
        /// <summary>
        /// Position of the last slot of the newest reference block, the slot that later receives
        /// the link to the next block.
        /// </summary>
        protected long m_PrevRefPos;

        #region For File Handling
        //Each Reference Contain Chunk Data Position and Number of partial references which is fixed to (m_PARTIAL_CHUNK_COUNT)
        //Each Chunk Contain Major Chunk Data (Stream of Data represting Type ArrayList) and Partial Chunk Reference to makes auto extend of file 
        //\TotalMajorChunk = m_TotalRowData / m_ChunkLength (e.g. TotalRecords = m_TotalRowData = 100000M and  Chunk Length = m_ChunkLength = 100000)
        //\Size of Ref = (2 + m_PARTIAL_CHUNK_COUNT) *  sizeof(Long)  = (2 + 100) * 8 = 816 Bytes 
        //The Structure of Binary File is
        //<ChunkLength(long)><DataPosition(long)><PartialChunkRef1(Long)>...<PartialChunkRef(m_PARTIAL_CHUNK_COUNT)> "Referrence of 1 Chunk" ...Repeated o File Only If Data Chunk exceed previous allocated size
        //<Actual Data><.......Stream....(m_ChunkLength)..> "Actual Chunk Data " ...Repeated o File

        protected long m_ChunkLength;
        /// <summary>
        /// Number of chunks written so far, which is also the index of the next chunk to write.
        /// </summary>
        protected int m_ChunkIndex;
        /// <summary>
        /// 808 after InitializeTable (100 slots plus one long): the link slot of the first block,
        /// and the distance from a later block's start to its data.
        /// </summary>
        protected int m_DataStart;
        protected long m_TotalRows;
        /// <summary>
        /// Set equal to m_ChunkIndex after each write, so between loads the buffer counts as the
        /// chunk being filled.
        /// </summary>
        protected int m_CurrentChunkIndex;
        protected string m_FileName;
        protected int m_PARTIAL_CHUNK_COUNT;
        protected int EIGHT_BYTE = sizeof(Int64);
        FileStream fileStream = null;
        BinaryFormatter binFrmtr = null;
        BinaryWriter binWriter = null;
        /// <summary>
        /// Selects the header form in WriteChunkRef: true writes the file's first block, false
        /// chains a new block.
        /// </summary>
        protected bool IsFirstChunk = true;


        #endregion EndRegion




        /// <summary>
        /// Name must be set before the paths are built from this.Name. The paths are joined by
        /// plain concatenation, so the folder string needs its own trailing separator.
        /// InitializeTable then recreates the data file, which truncates any file of the same name.
        /// </summary>
        public ResultsTable(string name,string dispName, Host hostInstance)
        {
            try
            {
                IsBusResult = false;
                m_Host = hostInstance;
                m_Name = name;
                m_DisplayName = dispName;
                m_ColumsMetaData = new List<ResultsColumnMetaData>();

                m_FileName = m_Host.ModuleManager.ActiveModule.AppDataFolder + "AppData\\" + this.Name + ".bin";
                m_RefFileName = m_Host.ModuleManager.ActiveModule.AppDataFolder + "AppData\\" + this.Name + "Ref.bin";
                InitializeTable();

               
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable() : ",ex);
            }
        }

        public Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly ass = null;

            try
            {
                string findingAssembly = args.Name.Split(',')[0];
                Assembly[] assl = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly a in assl)
                {
                    if (findingAssembly == a.FullName.Split(',')[0])
                    {
                        ass = a;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable : CurrentDomain_AssemblyResolve() : ",ex);
            }
          
            return ass;
        }

        public virtual bool AddColumnMetaData(ResultsColumnMetaData metaData)
        {
            m_ColumsMetaData.Add(metaData);
            return true;
        }

        /// <summary>
        /// An index of -1 means the last buffered row; an out-of-range index throws inside the try
        /// and gives false. m_TotalRows is not changed, unlike in RemoveRowData.
        /// </summary>
        public virtual bool RemoveRow(int index = -1)
        {
            try
            {
                if (index == -1)
                    index = m_RowData.Count - 1;
                m_RowData.RemoveAt(index);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// The row number is inserted at position 0 of the caller's own list. When the buffer
        /// reaches ChunkLength (the row numbered 99999 with the default length), the chunk is
        /// written, and the buffer is cleared only if that write succeeds.
        /// </summary>
        public virtual bool AddRowData(ArrayList rowData)
        {
            rowData.Insert(0, m_TotalRows);
            m_RowData.Add(rowData);
            if (m_RowData.Count == m_ChunkLength)
            {
                if (WriteResultIntoFile())
                {
                    m_RowData.Clear();
                }
                if (IsBusResult == true)
                {
                   // After the insert, element 2 is the caller's second value, the StopIndex that
                   // GetBusElement reads.
                   m_StopIndexList.Add((double)rowData[2]);
                }
            }
            m_TotalRows++;
            
            return true;
        }

        /// <summary>
        /// The index is taken within the rows now in memory. It is inserted into the caller's list
        /// before the bounds check, so that list changes even when no row is replaced, and the
        /// method returns true in every case.
        /// </summary>
        public virtual bool EditRowData(ArrayList rowData, int index)
        {
            // REPLACES THE CHUNK ROW
            try
            {
                rowData.Insert(0, index);
               
                if (index < m_RowData.Count)
                {
                    m_RowData.RemoveAt(index);
                    m_RowData.Insert(index, rowData);
                }
                else
                {
                    m_Host.WriteToDebugLogger(DebugModeType.STATUS, "AppFramework : EditRowData() -> Target row index is not in present chunk");
                }
            }
            catch(Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAFlashResultsTable : AddRowData() -> Internal Check1", ex);
            }

            return true;

        }

        //Adding Row Data for Annotation
        public bool AddRowData(Annotation rowData)
        {
            return true;
        }
        /// <summary>
        /// Get Annotation data at given row
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Annotation GetAnnotationRow(int index)
        {
            return null;
        }

        public bool AddRowData(IBusElement rowData)
        {
            return true;
        }

        /// <summary>
        /// Returns the first row number of the first chunk whose last StopIndex is at least
        /// signalIndex. With stops [5.0, 9.0] and signalIndex 7, i is 1 and the result is 100000; a
        /// value past every stop gives 0.
        /// </summary>
        public long GetBusRowIndex(double signalIndex)
        {
            long iIndex = 0;

            try
            {
                for (int i = 0; i < m_StopIndexList.Count; i++)
                {
                    if (signalIndex <= m_StopIndexList[i])
                    {
                        iIndex = i * ChunkLength;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : GetBusRowIndex() - ", ex);
            }
            return iIndex;
        }

        /// <summary>
        /// Whatever WriteResultIntoFile returns is ignored, and the file is always closed, so later
        /// writes to this table fail until CreateFile runs again.
        /// </summary>
        public bool SaveLastChunk()
        {
            try
            {
                if (m_RowData.Count > 0)
                {
                    if (IsBusResult == true)
                    {
                        this.m_StopIndexList.Add((double)m_RowData[m_RowData.Count - 1][2]);
                    }

                    if (WriteResultIntoFile())
                    {

                    }
                }
                CloseFile();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : SaveLastChunk() - ", ex);
                return false;
            }
            return true;
        }

        // FOR FILE HANDLING
        protected bool WriteResultIntoFile()
        {
            try
            {
                // Below block 1 the slot for chunk k is 808 - (100 - k) * 8 = 8k + 8: chunk 1 goes
                // to byte 16 and chunk 99 to byte 800, leaving byte 808 for the link to the next
                // block.
                int minMajorChunkCount = 0;
                int currentMinorChunkCount = 0;

                // File layout: a reference block holds PARTIAL_CHUNK_COUNT slots of 8 bytes, and
                // each slot holds the file offset of one chunk. The last slot links to the next
                // block, so once the chunk index fills the other slots of the first block, new
                // blocks are chained on.
                if (m_ChunkIndex >= m_PARTIAL_CHUNK_COUNT)
                {
                    minMajorChunkCount = m_ChunkIndex / PARTIAL_CHUNK_COUNT;
                    currentMinorChunkCount = m_ChunkIndex % PARTIAL_CHUNK_COUNT;
                    // At remainder 0 a new reference block is written, and this chunk's rows are
                    // serialized right after it in the same step.
                    if (currentMinorChunkCount == 0)
                    {
                        IsFirstChunk = false;
                        WriteChunkRef();
                        m_ChunkIndex += 1;
                        m_CurrentChunkIndex = m_ChunkIndex;
                        // This path returns early and advances both chunk counters itself, since
                        // WriteChunkRef has already written the data.
                        return true;
                    }
                    else if (currentMinorChunkCount == PARTIAL_CHUNK_COUNT - 1)   // When m_ChunkIndex reaches no. of chunks of first chunk ref
                    {
                        // Gives the same value as the general formula below, m_PrevRefPos - (100 -
                        // 99) * 8; for chunk 199 that is the block start plus 792.
                        m_WriteChunkDataPosOffset = m_PrevRefPos - EIGHT_BYTE;
                    }
                    else
                    {
                        m_WriteChunkDataPosOffset = m_PrevRefPos - ((m_PARTIAL_CHUNK_COUNT - currentMinorChunkCount) * EIGHT_BYTE);
                  
                    }

                }
                else
                {
                    m_WriteChunkDataPosOffset = m_PrevRefPos - ((m_PARTIAL_CHUNK_COUNT - m_ChunkIndex) * EIGHT_BYTE);
                    
                }

                // Chunk 0 takes the first-block path of WriteChunkRef, which writes the header and
                // data and ignores the slot offset computed above.
                if (m_ChunkIndex == 0)
                {
                    IsFirstChunk = true;
                    WriteChunkRef();
                }
                else
                {
                    WriteChunkData();
                }


                // If WriteChunkRef or WriteChunkData throws, the catch returns false before this
                // step, so the same chunk index is tried again on the next write.
                m_ChunkIndex += 1;
                m_CurrentChunkIndex = m_ChunkIndex;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteDataIntoFile() - ", ex);
                return false;
            }
            return true;
        }
        private void WriteChunkRef()
        {
            try
            {
                String dirName = Path.GetDirectoryName(m_FileName);
                if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);
                if (IsFirstChunk)
                {
                    // Starts at the fresh file's position 0: the chunk length goes at byte 0 and
                    // 816 at byte 8, the point where chunk 0's data starts after the 16 header
                    // bytes and 100 slots.
                    binWriter.Write(m_ChunkLength);
                    binWriter.Write((long)m_DataStart + EIGHT_BYTE);
                }
                else
                {
                    // The previous block's last slot gets the current end L as the link, then the
                    // new block starts at L with its data position L + 808, past its own 8 bytes
                    // and 100 slots.
                    fileStream.Position = m_PrevRefPos;
                    binWriter.Write(fileStream.Length);
                    fileStream.Position = fileStream.Length;
                    binWriter.Write(m_DataStart + fileStream.Length);

                }

                for (int i = 0; i < PARTIAL_CHUNK_COUNT; i++)  // Position of Major Chunks and each Position is followed by Partial chunk references
                {
                    binWriter.Write(0L);
                }

                // The last slot just written: 808 in the first block, L + 800 in a block that
                // starts at L.
                m_PrevRefPos = binWriter.BaseStream.Length - EIGHT_BYTE;
                binFrmtr = new BinaryFormatter();
                binFrmtr.Serialize(fileStream, m_RowData);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteChunkRef() - ", ex);
                throw;
            }
        }

        private void WriteChunkData()
        {
            try
            {
                String dirName = Path.GetDirectoryName(m_FileName);
                if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);
                // The end of the file is read before seeking to the slot, so the slot receives the
                // position where this chunk's data is then appended.
                long chunkDataPos = fileStream.Length;
                fileStream.Position = m_WriteChunkDataPosOffset;
                binWriter.Write(chunkDataPos);
                fileStream.Position = chunkDataPos;
                binFrmtr = new BinaryFormatter();
                binFrmtr.Serialize(fileStream, m_RowData);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : WriteChunkData() - ", ex);
                throw;
            }
        }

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
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : CloseFile() - ", ex);
                return false;
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, and the stream is write-only;
        /// ReadResultFromFile opens its own read streams.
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
                fileStream = new FileStream(this.m_FileName, FileMode.Create, FileAccess.Write);
                binWriter = new BinaryWriter(fileStream);
                return true;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable() : CreateFile()", ex);
                return false;
            }
        }

        /// <summary>
        /// Both indices refer to the rows now in memory, and the row numbers in element 0 move with
        /// their rows instead of being renumbered.
        /// </summary>
        public bool Interchange(int index1, int index2)
        {
            ArrayList row = new ArrayList();

            row.Add(m_RowData[index1]);
            m_RowData[index1] = m_RowData[index2];
            m_RowData[index2] = (ArrayList)row[0];
            return true;
        }

        /// <summary>
        /// Only the buffer and the row count are reset; the chunk counters, the stop list and the
        /// file are kept.
        /// </summary>
        public bool RemoveAll(ArrayList rows)
        {
            m_RowData.Clear();
            m_TotalRows = 0;
            return true;
        }

        /// <summary>
        /// The row number in element 0 of later rows is not renumbered after the removal.
        /// </summary>
        public bool RemoveRowData(ArrayList rowData, int index)
        {
            m_RowData.RemoveAt(index);
            m_TotalRows--;

            return true;
        }

        public bool ReadResultFromFile(int index)    // When ever demands completer table
        {
            FileStream readStream = null;
            BinaryReader reader = null;
            BinaryFormatter binFrmtr = null;
            try
            {
                // Takes a chunk index. When the file is missing the method still returns true
                // without loading anything, which is why GetTableRow checks File.Exists first.
                if (index <= m_ChunkIndex)
                {
                    long offSet = 0;
                    if (index >= PARTIAL_CHUNK_COUNT)
                    {
                        // Same block and slot as WriteResultIntoFile: remainder 0 is the block's
                        // own data position, remainder r its slot r.
                        long chunkCount = index / PARTIAL_CHUNK_COUNT;
                        // Example for chunk 250: chunkCount 2 and childCount 50. The value at byte
                        // 808 is the start of the block for chunks 100 to 199, the loop's one pass
                        // reads that block's link at +800 to reach the block B for chunks 200 to
                        // 299, and the slot is B + 400.
                        long childCount = index % PARTIAL_CHUNK_COUNT;
                        readStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        reader = new BinaryReader(readStream);
                        readStream.Position = m_DataStart;
                        long dataPos = reader.ReadInt64();

                        long dataPosition = dataPos;
                        // Each pass moves one block down the chain by reading the link stored in
                        // the current block's last slot.
                        for (int i = 2; i <= chunkCount; i++)   // Due to fixed record structure bytes per
                        {
                            readStream.Position = dataPosition + (PARTIAL_CHUNK_COUNT * EIGHT_BYTE);
                            dataPosition = reader.ReadInt64();
                        }
                        // Remainder 0 lands on the block's first long, the data position
                        // WriteChunkRef stored there.
                        offSet = dataPosition + (childCount * EIGHT_BYTE);
                        reader.Close();
                        readStream.Close();
                    }
                    else
                        offSet = (index * EIGHT_BYTE) + EIGHT_BYTE;   // EIGHT_BYTE is size of (chunkLength + dataStart pos)
                    if (File.Exists(m_FileName))
                    {
                        readStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        reader = new BinaryReader(readStream);
                        readStream.Position = offSet;
                        // First read the chunk's data position from its slot, then deserialize the
                        // chunk from a new stream opened at that position.
                        long dataPos = reader.ReadInt64();
                        reader.Close();
                        readStream.Close();

                        readStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        readStream.Position = dataPos;
                        binFrmtr = new BinaryFormatter();
                        // Replaces the whole buffer with the chunk read from the file.
                        m_RowData = (List<ArrayList>)binFrmtr.Deserialize(readStream);
                        readStream.Close();
                    }
                }
                else
                {
                    m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : ReadDataFromFile() - Index = " + index);
                }
            }
            catch (Exception ex)
            {
                if (readStream != null)
                {
                    readStream.Close();
                }
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsTable : ReadDataFromFile() - ", ex);
                return false;
            }

            return true;
        }


        public long GetTotalRows()
        {
            return m_TotalRows;
        }

        public IBusElement GetBusElement(int index)
        {
            try
            {
                // Row layout after AddRowData's insert: 0 row number, 1 StartIndex (double), 2
                // StopIndex (double), 3 data, 4 direction (bool), 5 color index (byte); each cast
                // needs that exact boxed type, or the catch returns null.
                ArrayList pRow = GetTableRow(index);
                if (pRow.Count >= 5)
                {
                    BusElement element = new BusElement();
                    element.StartIndex = (double)pRow[1];
                    element.StopIndex = (double)pRow[2];
                    element.Data = pRow[3].ToString();
                    element.IsRightDirected = (bool)pRow[4];
                    element.ColorIndex = (byte)pRow[5];
                    return element;
                }
                return null;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable : GetRow() - ", ex);
                return null;
            }
        }

        public ArrayList GetTableRow(int index)
        {
            try
            {
                if (index >= m_TotalRows) return null;

                // With the default length, row 250000 is in chunk 2 at local position 250000 - 2 *
                // 100000 = 50000.
                int expChunkIndex = index / (int)m_ChunkLength;
                if (expChunkIndex != m_CurrentChunkIndex)
                {
                    // Loading a different chunk replaces m_RowData, and that chunk then counts as
                    // current for later calls.
                    if (!File.Exists(m_FileName) || !ReadResultFromFile(expChunkIndex))
                        return null;
                    m_CurrentChunkIndex = expChunkIndex;

                    return m_RowData[(int)(index - (m_CurrentChunkIndex * m_ChunkLength))];
                }
                else
                {
                    return m_RowData[(int)(index - (m_CurrentChunkIndex * m_ChunkLength))];
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable : GetRow() - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Same result as GetTableRow.
        /// </summary>
        public ArrayList GetRow(int index)
        {
            return GetTableRow(index);
        }

        #region XML UTILITIES - NOT USED
        private bool SerializeData()
        {
            return true;
        }

        private bool LoadData(int index)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Resets every counter and recreates the file, so it must run before the first AddRowData.
        /// </summary>
        protected void InitializeTable()
        {
            try
            {
                m_StopIndexList = new List<double>();
                m_RowData = new List<ArrayList>();
                
                m_PARTIAL_CHUNK_COUNT = 100;// This Value should never change after generating result, else ARROW mark Problem will occur as well as mathematical calc problem will occur
                m_ChunkLength = 100000;
                m_ChunkIndex = 0;
                // 100 slots of 8 bytes plus one 8-byte long gives 808.
                m_DataStart = ((PARTIAL_CHUNK_COUNT) * sizeof(Int64)) + sizeof(Int64);
                m_TotalRows = 0;
                m_CurrentChunkIndex = 0;
                this.m_WriteChunkDataPosOffset = 0;
                this.m_PrevRefPos = 0;
                IsFirstChunk = true;
                CreateFile();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTale::Initialize() : ",ex);
            }
        }

    }
}
