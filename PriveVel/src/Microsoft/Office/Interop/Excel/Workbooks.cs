/*
 * Embedded Excel interop interface for the workbooks collection. It declares Add and two Open
 * entry points, each bound to a fixed dispatch id. LCIDConversion gives the position in the
 * unmanaged signature where the runtime inserts the locale id, so the declared parameter lists
 * must keep their exact order and count.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport]
	[TypeIdentifier]
	[Guid("000208DB-0000-0000-C000-000000000046")]
	[DefaultMember("_Default")]
	public interface Workbooks : IEnumerable
	{
		/// <summary>
		/// Template is optional. LCIDConversion(1) places the locale id in the second unmanaged
		/// slot, after Template.
		/// </summary>
		[DispId(181)]
		[LCIDConversion(1)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Workbook Add([In][Optional][MarshalAs(UnmanagedType.Struct)] object Template);

		/// <summary>
		/// _Open takes thirteen arguments, and only Filename is required. LCIDConversion(13) puts
		/// the locale id after all of them.
		/// </summary>
		[DispId(682)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[LCIDConversion(13)]
		Workbook _Open([In][MarshalAs(UnmanagedType.BStr)] string Filename, [In][Optional][MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Password, [In][Optional][MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In][Optional][MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Origin, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Delimiter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Editable, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Notify, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Converter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object AddToMru);

		/// <summary>
		/// Open adds Local and CorruptLoad to the _Open list, fifteen arguments in all, and the
		/// locale id follows as the sixteenth.
		/// </summary>
		[DispId(1923)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[LCIDConversion(15)]
		Workbook Open([In][MarshalAs(UnmanagedType.BStr)] string Filename, [In][Optional][MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Password, [In][Optional][MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In][Optional][MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Origin, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Delimiter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Editable, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Notify, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Converter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object AddToMru, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Local, [In][Optional][MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
	}
}
