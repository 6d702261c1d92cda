namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// The kind of geometry of a GIS layer.
    /// </summary>
    public enum GisType
    {
        Point,
        Line,
        Polygon
    }
}
