/*
 * Embedded Excel interop interface for a sheets collection. Its default accessor (dispatch id 0)
 * and its indexer (dispatch id 170) both take a VARIANT index and return the sheet as an IDispatch
 * object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
	[TypeIdentifier]
	[ComImport]
	[Guid("000208D7-0000-0000-C000-000000000046")]
	public interface Sheets : IEnumerable
	{
		[DispId(0)]
		[SpecialName]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object get__Default([In][MarshalAs(UnmanagedType.Struct)] object Index);

		[DispId(170)]
		object this[[In][MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(170)] [return: MarshalAs(UnmanagedType.IDispatch)] get;
		}
	}
}
