namespace ZedGraph
{
	/// <summary>
	/// Riders of a chart, with every spelling the panes, the context menu and the graph files use.
	/// INDEPENDENT: one rider per curve, each moved on its own; CONNECTED: one X for all curves,
	/// moving one rider moves them all.
	/// </summary>
	public enum GraphRidersType
	{
		None = 0, NOTHING = None, NotActive = None, RidersNone = None,
		INDEPENDENT = 1, IndependentRiders = INDEPENDENT, X_Rider_Per_Curve = INDEPENDENT, X = INDEPENDENT, Vertical = INDEPENDENT, RidersLinear = INDEPENDENT,
		CONNECTED = 2, ConectorRiders = CONNECTED, X_Rider_For_All_Curves = CONNECTED, Y = CONNECTED, Horizontal = CONNECTED, RidersTriangle = CONNECTED,
	}
}
