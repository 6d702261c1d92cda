/*
 * Wraps a parcel boundary curve and its exportable parcel data so the parcel can be written out as
 * a line object with parcel attributes. GetBoundaryType picks one of three subclasses by the
 * curve's runtime type. Each subclass reads vertices and length from its own kind of polyline and
 * sets Z to 0 where it rebuilds points. GetProperties turns the parcel data and a vertex count
 * from the caller into a fixed list of named properties. The 2d and 3d vertex reads open each
 * vertex by id, so they need an open transaction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    abstract partial class CpiParcelObject
    {
        /// <summary>
        /// The curve is stored as a plain Curve, and each subclass casts it back to its own
        /// polyline type. A curve of another type would throw InvalidCastException on first use.
        /// </summary>
        protected Curve BoundaryToExport { get; set; }
        public CpiParcelObject(Curve boundaryToExport, Export.ExportableParcel parcelToExport)
        {
            this.BoundaryToExport = boundaryToExport;
            this.ParcelToExport = parcelToExport;
        }

        public static CpiParcelObject GetBoundaryType(Curve boundaryToExport, Export.ExportableParcel parcelToExport)
        {
            // The match is on the exact runtime class name. Derived classes and any other curve,
            // such as a Line or Arc, fall to the default and return null, so callers must check
            // the result. A null curve throws NullReferenceException here. For example, a
            // lightweight Polyline boundary gives a BoundaryAsPolyline.
            switch (boundaryToExport.GetType().Name)
            {
                case "Polyline":
                    return new BoundaryAsPolyline(boundaryToExport, parcelToExport);
                case "Polyline3d":
                    return new BoundaryAsPolyline3d(boundaryToExport, parcelToExport);
                case "Polyline2d":
                    return new BoundaryAsPolyline2d(boundaryToExport, parcelToExport);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns ten properties in a fixed order. The point count comes from the caller, not from
        /// GetVertices. Name, description, site, area, perimeter, style and layer are read from
        /// ParcelToExport. Area and perimeter are only labelled m2 and m; no conversion happens
        /// here.
        /// </summary>
        public List<C3DSolidProperties> GetProperties(int NumberOfVertices)
        {
            return new List<C3DSolidProperties>()
            {
                new C3DSolidProperties() {Name = "cpiComponentType", Value = "line"},
                new C3DSolidProperties() {Name = "norridor_c3d_ComponentType", Value = "parcel"},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_pointcount", ValueLong = NumberOfVertices},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_name", Value = ParcelToExport.Name},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_description", Value = ParcelToExport.Description},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_site", Value = ParcelToExport.SiteName},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_area_2D", ValueDouble = ParcelToExport.Area, Unit  = "m2"},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_perimeter_2D", ValueDouble = ParcelToExport.Length, Unit = "m"},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_style", Value = ParcelToExport.Style},
                new C3DSolidProperties() {Name = "norridor_c3d_parcel_layer", Value = ParcelToExport.LayerName},
            };
        }

        public abstract double GetLength();
    }

    class BoundaryAsPolyline : CpiParcelObject
    {
        public BoundaryAsPolyline(Curve boundaryToExport, Export.ExportableParcel parcelToExport)
            : base(boundaryToExport, parcelToExport)
        { }

        /// <summary>
        /// Reads each vertex through its 2D coordinates and places it at Z = 0, so the polyline's
        /// elevation is dropped. A vertex at (5, 7) on a polyline at elevation 12 becomes (5, 7,
        /// 0).
        /// </summary>
        public override Point3dCollection GetVertices()
        {
            var poly = (Polyline)base.BoundaryToExport;
            Point3dCollection points = new Point3dCollection();
            for (int i = 0; i < poly.NumberOfVertices; i++)
            {
                Point3d p = new Point3d(poly.GetPoint2dAt(i).X, poly.GetPoint2dAt(i).Y, 0d);
                points.Add(p);
            }
            return points;
        }

        /// <summary>
        /// Returns the curve's own Length, so bulged arc segments, and the closing segment of a
        /// closed polyline, are measured as the polyline defines them.
        /// </summary>
        public override double GetLength()
        {
            return (((Polyline)base.BoundaryToExport).Length);
        }
    }

    class BoundaryAsPolyline3d : CpiParcelObject
    {
        public BoundaryAsPolyline3d(Curve boundaryToExport, Export.ExportableParcel parcelToExport)
            : base(boundaryToExport, parcelToExport)
        { }

        public override Point3dCollection GetVertices()
        {
            var poly = (Polyline3d)base.BoundaryToExport;
            Point3dCollection points = new Point3dCollection();
            // Each vertex is a separate database object opened by id for read, which relies on the
            // caller's transaction. Z is replaced by 0 so the output is flat like the lightweight
            // polyline case.
            foreach (PolylineVertex3d vert in poly.Cast<ObjectId>().Select(id => id.GetObject(OpenMode.ForRead)))
            {
                Point3d point = new Point3d(vert.Position.X, vert.Position.Y, 0);
                points.Add(point);
            }
            return points;

        }

        /// <summary>
        /// Measures the 2D perimeter rather than the 3D length. Vertices are copied into a
        /// temporary in-memory Polyline with zero bulge and width, and that polyline is then
        /// closed. A 10 by 10 square with four vertices at different heights gives 40.
        /// </summary>
        public override double GetLength()
        {
            var poly = (Polyline3d)base.BoundaryToExport;
            Polyline flattenedPoly = new Polyline();
            int n = 0;
            foreach (PolylineVertex3d vert in poly.Cast<ObjectId>().Select(id => id.GetObject(OpenMode.ForRead)))
            {
                Point2d point = new Point2d(vert.Position.X, vert.Position.Y);
                flattenedPoly.AddVertexAt(n, point, 0d, 0d, 0d);
                n++;
            }
            // Closing is forced whatever the source polyline's Closed flag is, so the segment from
            // the last vertex back to the first is always counted.
            flattenedPoly.Closed = true;
            return flattenedPoly.Length;
        }
    }

    class BoundaryAsPolyline2d : CpiParcelObject
    {
        public BoundaryAsPolyline2d(Curve boundaryToExport, Export.ExportableParcel parcelToExport)
            : base(boundaryToExport, parcelToExport)
        { }

        public override Point3dCollection GetVertices()
        {
            var poly = (Polyline2d)base.BoundaryToExport;
            Point3dCollection points = new Point3dCollection();
            // Vertex positions are added as stored, without resetting Z, unlike the other two
            // boundary types.
            foreach (Vertex2d vert in poly.Cast<ObjectId>().Select(id => id.GetObject(OpenMode.ForRead)))
            {
                points.Add(vert.Position);
            }
            return points;

        }

        /// <summary>
        /// Returns the Polyline2d's own length. Unlike the 3d variant, nothing is flattened or
        /// closed here.
        /// </summary>
        public override double GetLength()
        {
            return (((Polyline2d)base.BoundaryToExport).Length);
        }
    }
}
