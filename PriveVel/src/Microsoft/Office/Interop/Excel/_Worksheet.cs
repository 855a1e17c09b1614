/*
 * Declares the worksheet members the code calls, bound by DispId through IDispatch; Worksheet
 * inherits all of them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport]
	[Guid("000208D8-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _Worksheet
	{
		/// <summary>
		/// Sent and returned as a BSTR; setting it renames the sheet tab.
		/// </summary>
		[DispId(110)]
		string Name { [DispId(110)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(110)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In][param: MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// Every cell of the sheet as one Range, indexed by row and column starting at 1.
		/// </summary>
		[DispId(238)]
		Range Cells { [DispId(238)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// The rectangle spanning all cells in use.
		/// </summary>
		[DispId(412)]
		Range UsedRange { [DispId(412)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Makes this the active sheet of its workbook.
		/// </summary>
		[DispId(304)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Activate();

		/// <summary>
		/// Returned late-bound: without Index it is the sheet's chart-object collection, and with
		/// an index or name it is one chart object.
		/// </summary>
		[DispId(1060)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object ChartObjects([In][Optional][MarshalAs(UnmanagedType.Struct)] object Index);

		/// <summary>
		/// The Range property (DispId 197), taking Cell1 and an optional Cell2.
		/// </summary>
		[DispId(197)]
		[SpecialName]
		[return: MarshalAs(UnmanagedType.Interface)]
		Range get_Range([In][MarshalAs(UnmanagedType.Struct)] object Cell1, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Cell2);

		/// <summary>
		/// Unlike Workbook.SaveAs, Filename is required and typed as a BSTR string, and there is no
		/// AccessMode or ConflictResolution. That leaves ten parameters under the same DispId, and
		/// they bind by position.
		/// </summary>
		[DispId(1925)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string Filename, [In][Optional][MarshalAs(UnmanagedType.Struct)] object FileFormat, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Password, [In][Optional][MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ReadOnlyRecommended, [In][Optional][MarshalAs(UnmanagedType.Struct)] object CreateBackup, [In][Optional][MarshalAs(UnmanagedType.Struct)] object AddToMru, [In][Optional][MarshalAs(UnmanagedType.Struct)] object TextCodepage, [In][Optional][MarshalAs(UnmanagedType.Struct)] object TextVisualLayout, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Local);
	}
}
