namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    /// <summary>
    /// Kinds of surfaces, to be combined; All is every kind.
    /// </summary>
    [Flags]
    public enum FlaggedSurfaceType
    {
        GridSurface = 1,
        GridVolumeSurface = 2,
        TinSurface = 4,
        TinVolumeSurface = 8,
        All = GridSurface | GridVolumeSurface | TinSurface | TinVolumeSurface,
    }
}
