/*
 * Holds the column descriptions and the named result tables of the running module, and routes row
 * operations to those tables by name. ResultsColumnMetaData describes one column (display name,
 * type, width, visibility, alignment, filtering) and is appended to a table's ColumsMetaData list.
 * ResultsKeeper keeps one dictionary from table name to IResultsTable; AddTable registers a table
 * and, for flash result tables, also builds a panel that LoadFlashPanel can later refresh by name.
 * Row methods look the table up on every call, and CloseResultTablesFile flushes and closes each
 * registered table's file in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace AppFrameWork
{
    public class ResultsColumnMetaData
    {
        string m_Name;
        string m_DisplayName;
        ResultsTableField m_Type;
        /// <summary>
        /// No constructor sets this, so it stays null until assigned.
        /// </summary>
        string m_FormatString;
        bool m_IsWfmLinkRequired;
        /// <summary>
        /// Neither StartIndex nor StopIndex is set by any constructor, so both start at 0.
        /// </summary>
        double m_StartIndex;
        double m_StopIndex;
        bool m_Visible;
        int m_Width;
        bool m_IsFilterdColumn;
        DevComponents.DotNetBar.SuperGrid.Style.Alignment m_ColumnAlignment;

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

        public ResultsTableField Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        public string FormatString
        {
            get
            {
                return m_FormatString;
            }
            set
            {
                m_FormatString = value;
            }
        }

        public bool IsWfmLinkRequired
        {
            get
            {
                return m_IsWfmLinkRequired;
            }
            set
            {
                m_IsWfmLinkRequired = value;
            }
        }

        public double StartIndex
        {
            get
            {
                return m_StartIndex;
            }
            set
            {
                m_StartIndex = value;
            }
        }

        public double StopIndex
        {
            get
            {
                return m_StopIndex;
            }
            set
            {
                m_StopIndex = value;
            }
        }

        public bool Visible
        {
            get
            {
                return m_Visible;
            }
            set
            {
                m_Visible = value;
            }
        }

        public int ColumnWidth
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }

        public bool IsFilterdColumn
        {
            get
            {
                return m_IsFilterdColumn;
            }
            set
            {
                m_IsFilterdColumn = value;
            }
        }

        public DevComponents.DotNetBar.SuperGrid.Style.Alignment ColumnAlignment
        {
            get { return m_ColumnAlignment; }
            set { m_ColumnAlignment = value; }
        }

        /// <summary>
        /// Defaults give a visible STRING column, 300 wide, centred, with no waveform link and not
        /// filtered.
        /// </summary>
        public ResultsColumnMetaData()
        {
            m_Name = "";
            m_DisplayName = "";
            m_Visible = true;
            m_IsWfmLinkRequired = false;
            m_Type = ResultsTableField.STRING;
            m_Width = 300;
            ColumnAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
        }

        /// <summary>
        /// Width falls back to 300 and the filtered flag to false, as in the default constructor.
        /// </summary>
        public ResultsColumnMetaData(string name, string dispName, bool visible, bool wfmLinkReq, ResultsTableField type)
        {
            m_Name = name;
            m_DisplayName = dispName;
            m_Visible = visible;
            m_IsWfmLinkRequired = wfmLinkReq;
            m_Type = type;
            m_Width = 300;
            ColumnAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
        }

        public ResultsColumnMetaData(string name, string dispName, bool visible, bool wfmLinkReq, ResultsTableField type, int iWidth)
        {
            m_Name = name;
            m_DisplayName = dispName;
            m_Visible = visible;
            m_IsWfmLinkRequired = wfmLinkReq;
            m_Type = type;
            m_Width = iWidth;
            ColumnAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
        }
        /// <summary>
        /// The only constructor that sets the filtered flag; alignment defaults to MiddleCenter
        /// when omitted.
        /// </summary>
        public ResultsColumnMetaData(string name, string dispName, bool visible, bool wfmLinkReq, ResultsTableField type, int iWidth, bool bIsFilteredColumn,DevComponents.DotNetBar.SuperGrid.Style.Alignment ColAlignment=DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter)
        {
            m_Name = name;
            m_DisplayName = dispName;
            m_Visible = visible;
            m_IsWfmLinkRequired = wfmLinkReq;
            m_Type = type;
            m_Width = iWidth;
            ColumnAlignment = ColAlignment;
            m_IsFilterdColumn = bIsFilteredColumn;
        }
    }

    public class ResultsKeeper
    {
        /// <summary>
        /// Keys are table names and must be unique, because AddTable uses Dictionary.Add.
        /// </summary>
        Dictionary<string, IResultsTable> m_ResultsTables;
        public DelegateUpdateFrmFromImage objDeleUpdateFrameinfo;
        private Host m_Host;

        public event EventHandler UpdateResult;

        /// <summary>
        /// Panels stay in this list after ClearResults or ClearTable, so LoadFlashPanel can still
        /// reach panels of tables that were removed.
        /// </summary>
        List<BaseBRIVATRAFlashResultsPanel> m_FlashPanelList = null;

        public ResultsKeeper(Host host)
        {
            m_Host = host;
            m_ResultsTables = new Dictionary<string, IResultsTable>();
            m_FlashPanelList = new List<BaseBRIVATRAFlashResultsPanel>();
        }

        /// <summary>
        /// Only empties the dictionary; the tables are not flushed or closed here, and the flash
        /// panels remain listed.
        /// </summary>
        public void ClearResults()
        {
            try
            {
                m_ResultsTables.Clear();
            }
            catch (Exception ex)
            {
                AppFrameWork.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsKeeper -> ClearResults", ex);
            }
        }

        /// <summary>
        /// Assigning null to the event inside its own class drops every subscriber at once.
        /// </summary>
        public void UnRegisterEvent()
        {
            try
            {
                UpdateResult = null;
                objDeleUpdateFrameinfo = null;
            }
            catch (Exception ex)
            {
                AppFrameWork.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsKeeper -> UnRegisterEvent", ex);
            }
        }



        /// <summary>
        /// Sender and arguments are both null. With no subscribers the event is null, Invoke throws
        /// NullReferenceException, and the result is false; an exception from any handler also
        /// gives false and stops the handlers after it.
        /// </summary>
        public bool InvokeEventUpdateResult()
        {
            bool bSts = true;
            try
            {
                UpdateResult.Invoke(null, null);
            }
            catch (Exception ex)
            {
                bSts = false;
                AppFrameWork.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsKeeper -> InvokeEventUpdateResult", ex);
            }
            return bSts;
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public IResultsTable GetTable(string tableName)
        {
            if (m_ResultsTables.ContainsKey(tableName))
            {
                return m_ResultsTables[tableName];
            }
            else
                return null;
        }

        /// <summary>
        /// Removes only the dictionary entry; the table's file and any flash panel for it are left
        /// as they are.
        /// </summary>
        public void ClearTable(string tableName)
        {
            if (m_ResultsTables.ContainsKey(tableName))
            {
                m_ResultsTables.Remove(tableName);
            }
        }

        /// <summary>
        /// Each table writes its buffered rows and then closes. The first exception ends the loop,
        /// so tables after it stay open and the method returns false.
        /// </summary>
        public bool CloseResultTablesFile()
        {
            try
            {
                foreach (KeyValuePair<string, IResultsTable> kvp in m_ResultsTables)
                {
                    kvp.Value.SaveLastChunk();
                    kvp.Value.CloseFile();
                }
                return true;
            }
            catch (Exception ex)
            {
                AppFrameWork.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsKeeper -> AddTable", ex);
                return false;
            }
        }

        /// <summary>
        /// A duplicate name makes Dictionary.Add throw, which is logged and gives null. In the
        /// flash branch the panel is added to m_FlashPanelList before that Add, so a duplicate
        /// leaves an extra panel listed. Non-flash tables also return null on success, so null
        /// alone does not mean failure.
        /// </summary>
        public BaseBRIVATRAFlashResultsPanel AddTable(IResultsTable resultTable)
        {
            try
            {
                Type tempType = resultTable.GetType();
                // The type is matched by name with Contains, so any class whose name holds this
                // text takes this branch and must be castable to BRIVATRAFlashResultsTable.
                if (tempType.Name.Contains("BRIVATRAFlashResultsTable"))
                {
                    BaseBRIVATRAFlashResultsPanel brivatraFlashResults = new BaseBRIVATRAFlashResultsPanel();
                    brivatraFlashResults.Initialize(m_Host, (BRIVATRAFlashResultsTable)resultTable);
                    brivatraFlashResults.Name = resultTable.Name;
                    m_FlashPanelList.Add(brivatraFlashResults);

                    m_ResultsTables.Add(resultTable.Name, resultTable);
                    return brivatraFlashResults;
                }
                else
                {
                    m_ResultsTables.Add(resultTable.Name, resultTable);
                }


            }
            catch (Exception ex)
            {
                AppFrameWork.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsKeeper -> AddTable", ex);
            }
            return null;
        }



        public void LoadFlashPanel(string tabelname)
        {
            try
            {
                // Every panel whose Name matches is reloaded; when none matches, nothing happens.
                for (int i = 0; i < m_FlashPanelList.Count; i++)
                {
                    if (m_FlashPanelList[i].Name == tabelname)
                    {
                        m_FlashPanelList[i].LoadGridView();
                    }
                }
            }
            catch (Exception ex)
            {
                AppFrameWork.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "ResultsKeeper -> LoadFlashPanel", ex);
            }
        }

        public bool AddRow(string tableName, ArrayList rowData)
        {
            try
            {
                // An unknown table name throws KeyNotFoundException here, which is logged and
                // turned into false.
                m_ResultsTables[tableName].AddRowData(rowData);
                return true;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsKeeper : AddRow() -> ",ex);
                return false;
            }
        }

        public bool EditRow(string tableName, ArrayList rowData,int index)
        {
            try
            {
                // How index is read depends on the table; ResultsTable applies it to the rows now
                // in memory.
                m_ResultsTables[tableName].EditRowData(rowData, index);
                return true;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResultsKeeper : EditRow() -> ", ex);
                return false;
            }
        }

        public bool AddTableColumnMetaData(string tableName, ResultsColumnMetaData columMdata)
        {
            if (m_ResultsTables.ContainsKey(tableName))
            {
                // Returns false for an unknown name instead of throwing, unlike Interchange and
                // the Remove methods.
                m_ResultsTables[tableName].ColumsMetaData.Add(columMdata);
                return true;
            }
            else
                return false;
        }

        public bool Interchange(string tableName, int index1, int index2)
        {
            // No try block here or in RemoveAll and RemoveAt, so an unknown name throws
            // KeyNotFoundException to the caller; otherwise these always return true.
            m_ResultsTables[tableName].Interchange(index1, index2);
            return true;
        }

        public bool RemoveAll(string tableName, ArrayList rowData)
        {
            m_ResultsTables[tableName].RemoveAll(rowData);
            return true;
        }

        public bool RemoveAt(string tableName, ArrayList rowData, int index)
        {
            m_ResultsTables[tableName].RemoveRowData(rowData,index);
            return true;
        }
    }
}
