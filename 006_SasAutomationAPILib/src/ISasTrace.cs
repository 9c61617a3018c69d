/*
 * Declares the COM dual interface for an open trace. It covers naming, saving a packet range,
 * closing, file reports, export to spreadsheet or text by view, and lookups that map packet
 * numbers to rows, layer indexes and packet objects.
 */
using System;
using System.Runtime.InteropServices;

namespace SasAutomationAPILib
{
	[ComImport, Guid("DAA57592-CF9B-4107-9CCF-693CE37774F7"), TypeLibType(4288)]
	public interface ISasTrace
	{
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(1)]
		string GetName();

		[DispId(2)]
		void ApplyDisplayOptions([In][MarshalAs(UnmanagedType.BStr)] string do_file_name, [In] short do_layers);

		/// <summary>
		/// Omitted packet_from and packet_to default to -1 through DefaultParameterValue, so C#
		/// callers may pass only the file name.
		/// </summary>
		[DispId(3)]
		void Save([In][MarshalAs(UnmanagedType.BStr)] string file_name, [In][Optional][DefaultParameterValue(-1)] int packet_from, [In][Optional][DefaultParameterValue(-1)] int packet_to);

		[DispId(5)]
		void Close();

		[DispId(6)]
		void ReportFileInfo([In][MarshalAs(UnmanagedType.BStr)] string file_name);

		[DispId(7)]
		void ReportErrorSummary([In][MarshalAs(UnmanagedType.BStr)] string file_name);

		/// <summary>
		/// The packet is marshaled as a VARIANT in both directions: the caller's value is sent, and
		/// whatever the server sets is written back to the same variable.
		/// </summary>
		[DispId(8)]
		int GetPacket([In] int packet_number, [In][Out][MarshalAs(UnmanagedType.Struct)] ref object packet);

		[DispId(9)]
		int GetPacketsCount();

		[DispId(10)]
		int GetTriggerPacketNum();

		/// <summary>
		/// Unlike the other object getters, this result is marshaled as a typed interface and is
		/// usable as AnalyzerErrors without a cast.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(11)]
		AnalyzerErrors AnalyzerErrors([In] int error_type);

		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(12)]
		object GetBusPacket([In] int packet_number);

		[DispId(13)]
		void ExportToExcel([In][MarshalAs(UnmanagedType.BStr)] string file_name, [In] VIEW_TYPE export_view_type, [In][Optional][DefaultParameterValue(-1)] int from_row, [In][Optional][DefaultParameterValue(-1)] int to_row);

		[DispId(14)]
		void ExportToText([In][MarshalAs(UnmanagedType.BStr)] string file_name, [In] VIEW_TYPE export_view_type, [In][Optional][DefaultParameterValue(-1)] int from_row, [In][Optional][DefaultParameterValue(-1)] int to_row);

		[DispId(15)]
		int GetPacketRow([In] int packet_number, [In] VIEW_TYPE VIEW_TYPE);

		/// <summary>
		/// Besides the returned index, the filter state arrives through the int out parameter.
		/// </summary>
		[DispId(16)]
		int GetPacketIndex([In] short iLayerID, [In] int nPacketIndexInLayer, out int pPacketIsFiltered);

		[DispId(17)]
		void GotoUnit([In] int iLayerID, [In] int nPacketIndexInLayer);
	}
}
