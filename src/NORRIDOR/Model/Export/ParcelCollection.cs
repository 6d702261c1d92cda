namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// The parcels gathered for one selected parcel: the selected one first, then every parcel of the
    /// drawing.
    /// </summary>
    public class ParcelCollection : List<ExportableParcel>
    {
    }
}
