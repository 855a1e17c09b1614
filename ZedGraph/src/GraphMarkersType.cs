namespace ZedGraph
{
	/// <summary>
	/// Marker lines of a chart. The panes, the context menu (by name, through Enum.Parse) and the
	/// graph files spell the same three meanings differently, so each spelling is an alias of the
	/// one value. X: two vertical lines moved along X; Y: two horizontal lines moved along Y.
	/// </summary>
	public enum GraphMarkersType
	{
		None = 0, NOTHING = None, NotActive = None, MarkersNone = None,
		X = 1, VERTICAL = X, Vertical = X, VerticalMarkers = X, MarkersVertical = X, Horizontal_Double_Line = X,
		Y = 2, HORIZONTAL = Y, Horizontal = Y, HorizontalMarkers = Y, MarkersHorizontal = Y, Vertical_Double_Line = Y,
	}
}
