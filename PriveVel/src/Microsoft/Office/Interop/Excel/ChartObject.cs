/*
 * Embedded Excel interop interface, matched to the real COM type by its GUID, that exposes only
 * the read-only Chart property on dispatch id 7.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport]
	[Guid("000208CF-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ChartObject
	{
		[DispId(7)]
		Chart Chart { [DispId(7)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
