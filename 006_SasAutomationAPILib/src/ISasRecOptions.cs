/*
 * Declares the COM dual interface for a recording-options object whose settings can be loaded from
 * or saved to a file, changed one at a time, or reset.
 */
using System;
using System.Runtime.InteropServices;

namespace SasAutomationAPILib
{
	[ComImport, Guid("94AF2A4F-62B4-4EC8-A582-C4A761DBAEBC"), TypeLibType(4288)]
	public interface ISasRecOptions
	{
		[DispId(1)]
		void Load([In][MarshalAs(UnmanagedType.BStr)] string ro_file_name);

		[DispId(2)]
		void Save([In][MarshalAs(UnmanagedType.BStr)] string ro_file_name);

		[DispId(3)]
		void SetRecMode([In][ComAliasName("SasAutomationAPILib.ERecModes")] ERecModes rec_mode);

		[DispId(4)]
		void SetBufferSize([In] int buffer_size);

		[DispId(5)]
		void SetPostTriggerPercentage([In] short posttrigger_percentage);

		/// <summary>
		/// Switches here take an int rather than a bool, so the server receives a plain 32-bit
		/// integer.
		/// </summary>
		[DispId(6)]
		void SetTriggerBeep([In] int beep);

		[DispId(7)]
		void SetSaveExternalSignals([In] int Save);

		[DispId(8)]
		void SetTracefileName([In][MarshalAs(UnmanagedType.BStr)] string file_name);

		[DispId(9)]
		void Reset();
	}
}
