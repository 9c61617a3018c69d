/*
 * Declares the COM dual interface for one captured packet, giving its timestamp, link, direction,
 * dword count and frame type, plus its data and errors as VARIANT out values.
 */
using System;
using System.Runtime.InteropServices;

namespace SasAutomationAPILib
{
	[ComImport, Guid("76B411F4-4855-4444-8026-A6051814C639"), TypeLibType(4288)]
	public interface ISasPacket
	{
		[DispId(1)]
		double GetTimestamp();

		[DispId(2)]
		int GetPacketData([In][ComAliasName("SasAutomationAPILib.EPacketFormat")] EPacketFormat format, [MarshalAs(UnmanagedType.Struct)] out object packet);

		[DispId(3)]
		int GetErrors([MarshalAs(UnmanagedType.Struct)] out object error_array);

		[DispId(4)]
		int GetLinkNumber();

		[DispId(5)]
		int GetDirection();

		[DispId(6)]
		int GetTotalDwords();

		[DispId(7)]
		int GetFrameType();
	}
}
