/*
 * Declares only the workbook members the code calls. Each is invoked through IDispatch by its
 * DispId, so member order and left-out members do not matter.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// Excel's _Workbook, under the name the code uses. SaveAs is the 12-parameter form (DispId 1925).
	/// </summary>
	[ComImport]
	[Guid("000208DA-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Workbook
	{
		/// <summary>
		/// Returned as a bare IDispatch object, so callers cast it to Worksheet or use it
		/// late-bound.
		/// </summary>
		[DispId(307)]
		object ActiveSheet { [DispId(307)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

		[DispId(485)]
		Sheets Sheets { [DispId(485)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Typed as Sheets like the Sheets property, but under its own DispId for Excel's
		/// worksheet-only collection.
		/// </summary>
		[DispId(494)]
		Sheets Worksheets { [DispId(494)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// All three arguments are optional; when left out they are sent as missing and Excel
		/// applies its defaults.
		/// </summary>
		[DispId(277)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Close([In][Optional][MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Filename, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);

		[DispId(283)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Save();

		/// <summary>
		/// Arguments bind by position, so their order must match Excel's. AccessMode is the one
		/// argument typed as an enum rather than an object VARIANT, so it is sent as that enum's
		/// integer value.
		/// </summary>
		[DispId(1925)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SaveAs([In][Optional][MarshalAs(UnmanagedType.Struct)] object Filename, [In][Optional][MarshalAs(UnmanagedType.Struct)] object FileFormat, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Password, [In][Optional][MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ReadOnlyRecommended, [In][Optional][MarshalAs(UnmanagedType.Struct)] object CreateBackup, [In][Optional] XlSaveAsAccessMode AccessMode, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ConflictResolution, [In][Optional][MarshalAs(UnmanagedType.Struct)] object AddToMru, [In][Optional][MarshalAs(UnmanagedType.Struct)] object TextCodepage, [In][Optional][MarshalAs(UnmanagedType.Struct)] object TextVisualLayout, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Local);
	}
}
