/*
 * The Worksheet type that sheets are cast to; it adds nothing to _Worksheet and shares its
 * interface id.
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
	public interface Worksheet : _Worksheet
	{
	}
}
