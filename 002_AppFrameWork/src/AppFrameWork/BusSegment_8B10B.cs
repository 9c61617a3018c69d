/*
 * Presents one bus as a segment backed by a results table, where each stored row carries a 10-bit
 * value. When a row is read, a SerDes turns that value into an 8-bit value with a K flag, and the
 * result is rendered as text in the chosen display format. The segment either builds and
 * configures its own six-column table or adopts a table given to the constructor as is. Row
 * counts, row lookups and saving of the last chunk go straight to the table.
 */
using System.Drawing;
using System;

namespace AppFrameWork
{
    public class BusSegment_8B10B : IBusSegment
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
        /// Every row, count and lookup goes through this table, so one of the Initialize paths must
        /// set it before any other member is used.
        /// </summary>
        protected IResultsTable m_objTable;
        /// <summary>
        /// Every read of this segment decodes with this one SerDes, and both Initialize paths
        /// create a new instance of it.
        /// </summary>
        public SerDes objSerDes;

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
            // The table is updated first, so if that throws, m_BusCategory keeps its old value;
            // otherwise the segment and the table end with the same shape.
            set
            {
                m_objTable.Shape = value;
                m_BusCategory = value;
            }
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
        /// Maps a signal position to a table row. On any exception it logs the error and returns 0,
        /// which is the same value as the first row.
        /// </summary>
        public virtual long GetRowIndex(double signalIndex)
        {
            long index = 0;
            try
            {
                index = m_objTable.GetBusRowIndex(signalIndex);
            }
            catch (Exception e)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BusSegment : GetRowInde() - ", e);
            }
            return index;
        }

        /// <summary>
        /// Stores the element object itself as a row. Failures are dropped without any sign to the
        /// caller.
        /// </summary>
        public virtual void AddBusElement(IBusElement obj)
        {
            try
            {
                m_objTable.AddRowData(obj);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reads the row and decodes its 10-bit value into an 8-bit value and a K flag. It writes
        /// the formatted text into the element's Data and returns the element, or null on any
        /// exception.
        /// </summary>
        public virtual IBusElement GetBusElement(int index)
        {
            try
            {
                IBusElement retElement = m_objTable.GetBusElement(index);
                bool isK;
                int val = objSerDes.Get8BitData(retElement.Data_10BitValue, out isK);
                string str = "";

                // In K/D mode, the SerDes names the code group, and the raw 10-bit value is
                // appended as at least three hex digits.
                if (DisplayFormat == BusDisplayFormat.KorD_Words)
                {
                    // A negative decode result marks an invalid code group; only this mode checks
                    // for it.
                    if (val < 0)
                    {
                        str = "INVALID";
                    }
                    else
                    {
                        if (isK)
                            str = objSerDes.GetKValue(val);
                        else
                            str = objSerDes.GetDValue(val);
                    }
                    str = str + " (0x" + Convert.ToString(retElement.Data_10BitValue, 16).ToUpper().PadLeft(3, '0') + ")";
                }
                else if (DisplayFormat == BusDisplayFormat.HEXA_DECIMAL)
                {
                    // For val 10 and a 10-bit value of 300, this gives "0x0A (0x12C)". PadLeft
                    // only sets a minimum width, so longer values are not cut.
                    str = "0x" + Convert.ToString(val, 16).ToUpper().PadLeft(2, '0');
                    str = str + " (0x" + Convert.ToString(retElement.Data_10BitValue, 16).ToUpper().PadLeft(3, '0') + ")";
                }
                else if (DisplayFormat == BusDisplayFormat.BINARY)
                {
                    // The same example in binary is "b'00001010 (b'0100101100)", padded to at
                    // least eight and ten digits.
                    str = "b'" + Convert.ToString(val, 2).PadLeft(8, '0');
                    str = str + " (b'" + Convert.ToString(retElement.Data_10BitValue, 2).PadLeft(10, '0') + ")";
                }
                else
                {
                    // Any other format falls back to decimal, for example "010 (0300)", padded to
                    // at least three and four digits.
                    str = val.ToString().PadLeft(3, '0');
                    str = str + " (" + retElement.Data_10BitValue.ToString().PadLeft(4, '0') + ")";
                }

                retElement.Data = str;
                return retElement;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the stored element without decoding it or touching Data; the result is null on
        /// any exception.
        /// </summary>
        public virtual IBusElement GetBusElementIndexes(int index)
        {
            try
            {
                IBusElement retElement = m_objTable.GetBusElement(index);

                return retElement;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes the table's row count and narrows it to int. This call has no try, so a table
        /// error reaches the caller.
        /// </summary>
        public virtual int GetTotalElements()
        {
            return (int)m_objTable.GetTotalRows();
        }

        /// <summary>
        /// Returns the table's result for persisting the final partial chunk.
        /// </summary>
        public bool WriteLastChunck()
        {
            return m_objTable.SaveLastChunk();
        }

        /// <summary>
        /// Adopts an existing table and uses it as given, with no column or shape setup.
        /// </summary>
        public BusSegment_8B10B(string uniqueName, Host host, IResultsTable objResTable)
        {
            Initialize(uniqueName, ref objResTable, ref host, Color.White, Color.Violet);
        }
        /// <summary>
        /// Creates its own table, with a white foreground and violet background passed to
        /// Initialize.
        /// </summary>
        public BusSegment_8B10B(string uniqueName, Host host)
        {
            Initialize(uniqueName, host, Color.White, Color.Violet);
        }

        public BusSegment_8B10B(string uniqueName, Host host, Color ForeColor, Color BackColor)
        {
            Initialize(uniqueName, host, ForeColor, BackColor);
        }

        /// <summary>
        /// On the adopted-table path the segment starts in hexadecimal display, while the
        /// created-table path starts in K/D words.
        /// </summary>
        private void Initialize(string busName, ref IResultsTable resTable, ref Host host, Color foreColor, Color backColor)
        {
            m_ForeColor = foreColor;
            m_BackColor = backColor;

            m_Title = busName;
            m_AssociatedWfm = "";
            m_Order = 0;
            m_BackColor = Color.Transparent;
            m_ForeColor = Color.White;
            m_SelectColor = Color.LightGray;
            m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
            m_BusCategory = BusShape.ROUNDED_RECTANGLE;

            objSerDes = new SerDes();
            m_objTable = resTable;
        }

        /// <summary>
        /// Created-table path. An exception anywhere here is swallowed, which can leave the segment
        /// partly set up, possibly with no table.
        /// </summary>
        private void Initialize(string uniqueName, Host host, Color ForeColor, Color BackColor)
        {
            try
            {
                m_ForeColor = ForeColor;
                m_BackColor = BackColor;

                m_Title = uniqueName;
                m_AssociatedWfm = "";
                m_Order = 0;
                m_SelectColor = Color.LightGray;
                m_DisplayFormat = BusDisplayFormat.KorD_Words;
                m_BusCategory = BusShape.ROUNDED_RECTANGLE;

                objSerDes = new SerDes();
                // create and add result table column header in the result module.
                m_objTable = new ResultsTableCustomBusSerialization(uniqueName, "", host);
                // Marks the table as bus data and gives it the segment's shape, so both start in
                // agreement.
                m_objTable.IsBusResult = true;
                m_objTable.Shape = m_BusCategory;
                // The chunk settings are fixed here and are not taken from the caller.
                m_objTable.PARTIAL_CHUNK_COUNT = 100;
                m_objTable.ChunkLength = 100000;

                // Defines six columns in this order: serial number, start index, end index,
                // decoded text, direction icon and colour. This order sets each column's position
                // in the table.
                m_objTable.AddColumnMetaData(new ResultsColumnMetaData("SlNo", "Sl No", false, false, ResultsTableField.DOUBLE));
                m_objTable.AddColumnMetaData(new ResultsColumnMetaData("Start", "StartIndex", false, false, ResultsTableField.DOUBLE));
                m_objTable.AddColumnMetaData(new ResultsColumnMetaData("End", "EndIndex", false, false, ResultsTableField.DOUBLE));
                m_objTable.AddColumnMetaData(new ResultsColumnMetaData("Data", "Data", false, false, ResultsTableField.STRING));
                m_objTable.AddColumnMetaData(new ResultsColumnMetaData("Direction", "Dir", false, false, ResultsTableField.PASS_FAIL_ICON));
                m_objTable.AddColumnMetaData(new ResultsColumnMetaData("Color", "Color", false, false, ResultsTableField.INT));
            }
            catch (Exception)
            {

            }
        }
    }
}
