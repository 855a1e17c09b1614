namespace CyleZo
{
    /// <summary>
    /// The velocity filter groups of FenreRelPIDRegulating: the panel and logic of
    /// FenreRelPIDPosition_Filters, built for the velocity filters.
    /// </summary>
    public class Velocity_Filters : FenreRelPIDPosition_Filters
    {
        protected override bool IsPositionFilters { get { return false; } }
    }
}
