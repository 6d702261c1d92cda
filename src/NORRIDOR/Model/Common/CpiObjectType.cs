namespace NORRIDOR.Model.Common
{
    /// <summary>
    /// Category of an exported object; it picks the point numbering and the geometry written for the
    /// object, and the names are written as container names and property keys.
    /// </summary>
    public enum CpiObjectType
    {
        Corridors,
        Surfaces,
        Structures,
        Pipes,
        PipeNetworks,
        Appurtenance,
        PressurePipe,
        PressureFitting,
        Lines,
        Parcels,
        CPIPOINT,
        SPHERE,
        CUBE,
        Tree,
        Hatches,
        Alignments,
        GISLine,
        GISCPIPoint,
        Solids,
        BlockCPIPoint,
        Blocks,
        Points,
        GIS
    }
}
