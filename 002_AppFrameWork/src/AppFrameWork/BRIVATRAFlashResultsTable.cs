using System;
using System.Collections;
using System.Drawing;

namespace AppFrameWork
{
    /// <summary>
    /// ResultsTable ClassFile.
    /// This class holds the result rows and column's meta data for a result type.
    /// This is mainly used by Sequencer to hold the test results.
    /// </summary>
    public class BRIVATRAFlashResultsTable : ResultsTable,IResultsTable
    {
        private int m_Width;
        private int m_Height;
        public DelegateUpdateFlashResult objDeleUpdateFlashResultsTable;
        public DelegateEditFlashResult objDeleEditFlashResultTbale;

        public DelegateUpdateLastRowColor EvntUpdateLastRowCellColor;
        public DelegateUpdateCellData EvntUpdateCellData;
        public DelegateButtonClick EvntButtonClick;

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>
        /// Unregisters the FW event.
        /// </summary>
        public void UnRegisterEvent()
        {
            // Dropping the delegate references releases the display handlers. After this the
            // update methods do nothing, except ClearTable, AddRowData and EditRowData, which call
            // a delegate that is now null.
            try
            {
                objDeleUpdateFlashResultsTable = null;
                objDeleEditFlashResultTbale = null;
                EvntUpdateLastRowCellColor = null;
                EvntUpdateCellData = null;
                EvntButtonClick = null;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAFlashResultsTable : UnRegisterEvent() ->", ex);

            }
        }


        /// <summary>
        /// Updates the last row cell color.
        /// </summary>
        /// <param name="cellNumber">The cell number.</param>
        /// <param name="cellColor">Color of the cell.</param>
        public void UpdateLastRowCellColor(int cellNumber, Color cellColor)
        {
            try
            {
                // The display may not have subscribed yet. In that case the update is silently
                // skipped.
                if (EvntUpdateLastRowCellColor != null)
                {
                    EvntUpdateLastRowCellColor(cellNumber, cellColor);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAFlashResultsTable : UpdateLastRowCellColor() ->", ex);

            }
        }

        /// <summary>
        /// Buttons the click event.
        /// </summary>
        /// <param name="cellNumber">The cell number.</param>
        public void ButtonClickEvent(int cellNumber)
        {
            try
            {
                // Exceptions from the handler are logged and never reach the caller.
                if (EvntButtonClick != null)
                {
                    EvntButtonClick(cellNumber);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAFlashResultsTable : ButtonClickEvent() ->", ex);

            }
        }


        /// <summary>
        /// Updates the cell data.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="cellNumber">The cell number.</param>
        /// <param name="data">The data.</param>
        public void UpdateCellData(int rowNumber, int cellNumber, object data)
        {
            try
            {
                // Row and cell indexes are passed to the handler unchecked, so the handler must
                // deal with out-of-range values.
                if (EvntUpdateCellData != null)
                {
                    EvntUpdateCellData(rowNumber, cellNumber, data);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAFlashResultsTable : UpdateCellData() ->", ex);

            }
        }

        /// <summary>
        /// CallBack function to update The Flash Result Table
        /// This function is called when we do start or resume the flashing.
        /// To tell the Graph to clear the FlashResultTable.
        /// </summary>
        public void ClearTable()
        {
            // Clears the stored rows, then tells the display to clear its table.
            // objDeleUpdateFlashResultsTable must be assigned first, because it is called here
            // without a null check.
            InitializeTable();
            objDeleUpdateFlashResultsTable(false,-1);
        }

        /// <summary>
        /// Adds the column meta data.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <returns></returns>
        public bool AddColumnMetaData(ResultsColumnMetaData metaData)
        {
            m_ColumsMetaData.Add(metaData);
            return true;
        }

        /// <summary>
        /// Adds the row data.
        /// </summary>
        /// <param name="rowData">The row data.</param>
        /// <returns></returns>
        public bool AddRowData(ArrayList rowData)
        {
            try
            {
                // Puts the running row number in front of the caller's values. This changes the
                // caller's list, and every original value moves up one index.
                rowData.Insert(0, m_TotalRows);
                m_RowData.Add(rowData);
                // Rows are buffered in memory until a full chunk of m_ChunkLength rows builds up.
                // Only then is the chunk written to file.
                if (m_RowData.Count >= m_ChunkLength)
                {
                    // The buffer is cleared only if the write succeeds, so a failed write leaves
                    // the rows in memory.
                    if (WriteResultIntoFile() == true)
                    {
                        m_RowData.Clear();
                    }
                    if (IsBusResult)
                    {
                        // Because of the row number inserted at index 0, index 2 is the caller's
                        // second value. It must be boxed as a double, or the cast throws and the
                        // catch below logs it.
                        m_StopIndexList.Add((double)rowData[2]);
                    }
                }
                // The counter goes up even if the chunk write fails, so it counts every row added,
                // not only rows kept in memory.
                m_TotalRows++;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAFlashResultsTable : AddRowData() -> Internal Check1", ex);

            }
            try
            {
                // The display gets the zero-based index of the newest row. For example, after 5
                // rows it gets 4. An unassigned delegate throws here, and the error is only
                // logged.
                if (m_TotalRows > 0) objDeleUpdateFlashResultsTable(false, (int)m_TotalRows - 1);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "AddRowData(ArrayList) -> UpdateResult ", ex);
            }
            return true;
        }


        /// <summary>
        /// Edits the row data.
        /// </summary>
        /// <param name="rowData">The row data.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public bool EditRowData(ArrayList rowData, int index)
        {
            try
            {
                // The row keeps the same layout as in AddRowData, with the index in front. The
                // index is a position in the rows held in memory, not the total row number.
                rowData.Insert(0, index);
                // Rows already written to file and cleared from memory can't be edited. For them
                // only a log entry is written.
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
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAFlashResultsTable : AddRowData() -> Internal Check1", ex);
            }
            try
            {
                // The edit callback gets the index of the last row, not the edited index.
                if (m_TotalRows > 0) objDeleEditFlashResultTbale(false, (int)m_TotalRows - 1);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "AddRowData(ArrayList) -> UpdateResult ", ex);
            }
            return true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BRIVATRAFlashResultsTable"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="dispName">Display name.</param>
        /// <param name="hostInstance">Instance of Host.</param>
        public BRIVATRAFlashResultsTable(string name, string dispName, Host hostInstance)
            : base(name, dispName, hostInstance)
        {
            try
            {
                // The host is stored again here so that m_Host is set when this class logs.
                m_Host = hostInstance;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsTable() : ", ex);
            }
        }
    }
}
