namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// How a point is represented in the file. CPIPOINT, SPHERE, CUBE and Tree carry the names of
    /// the matching CpiObjectType members; POINT is the plain point of a GIS layer.
    /// </summary>
    public enum ExportablePointType
    {
        CPIPOINT,
        POINT,
        SPHERE,
        CUBE,
        Tree
    }
}
