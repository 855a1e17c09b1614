/*
 * Late-bound view of an Excel chart: calls go through IDispatch by DispId, so only the two members
 * used need declaring.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// Excel's _Chart, under the name ChartObject.Chart uses.
	/// </summary>
	[ComImport]
	[Guid("000208D6-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Chart
	{
		/// <summary>
		/// Set to an XlChartType value such as xlLine.
		/// </summary>
		[DispId(1400)]
		XlChartType ChartType { [DispId(1400)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(1400)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

		/// <summary>
		/// Source is the data Range; PlotBy may be omitted or given an XlRowCol value.
		/// </summary>
		[DispId(1413)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetSourceData([In][MarshalAs(UnmanagedType.Interface)] Range Source, [In][Optional][MarshalAs(UnmanagedType.Struct)] object PlotBy);
	}
}
