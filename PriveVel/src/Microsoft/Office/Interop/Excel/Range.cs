/*
 * Embedded Excel interop interface for a cell range, matched to Excel's type by its GUID. It
 * declares Cells, Columns, Rows, Count, a two-index default indexer, Text and Value2, and calls to
 * each are dispatched by their fixed dispatch ids at run time.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{	[Guid("00020846-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Range : IEnumerable
	{
		[DispId(238)]
		Range Cells { [DispId(238)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Columns has its dispatch id only on the getter, unlike the other properties.
		/// </summary>
		Range Columns { [DispId(241)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(118)]
		int Count { [DispId(118)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		/// <summary>
		/// The indexer is the COM default member, dispatch id 0. Both indices are optional objects
		/// marshalled as VARIANTs, and the getter returns dynamic, so reads of the result are
		/// late-bound.
		/// </summary>
		[DispId(0)]
		[IndexerName("_Default")]
		dynamic this[[In][Optional][MarshalAs(UnmanagedType.Struct)] object RowIndex, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ColumnIndex] { [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In][param: Optional][param: MarshalAs(UnmanagedType.Struct)] set;
		}

		[DispId(258)]
		Range Rows { [DispId(258)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Text has only a getter, so it can be read but not written.
		/// </summary>
		[DispId(138)]
		object Text { [DispId(138)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)] get; }

		/// <summary>
		/// Value2 is read-write and marshalled as a VARIANT in both directions.
		/// </summary>
		[DispId(1388)]
		object Value2 { [DispId(1388)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(1388)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In][param: MarshalAs(UnmanagedType.Struct)] set;
		}
	}
}
