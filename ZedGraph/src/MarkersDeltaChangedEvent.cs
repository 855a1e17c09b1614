using System;
using System.Collections.Generic;

namespace ZedGraph
{
	public delegate void MarkersDeltaChangedEvent(object sender, MarkersDeltaChanged_EventArgs e);

	public class MarkersDeltaChanged_EventArgs : EventArgs
	{
		public MarkersDeltaChanged_EventArgs(PointPair majorLocation, double deltaBetweenMarkers, List<double> majorMarkerCurvsCrossPoints)
		{
			MajorLocation = majorLocation;
			DeltaBetweenMarkers = deltaBetweenMarkers;
			MajorMarkerCurvsCrossPoints = majorMarkerCurvsCrossPoints;
		}

		/// <summary>(MajorX, MajorY) of the major marker.</summary>
		public PointPair MajorLocation { get; }
		/// <summary>Minor minus major, on the markers' axis.</summary>
		public double DeltaBetweenMarkers { get; }
		/// <summary>
		/// One value per curve, in curve-list order, where the major marker crosses it: the curve's
		/// Y for X markers, its X for Y markers, NaN where it does not cross. Null when no curve is
		/// crossed.
		/// </summary>
		public List<double> MajorMarkerCurvsCrossPoints { get; }
	}
}
