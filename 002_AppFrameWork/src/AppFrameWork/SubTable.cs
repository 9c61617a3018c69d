using System;
using System.Collections;

namespace AppFrameWork
{
    /// <summary>
    /// A table held in one cell of a results table row (field type SUB_TABLE). The flash results
    /// grid shows it as a nested grid: ColumnHeaders give the columns, each item of Rows is one
    /// row (an ArrayList of cell values). With ColumnWidth empty the columns get a fixed width,
    /// otherwise they fill the grid.
    /// </summary>
    [Serializable]
    public class SubTable
    {
        public ArrayList ColumnHeaders = new ArrayList();
        public ArrayList ColumnWidth = new ArrayList();
        public ArrayList Rows = new ArrayList();
    }
}
