namespace NORRIDOR.Helpers
{
    /// <summary>
    /// Imported with using static by PressureNetworkSolids.cs; no member of it is called yet.
    /// </summary>
    public static class Gitcommit
    {
    }
}
