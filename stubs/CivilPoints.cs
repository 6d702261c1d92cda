// Stand-in for the CAD host's API (Civil COGO points, point user-defined properties and point styles):
// plain in-memory objects, not the host.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class CogoPoint : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        private readonly Dictionary<UDP, object> udpValues = new();

        /// <summary>Stand-in only: a point that is not in a drawing yet; append it to model space to add it.</summary>
        public CogoPoint() { }

        public int PointNumber { get; set; }
        public string PointName { get; set; }
        public string RawDescription { get; set; }

        /// <summary>Kept as set: the stand-in has no description keys to expand the raw description.</summary>
        public string FullDescription { get; set; }

        public double Easting { get; set; }
        public double Northing { get; set; }
        public double Elevation { get; set; }
        public Point3d Location => new Point3d(Easting, Northing, Elevation);
        public ObjectId StyleId { get; set; }

        public override Extents3d GeometricExtents => new Extents3d(Location, Location);

        public string GetUDPValue(UDPString udp) => (string)GetUDPValue((UDP)udp);
        public double GetUDPValue(UDPDouble udp) => (double)GetUDPValue((UDP)udp);
        public int GetUDPValue(UDPInteger udp) => (int)GetUDPValue((UDP)udp);
        public bool GetUDPValue(UDPBoolean udp) => (bool)GetUDPValue((UDP)udp);
        public string GetUDPValue(UDPEnumeration udp) => (string)GetUDPValue((UDP)udp);

        /// <summary>Stand-in only: sets the point's value of a user-defined property.</summary>
        public void SetUDPValue(UDP udp, object value) => udpValues[udp] = value;

        private object GetUDPValue(UDP udp)
            => udpValues.TryGetValue(udp, out var value) ? value
            : throw new NotSupportedException("the stand-in holds only the values set on the point");
    }

    /// <summary>The points of a drawing: the COGO points in its model space, in the order they were added.</summary>
    public partial class CogoPointCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;
        internal CogoPointCollection(Database database) { this.database = database; }

        public IEnumerator<ObjectId> GetEnumerator() => database.ModelSpaceIds(o => o is CogoPoint).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A user-defined property; the subtypes are stand-in only to create.</summary>
    public abstract partial class UDP
    {
        public string Name { get; set; }
    }

    public partial class UDPString : UDP { }

    public partial class UDPDouble : UDP { }

    public partial class UDPInteger : UDP { }

    public partial class UDPBoolean : UDP { }

    public partial class UDPEnumeration : UDP { }

    public partial class UDPCollection : IEnumerable<UDP>
    {
        private readonly List<UDP> udps = new();

        /// <summary>Stand-in only: adds a user-defined property.</summary>
        public void Add(UDP udp) => udps.Add(udp);

        public IEnumerator<UDP> GetEnumerator() => udps.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public partial class PointStyle : DBObject
    {
        public string Name { get; private set; }

        /// <summary>Stand-in only: adds a point style of that name to the database.</summary>
        public static ObjectId Add(Database database, string name) => database.Add(new PointStyle { Name = name });
    }
}
