/*
 * Represents a bus segment whose elements are stored in a plain results table, without any
 * decoding. Each element flattens itself into an ArrayList before storage, and reads return the
 * table's element or raw row unchanged. One of the two public Initialize overloads must run before
 * use, because the parameterless constructor leaves the table unset. One overload adopts an
 * existing table; the other builds a new one with six columns.
 */
using System.Drawing;
using System;
using System.Collections;

namespace AppFrameWork
{
    public class BusSegment_Description : IBusSegment
    {
        private string m_Title;
        private BusShape m_BusCategory;
        private string m_AssociatedWfm;
        private int m_Order;
        private Color m_BackColor;
        private Color m_ForeColor;
        private Color m_SelectColor;
        private BusDisplayFormat m_DisplayFormat;
        /// <summary>
        /// This stays null until an Initialize overload runs.
        /// </summary>
        private IResultsTable m_ResultTable;

        #region Properties
        public BusDisplayFormat DisplayFormat
        {
            get
            { return m_DisplayFormat; }
            set
            { m_DisplayFormat = value; }
        }

        public BusShape Bus_Shape
        {
            get
            { return m_BusCategory; }
            // The shape is only stored here and is not passed on to the table.
            set
            { m_BusCategory = value; }
        }

        public string Title
        {
            get
            { return m_Title; }
            set
            { m_Title = value; }
        }

        public string AssociatedWfm
        {
            get
            { return m_AssociatedWfm; }
            set
            { m_AssociatedWfm = value; }
        }

        public int Order
        {
            get
            { return m_Order; }
            set
            { m_Order = value; }
        }

        public Color ForeColor
        {
            get
            { return m_ForeColor; }
            set
            { m_ForeColor = value; }
        }

        public Color BackColor
        {
            get
            { return m_BackColor; }
            set
            { m_BackColor = value; }
        }

        public Color SelectColor
        {
            get
            { return m_SelectColor; }
            set
            { m_SelectColor = value; }
        }
        #endregion

        /// <summary>
        /// The failure is logged and -1 is returned, so callers can tell a failed lookup apart from
        /// row 0.
        /// </summary>
        public virtual long GetRowIndex(double signalIndex)
        {
            long index = -1;
            try
            {
                index = m_ResultTable.GetBusRowIndex(signalIndex);
            }
            catch (Exception e)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BusSegment : GetRowInde() - ", e);
            }
            return index;
        }

        /// <summary>
        /// Stores the array the element builds from itself, not the element. Failures, including a
        /// null element or a null table, are dropped without any sign to the caller.
        /// </summary>
        public void AddBusElement(IBusElement obj)
        {
            try
            {
                ArrayList objCoordinates = obj.GetResultTableArray();
                m_ResultTable.AddRowData(objCoordinates);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the table's element as is, with no formatting of Data; the result is null on any
        /// exception.
        /// </summary>
        public virtual IBusElement GetBusElement(int index)
        {
            try
            {
                return m_ResultTable.GetBusElement(index);
            }
            catch (Exception)
            {
                return null;
            }

        }


        /// <summary>
        /// Behaves exactly like GetBusElement here, since this class has no formatting step to
        /// skip.
        /// </summary>
        public virtual IBusElement GetBusElementIndexes(int index)
        {
            try
            {
                return m_ResultTable.GetBusElement(index);
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// This call has no try, so an unset table throws to the caller. The long count is narrowed
        /// to int.
        /// </summary>
        public virtual int GetTotalElements()
        {
            return (int)m_ResultTable.GetTotalRows();
        }

        public bool WriteLastChunck()
        {
            return m_ResultTable.SaveLastChunk();
        }
        /// <summary>
        /// Leaves every field at its default, including a null table and a null title, until an
        /// Initialize overload is called.
        /// </summary>
        public BusSegment_Description()
        {
        }
        public BusSegment_Description(string uniqueName, Host host)
        {
            Initialize(uniqueName, host, Color.White, Color.Violet);
        }

        public BusSegment_Description(string uniqueName, Host host, Color ForeColor, Color BackColor)
        {
            Initialize(uniqueName, host, ForeColor, BackColor);
        }

        /// <summary>
        /// Returns the raw row as stored, in the column order set up in Initialize, with no try
        /// around the call.
        /// </summary>
        public ArrayList GetTableRow(int index)
        {
            return m_ResultTable.GetTableRow(index);
        }



        /// <summary>
        /// Adopts an existing table without adding columns. Order, associated waveform and
        /// selection colour keep whatever values they already had.
        /// </summary>
        public void Initialize(string title, ref IResultsTable objResTable, ref Host objHost, Color foreColor, Color backColor)
        {
            m_ForeColor = foreColor;
            m_BackColor = backColor;

            m_Title = title;
            m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
            m_BusCategory = BusShape.ROUNDED_RECTANGLE;

            m_ResultTable = objResTable;
        }
        /// <summary>
        /// Builds a new ResultsTable. Any exception is swallowed, so a failed setup can leave the
        /// table null.
        /// </summary>
        public void Initialize(string uniqueName, Host host, Color ForeColor, Color BackColor)
        {
            try
            {
                m_ForeColor = ForeColor;
                m_BackColor = BackColor;

                m_Title = uniqueName;
                m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
                m_BusCategory = BusShape.ROUNDED_RECTANGLE;

                // create and add result table column header in the result module.
                m_ResultTable = new ResultsTable(uniqueName, "", host);
                // Flags the table as bus data; the segment's shape is not copied to the table on
                // this path.
                m_ResultTable.IsBusResult = true;
                m_ResultTable.PARTIAL_CHUNK_COUNT = 100;
                m_ResultTable.ChunkLength = 100000;

                // Uses the same six-column layout as the 8B10B segment, so rows of both kinds
                // share column positions.
                m_ResultTable.AddColumnMetaData(new ResultsColumnMetaData("SlNo", "Sl No", false, false, ResultsTableField.DOUBLE));
                m_ResultTable.AddColumnMetaData(new ResultsColumnMetaData("Start", "StartIndex", false, false, ResultsTableField.DOUBLE));
                m_ResultTable.AddColumnMetaData(new ResultsColumnMetaData("End", "EndIndex", false, false, ResultsTableField.DOUBLE));
                m_ResultTable.AddColumnMetaData(new ResultsColumnMetaData("Data", "Data", false, false, ResultsTableField.STRING));
                m_ResultTable.AddColumnMetaData(new ResultsColumnMetaData("Direction", "Dir", false, false, ResultsTableField.PASS_FAIL_ICON));
                m_ResultTable.AddColumnMetaData(new ResultsColumnMetaData("Color", "Color", false, false, ResultsTableField.INT));
            }
            catch (Exception)
            {

            }
        }
    }
}
