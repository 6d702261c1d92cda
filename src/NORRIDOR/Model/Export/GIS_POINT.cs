namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// The level of detail of the points of GIS layers: LOD0 writes them as points, a higher level as
    /// default components.
    /// </summary>
    public enum GIS_POINT
    {
        LOD0,
        LOD1
    }
}
