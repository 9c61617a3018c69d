/*
 * Contract for a results table. Columns are described by ResultsColumnMetaData, rows are added,
 * edited, swapped and removed by index, and chunk and file members handle backing storage.
 */
using System.Collections;
using System.Collections.Generic;

namespace AppFrameWork
{
    public interface IResultsTable
    {
        bool IsBusResult { get; set; }
        BusShape Shape { get; set; }
        long ChunkLength { get; set; }
        List<ResultsColumnMetaData> ColumsMetaData { get; set; }
        string DisplayName { get; set; }
        string Name { get; set; }
        int PARTIAL_CHUNK_COUNT { get; set; }
        string RefFileName { get; set; }

        bool AddColumnMetaData(ResultsColumnMetaData metaData);
        bool AddRowData(ArrayList rowData);
        bool EditRowData(ArrayList rowData, int index);
        /// <summary>
        /// Besides untyped ArrayList rows, a row can arrive as a bus element or an annotation, read
        /// back through GetBusElement and GetAnnotationRow.
        /// </summary>
        bool AddRowData(IBusElement rowData);
        bool AddRowData(Annotation rowData);
        bool CloseFile();
        bool CreateFile();
        long GetBusRowIndex(double signalIndex);
        IBusElement GetBusElement(int index);
        ArrayList GetTableRow(int index);
        Annotation GetAnnotationRow(int index);
        long GetTotalRows();
        bool SaveLastChunk();
        bool Interchange(int index1, int index2);
        bool RemoveAll(ArrayList rowData);
        bool RemoveRowData(ArrayList rowData, int index);
    }
}
