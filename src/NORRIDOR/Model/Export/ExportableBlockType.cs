namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// How a block reference is represented in the file: as a point, a sphere, a cube or a tree at its
    /// insertion point, or exploded into the solids its block holds.
    /// </summary>
    public enum ExportableBlockType
    {
        CPIPOINT,
        SPHERE,
        CUBE,
        Tree,
        Explode
    }

    /// <summary>
    /// The kind of a block reference, told by its attribute tags.
    /// </summary>
    public enum TypeOfBlock
    {
        Normal,
        RoadSign,
        RoadMarking
    }
}
