/*
 * A type-equivalent local copy of Excel's chart-type enum, holding only the line value.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	[TypeIdentifier("00020813-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Excel.XlChartType")]
	public enum XlChartType
	{
		xlLine = 4
	}
}
