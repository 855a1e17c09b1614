using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// Coclass interface of Excel.Application. The code creates it from CLSID 00024500-... with
	/// Activator.CreateInstance, so it needs no CoClass attribute.
	/// </summary>
	[ComImport]
	[Guid("000208D5-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Application : _Application
	{
	}
}
