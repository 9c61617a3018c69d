/*
 * Keeps the annotations of one signal in a results table that the constructor creates with five
 * columns (serial number, start, end, value, count), and forwards add, read, position lookup and
 * row count calls to that table. Title, format string, colour and associated signal name are plain
 * properties kept beside it. Adding and reading catch exceptions from the table, while lookup and
 * counting let them propagate to the caller.
 */
using System;
using System.Drawing;

namespace AppFrameWork
{
    /// <summary>
    /// Class which holds the Annotation of a signal.
    /// </summary>

    public class AnnotationSegment
    {
        #region Properties
            private string m_Title;
            private string m_FormatString;
            private Color m_ForeColor;
            private string m_AssociatedSignal;
            private IResultsTable m_objTable;
    
            public string Title
            {
                get { return m_Title; }
                set { m_Title = value; }
            }
            /// <summary>
            /// Any exception thrown by the table is caught and dropped, so the caller gets no sign
            /// that the row was not stored.
            /// </summary>
            public void AddAnnotation(Annotation obj)
            {
                try
                {
                    m_objTable.AddRowData(obj);
                }
                catch (Exception )
                {
                }
            }
            /// <summary>
            /// Returns null whenever the table throws for this index, so callers must check the
            /// result before using it.
            /// </summary>
            public Annotation GetAnnotation(int index)
            {
                try
                {
                    return m_objTable.GetAnnotationRow(index);
                }
                catch (Exception )
                {
                    return null;
                }
            }
            /// <summary>
            /// Hands the signal position to the table's bus row lookup; unlike adding and reading,
            /// exceptions are not caught here.
            /// </summary>
            public long GetAnnotationRowIndex(double signalIndex)
            {
                return m_objTable.GetBusRowIndex(signalIndex);
            }
            /// <summary>
            /// Narrows the table's row count to int with a plain cast.
            /// </summary>
            public int GetTotalElements()
            {
                return (int)m_objTable.GetTotalRows();
            }
            public string FormatString
            {
                get { return m_FormatString; }
                set { m_FormatString = value; }
            }

            public Color ForeColor
            {
                get { return m_ForeColor; }
                set { m_ForeColor = value; }
            }

            public string AssociatedSignal
            {
                get { return m_AssociatedSignal; }
                set { m_AssociatedSignal = value; }
            }
        #endregion

        #region Constructor
    
        /// <summary>
        /// Configures the table as a bus result drawn with rounded rectangles and sets its chunk
        /// sizes, then declares all column metadata here, so the layout exists before any
        /// annotation is added.
        /// </summary>
        public AnnotationSegment(string uniqueName, Host host)
        {
            m_objTable =  new ResultsTableCustomAnnoSerialization(uniqueName, "", host);
            m_objTable.IsBusResult = true;
            m_objTable.Shape = BusShape.ROUNDED_RECTANGLE;
            m_objTable.PARTIAL_CHUNK_COUNT = 100;
            m_objTable.ChunkLength = 100000;
            m_objTable.AddColumnMetaData(new ResultsColumnMetaData("SlNo", "Sl No", false, false, ResultsTableField.DOUBLE));
            m_objTable.AddColumnMetaData(new ResultsColumnMetaData("Start", "StartIndex", false, false, ResultsTableField.DOUBLE));
            m_objTable.AddColumnMetaData(new ResultsColumnMetaData("End", "EndIndex", false, false, ResultsTableField.DOUBLE));
            m_objTable.AddColumnMetaData(new ResultsColumnMetaData("AnnoValue", "Value", false, false, ResultsTableField.INT16));
            m_objTable.AddColumnMetaData(new ResultsColumnMetaData("AnnoCount", "Count", false, false, ResultsTableField.BYTE));
        }
        #endregion

    }
}
