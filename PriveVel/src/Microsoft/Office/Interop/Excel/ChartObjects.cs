/*
 * Embedded Excel interop interface for the chart-objects collection. It is enumerable and exposes
 * only Add, which takes position and size as doubles and returns the new ChartObject through
 * dispatch id 181.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport]
	[Guid("000208D0-0000-0000-C000-000000000046")]
	[DefaultMember("_Default")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ChartObjects : IEnumerable
	{
		[DispId(181)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ChartObject Add([In] double Left, [In] double Top, [In] double Width, [In] double Height);
	}
}
