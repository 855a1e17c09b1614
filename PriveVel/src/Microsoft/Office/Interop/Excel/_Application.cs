/*
 * Declares only the application members the code calls, each invoked through IDispatch by its
 * DispId.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// Excel's _Application; the code reaches it through the Application interface below.
	/// </summary>
	[ComImport]
	[Guid("000208D5-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _Application
	{
		/// <summary>
		/// Entry point to the collection of open workbooks.
		/// </summary>
		[DispId(572)]
		Workbooks Workbooks { [DispId(572)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// False keeps the Excel window hidden during automation.
		/// </summary>
		[DispId(558)]
		bool Visible { [DispId(558)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(558)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

		/// <summary>
		/// False suppresses Excel's prompts, such as the overwrite question SaveAs would otherwise
		/// ask.
		/// </summary>
		[DispId(343)]
		bool DisplayAlerts { [DispId(343)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(343)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

		/// <summary>
		/// Closes the Excel application.
		/// </summary>
		[DispId(302)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Quit();
	}
}
