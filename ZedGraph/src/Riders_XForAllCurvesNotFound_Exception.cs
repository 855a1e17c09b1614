using System;

namespace ZedGraph
{
	/// <summary>
	/// Thrown when connected riders find no X shared by all curves (no curve, or curves whose X
	/// ranges do not overlap).
	/// </summary>
	public class Riders_XForAllCurvesNotFound_Exception : Exception
	{
		public Riders_XForAllCurvesNotFound_Exception() : base("No X value is shared by all curves") { }
	}
}
