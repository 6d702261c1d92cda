/*
 * Turns one MapGuide feature geometry into vertex sets and a property list on a CpiObject for
 * export. GISInformation.GetGeometryInformation picks a subclass from the geometry type. The
 * caller then asks that object for vertices through GetVertices, which also sets the object's
 * type, and for attributes through SetCpiProperties. A static property holds the geometry, so
 * every instance reads whatever geometry was stored last. Lines are buffered into thin polygons,
 * and curve polygons have their arcs sampled into points. Points become a single vertex or a
 * sphere, cube or tree solid, as the family chooses.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using NORRIDOR.Model.Properties;
using OSGeo.MapGuide;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NORRIDOR.Model
{
    /// <summary>
    /// Base of the geometry-specific exporters; each subclass supplies the vertex extraction, the
    /// GIS type and the property tagging for one kind of MgGeometry.
    /// </summary>
    public abstract class GISInformation
    {
        /// <summary>
        /// Static, so a single value is shared by every instance: each constructor and
        /// GetGeometryInformation overwrite it, and GetVertices, SetCpiProperties and GetIsclosed
        /// on any instance read the geometry most recently stored.
        /// </summary>
        protected static MgGeometry GeometryToExport { get; set; }
        public GISInformation(MgGeometry geometryToExport)
        {
            GeometryToExport = geometryToExport;
        }
        /// <summary>
        /// Adds fixed tags for the geometry kind, then copies the feature reader's values for each
        /// named property onto the object.
        /// </summary>
        public abstract void SetCpiProperties(CpiObject cpiObject, List<string> properties, MgFeatureReader featureReader, ExportModel model);

        /// <summary>
        /// The vertex sets of the geometry: the outer list holds the solids (one, or a tree's top and
        /// base), each a list of faces or rings. It also sets the object's type.
        /// </summary>
        public abstract List<List<Point3dCollection>> GetVertices(CpiObject cpiobject, ExportModel model, CpiFamily family);

        /// <summary>
        /// Stores the geometry first, then dispatches on its type; the subclass constructors store
        /// the same geometry again.
        /// </summary>
        public static GISInformation GetGeometryInformation(MgGeometry geometryToExport)
        {
            GeometryToExport = geometryToExport;
            switch (GeometryToExport.GeometryType)
            {
                case MgGeometryType.Point:
                    return new CpiGisPoint(GeometryToExport);
                case MgGeometryType.LineString:
                    return new CpiGisLineString(GeometryToExport);
                case MgGeometryType.Polygon:
                    return new CpiGisPolygon(GeometryToExport);
                case MgGeometryType.CurveString:
                    // hack to make the curvelines appear 
                    // by doing this we trick the gis importer to think it is a line string
                    return new CpiGisLineString(GeometryToExport);
                case MgGeometryType.CurvePolygon:
                    return new CpiCurvePolygon(GeometryToExport);
                // Any other geometry type, such as a multi-geometry, gets no exporter, so callers
                // must handle a null result.
                default:
                    return null;
            }
        }
        public abstract GisType GetTypeOfObject();

        /// <summary>
        /// Reads the shared static geometry, so the answer is for the geometry stored last, which
        /// after CpiGisLineString.GetVertices is its buffered polygon.
        /// </summary>
        public bool GetIsclosed()
        {
            return ((MgGeometricEntity)GeometryToExport).IsClosed();
        }
    }
    /// <summary>
    /// Exports a plain polygon as one closed ring of points; interior rings are not read.
    /// </summary>
    class CpiGisPolygon : GISInformation
    {
        public CpiGisPolygon(MgGeometry geometryToExport) : base(geometryToExport)
        {}

        /// <summary>
        /// Returns the exterior ring's coordinates in order, including the closing vertex, wrapped as
        /// a single polygon in a single result.
        /// </summary>
        public override List<List<Point3dCollection>> GetVertices(CpiObject cpiobject, ExportModel model, CpiFamily family)
        {
            List<List<Point3dCollection>> result = new List<List<Point3dCollection>>();
            List<Point3dCollection> polygon = new List<Point3dCollection>();
            Point3dCollection SingleCollection = new Point3dCollection();

            // Only the exterior ring is walked; holes in the polygon are dropped from the vertex
            // set.
            var coordinatesIterator = ((MgPolygon)GeometryToExport).GetExteriorRing().GetCoordinates();
            while(coordinatesIterator.MoveNext())
            {
                var coordinate = coordinatesIterator.GetCurrent();
                // A 2D source coordinate has NaN for Z, which is flattened to 0 so the point lies
                // at elevation zero.
                if (double.IsNaN(coordinate.Z))
                {
                    SingleCollection.Add(new Point3d(coordinate.X, coordinate.Y, 0));
                }
                else
                {
                    SingleCollection.Add(new Point3d(coordinate.X, coordinate.Y, coordinate.Z));
                }
            }

            polygon.Add(SingleCollection);
            // Tagged as a GIS line, the same object type CpiGisLineString and CpiCurvePolygon
            // give.
            cpiobject.objectType = CpiObjectType.GISLine;
            result.Add(polygon);

            return result;
        }
        public override GisType GetTypeOfObject()
        {
            return GisType.Polygon;
        }

        /// <summary>
        /// Unlike the other three subclasses, GetPropertyType also sits inside a try here, so a
        /// property name the reader cannot resolve is skipped instead of throwing out of the loop.
        /// </summary>
        public override void SetCpiProperties(CpiObject cpiObject, List<string> properties, MgFeatureReader featureReader, ExportModel model)
        {
            // These three tags come before the feature's own properties, so a feature property of
            // the same name is added after them rather than replacing them.
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "gis" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_type", Value = "polygon" });

            foreach (string item in properties)
            {
                try
                {
                    // Any exception from the type lookup lands in the outer empty catch and the
                    // property is left out.
                    int type = featureReader.GetPropertyType(item);

                    // Feature, raster and geometry values cannot be stored as a scalar value, so
                    // they are passed over.
                    if (type == MgPropertyType.Feature || type == MgPropertyType.Raster || type == MgPropertyType.Geometry)
                    {
                        continue;
                    }
                    try
                    {
                        // Property types not listed in the switch, such as blobs, add nothing; a
                        // read that throws is swallowed so the remaining properties are still
                        // copied.
                        switch (type)
                        {
                            case MgPropertyType.Boolean:
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetBoolean(item).ToString() });
                                break;
                            case MgPropertyType.Byte:
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetByte(item).ToString() });
                                break;
                            case MgPropertyType.Double:
                                // Numbers go into ValueDouble or ValueLong rather than the string
                                // Value, so their numeric type is kept; booleans, bytes and dates
                                // are stored as text.
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = featureReader.GetDouble(item) });
                                break;
                            case MgPropertyType.Int16:
                                // Int16 and Int32 values widen into ValueLong with no loss; a
                                // Single is widened to double below.
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt16(item) });
                                break;
                            case MgPropertyType.Int32:
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt32(item) });
                                break;
                            case MgPropertyType.Int64:
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt64(item) });
                                break;
                            case MgPropertyType.Single:
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = Convert.ToDouble(featureReader.GetSingle(item)) });
                                break;
                            case MgPropertyType.String:
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetString(item) });
                                break;
                            case MgPropertyType.DateTime:
                                cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetDateTime(item).ToString() });
                                break;
                        }
                    }
                    catch { }
                }
                catch { }
            }
        }
    }
    /// <summary>
    /// Exports line strings, and curve strings routed here by GetGeometryInformation, as the
    /// outline of a thin buffered polygon.
    /// </summary>
    class CpiGisLineString : GISInformation
    {
        public CpiGisLineString(MgGeometry geometryToExport) : base(geometryToExport)
        {
        }

        /// <summary>
        /// The buffer step below replaces the shared static geometry with a polygon about 0.01
        /// units wide, which is why the cast to MgPolygon that follows succeeds for a line input.
        /// </summary>
        public override List<List<Point3dCollection>> GetVertices(CpiObject cpiobject, ExportModel model, CpiFamily family)
        {
            List<List<Point3dCollection>> result = new List<List<Point3dCollection>>();
            List<Point3dCollection> polygon = new List<Point3dCollection>();
            Point3dCollection SingleCollection = new Point3dCollection();

            // Use Buffer to make dem appear
            GeometryToExport = GeometryToExport.Buffer(0.01, null);

            // The buffered outline is walked like a polygon's exterior ring; a 2D outline has NaN
            // for Z and is put at elevation 0.
            var coordinatesIterator = ((MgPolygon)GeometryToExport).GetExteriorRing().GetCoordinates();
            while (coordinatesIterator.MoveNext())
            {
                var coordinate = coordinatesIterator.GetCurrent();
                if (double.IsNaN(coordinate.Z))
                {
                    Point3d pointToAdd = new Point3d(coordinate.X, coordinate.Y, 0);
                    // Contains checks the whole collection, so a coordinate equal to any point
                    // already collected is dropped, including the ring's closing vertex; the
                    // result is an open list of the outline's distinct points.
                    if(!(SingleCollection.Contains(pointToAdd)))
                    {
                        SingleCollection.Add(pointToAdd);
                    }
                }
                else
                {
                    Point3d pointToAdd = new Point3d(coordinate.X, coordinate.Y, coordinate.Z);

                    if(!(SingleCollection.Contains(pointToAdd)))
                    {
                        SingleCollection.Add(pointToAdd);
                    }
                }
            }

            polygon.Add(SingleCollection);
            // A line is tagged GISLine, the same object type polygons get.
            cpiobject.objectType = CpiObjectType.GISLine;
            result.Add(polygon);

            return result;
        }

        public override GisType GetTypeOfObject()
        {
            return GisType.Line;
        }

        /// <summary>
        /// GetPropertyType is called outside the try, so an exception from it ends the loop and
        /// propagates to the caller; only a failed value read is swallowed.
        /// </summary>
        public override void SetCpiProperties(CpiObject cpiObject, List<string> properties, MgFeatureReader featureReader, ExportModel model)
        {
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "gis" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_type", Value = "line" });

            foreach (string item in properties)
            {
                // For example, a name absent from the reader makes this call throw, and the
                // properties after it are not copied.
                int type = featureReader.GetPropertyType(item);

                if (type == MgPropertyType.Feature || type == MgPropertyType.Raster || type == MgPropertyType.Geometry)
                {
                    continue;
                }
                try
                {
                    switch (type)
                    {
                        case MgPropertyType.Boolean:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetBoolean(item).ToString() });
                            break;
                        case MgPropertyType.Byte:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetByte(item).ToString() });
                            break;
                        case MgPropertyType.Double:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = featureReader.GetDouble(item) });
                            break;
                        case MgPropertyType.Int16:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt16(item) });
                            break;
                        case MgPropertyType.Int32:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt32(item) });
                            break;
                        case MgPropertyType.Int64:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt64(item) });
                            break;
                        case MgPropertyType.Single:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = Convert.ToDouble(featureReader.GetSingle(item)) });
                            break;
                        case MgPropertyType.String:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetString(item) });
                            break;
                        case MgPropertyType.DateTime:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetDateTime(item).ToString() });
                            break;
                    }
                }
                catch { }
            }
        }
    }
    /// <summary>
    /// Exports a point feature either as a single vertex or as a solid built around it, chosen per
    /// family.
    /// </summary>
    class CpiGisPoint : GISInformation
    {
        public CpiGisPoint(MgGeometry geometryToExport) : base(geometryToExport)
        {
        }

        /// <summary>
        /// The family's SelectedvalueGIS picks the shape and TextBoxValueGIS gives its size; if it
        /// matches none of the four cases, an empty result is returned and objectType is left
        /// unchanged.
        /// </summary>
        public override List<List<Point3dCollection>> GetVertices(CpiObject cpiobject, ExportModel model, CpiFamily family)
        {
            var result = new List<List<Point3dCollection>>();
            MgPoint point = (MgPoint)GeometryToExport;
            Point3d pointToBeDrawn;
            List<Point3dCollection> pointResult = new List<Point3dCollection>();
            // A NaN Z, as in a 2D point, is replaced by 0 so the solid sits at elevation zero.
            if (!double.IsNaN(point.Coordinate.Z))
                pointToBeDrawn = new Point3d(point.Coordinate.X, point.Coordinate.Y, point.Coordinate.Z);
            else
                pointToBeDrawn = new Point3d(point.Coordinate.X, point.Coordinate.Y, 0);

            // A single one-point collection wrapped twice, one solid with one face, matching the
            // nested shape the other subclasses return.
            if (family.SelectedvalueGIS == ExportablePointType.POINT)
            {
                Point3dCollection singlePoint = new Point3dCollection();
                singlePoint.Add(pointToBeDrawn);
                pointResult.Add(singlePoint);
                result.Add(pointResult);
                cpiobject.objectType = CpiObjectType.GISCPIPoint;
            }
            else if(family.SelectedvalueGIS == ExportablePointType.SPHERE)
            {
                // The sphere's faces form one solid, so they are added as a single entry in the
                // outer list.
                pointResult = SolidHelper.GetSphereFaces(family.TextBoxValueGIS, pointToBeDrawn);
                result.Add(pointResult);
                cpiobject.objectType = CpiObjectType.SPHERE;
            }
            else if(family.SelectedvalueGIS == ExportablePointType.CUBE)
            {
                // The cube faces also form one solid added as one entry.
                pointResult = SolidHelper.GetCubeFaces(family.TextBoxValueGIS, pointToBeDrawn);
                result.Add(pointResult);
                cpiobject.objectType = CpiObjectType.SPHERE;
            }
            else if(family.SelectedvalueGIS == ExportablePointType.Tree)
            {
                // Tree faces already come split into solids, so the helper's list replaces the
                // result rather than being added to it.
                result = SolidHelper.GetTreeFaces(family.TextBoxValueGIS, pointToBeDrawn);
                cpiobject.objectType = CpiObjectType.SPHERE;
            }
            return result;
        }

        public override GisType GetTypeOfObject()
        {
            return GisType.Point;
        }

        /// <summary>
        /// Records the point's coordinates as properties as well as its geometry; Z is recorded as
        /// 0 in metres when the source point has no Z.
        /// </summary>
        public override void SetCpiProperties(CpiObject cpiObject, List<string> properties, MgFeatureReader featureReader, ExportModel model)
        {
            MgPoint point = (MgPoint)GeometryToExport;

            // The model's point type sets the component type: LOD0 tags it as a point, any other
            // level as default.
            if (model.GisPointType == GIS_POINT.LOD0)
            {
                cpiObject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "point" });
            }
            else
            {
                cpiObject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "default" });
            }

            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "gis" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_type", Value = "point" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_point_X", ValueDouble = point.Coordinate.X });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_point_Y", ValueDouble = point.Coordinate.Y });
            // A NaN Z is stored as 0.00, matching the elevation GetVertices draws the point at.
            if (!double.IsNaN(point.Coordinate.Z))
                cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_point_Z", ValueDouble = point.Coordinate.Z, Unit = "m" });
            else
                cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_point_Z", ValueDouble = 0.00, Unit = "m" });

            // Same scalar copy as the line exporter: GetPropertyType outside the try throws to the
            // caller, while failed value reads are skipped.
            foreach (string item in properties)
            {
                int type = featureReader.GetPropertyType(item);

                if (type == MgPropertyType.Feature || type == MgPropertyType.Raster || type == MgPropertyType.Geometry)
                {
                    continue;
                }
                try
                {
                    switch (type)
                    {
                        case MgPropertyType.Boolean:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetBoolean(item).ToString() });
                            break;
                        case MgPropertyType.Byte:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetByte(item).ToString() });
                            break;
                        case MgPropertyType.Double:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = featureReader.GetDouble(item) });
                            break;
                        case MgPropertyType.Int16:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt16(item) });
                            break;
                        case MgPropertyType.Int32:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt32(item) });
                            break;
                        case MgPropertyType.Int64:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt64(item) });
                            break;
                        case MgPropertyType.Single:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = Convert.ToDouble(featureReader.GetSingle(item)) });
                            break;
                        case MgPropertyType.String:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetString(item) });
                            break;
                        case MgPropertyType.DateTime:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetDateTime(item).ToString() });
                            break;
                    }
                }
                catch { }
            }
        }
    }
    /// <summary>
    /// Exports a polygon whose exterior ring may hold circular arcs, turning each arc into a run of
    /// points spaced by the model's arc interval.
    /// </summary>
    class CpiCurvePolygon : GISInformation
    {
        public CpiCurvePolygon(MgGeometry geometryToExport) : base(geometryToExport)
        { }


        public override GisType GetTypeOfObject()
        {
            return GisType.Polygon;
        }

        /// <summary>
        /// Returns the exterior ring as one polygon in a single result, segment by segment: a linear
        /// segment gives its coordinates, an arc its start, the points sampled along it every
        /// AlignmentArcInterval and its end. Where a segment starts at the point the one before ended,
        /// the point is not repeated.
        /// </summary>
        public override List<List<Point3dCollection>> GetVertices(CpiObject cpiobject, ExportModel model, CpiFamily family)
        {
            List<List<Point3dCollection>> result = new List<List<Point3dCollection>>();
            List<Point3dCollection> polygon = new List<Point3dCollection>();
            Point3dCollection SingleCollection = new Point3dCollection();

            // Only the exterior ring is walked; interior rings are ignored, as for plain polygons.
            MgCurveRing ring = ((MgCurvePolygon)GeometryToExport).GetExteriorRing();
            for (int i = 0; i < ring.GetCount(); i++)
            {
                MgCurveSegment segment = ring.GetSegment(i);
                List<Point3d> points = new List<Point3d>();
                // Segments that are neither arcs nor linear add no points.
                if (segment is MgArcSegment arcSegment)
                {
                    Point3d start = ConvertToPoint3D(arcSegment.GetStartCoordinate());
                    Point3d end = ConvertToPoint3D(arcSegment.GetEndCoordinate());
                    // The arc is rebuilt from its start, middle control point and end, then turned
                    // into an Arc so it can be sampled by distance along its length.
                    Arc arc = ConvertCircularArcToArc(new CircularArc3d(start, ConvertToPoint3D(arcSegment.GetControlCoordinate()), end));
                    points.Add(start);
                    // An arc shorter than the interval gives back its own end points, which the
                    // segment's coordinates already stand for.
                    foreach (Point3d point in GetVertices(arc, model.AlignmentArcInterval))
                    {
                        // Interior samples only: start and end are added from the segment's own
                        // coordinates either side of this loop, so the fallback start and end
                        // returned for a short arc are not duplicated.
                        if (point != arc.StartPoint && point != arc.EndPoint) points.Add(point);
                    }
                    points.Add(end);
                }
                else if (segment is MgLinearSegment linearSegment)
                {
                    // A linear segment gives all its coordinates, including both its ends.
                    var coordinatesIterator = linearSegment.GetCoordinates();
                    while (coordinatesIterator.MoveNext())
                    {
                        points.Add(ConvertToPoint3D(coordinatesIterator.GetCurrent()));
                    }
                }
                foreach (Point3d point in points)
                {
                    // Only a point equal to the one just added is skipped, so the end of one
                    // segment and the start of the next appear once; the ring's closing point is
                    // kept, since it is not adjacent to the first.
                    if (SingleCollection.Count == 0 || SingleCollection[SingleCollection.Count - 1] != point) SingleCollection.Add(point);
                }
            }

            // Tagged as a GIS line, like the other polygon exporters.
            polygon.Add(SingleCollection);
            cpiobject.objectType = CpiObjectType.GISLine;
            result.Add(polygon);

            return result;
        }

        /// <summary>
        /// Samples points along an arc at steps of Segmentlength. For an arc about 10 long with a
        /// step of 3, the points at 3, 6 and 9 are added; after 9 the distance to the end is about
        /// 1, which ends the loop. The start and end are not included.
        /// </summary>
        public Point3dCollection GetVertices(Arc arc, double Segmentlength)
        {
            Point3dCollection pointcollection = new Point3dCollection();
            // A null arc gives an empty collection.
            if (arc == null)
            {
                return pointcollection;
            }
            double seglength = Segmentlength;

            try
            {
                // The first probe sits one step along; if the arc is shorter than one step,
                // GetPointAtDist throws and the catch returns the start and end instead.
                double distance = Segmentlength;
                Point3d Startpoint = arc.StartPoint;
                Point3d Endpoint = arc.EndPoint;
                Point3d Nextpoint = arc.GetPointAtDist(distance);
                double nextdistance = Nextpoint.DistanceTo(Endpoint);
                // The check comes after each add, so the last point added can lie closer than one
                // step to the end, as the 9 in the example does. The test uses the straight
                // distance to the end, not the length left along the arc.
                while (nextdistance > seglength)
                {
                    Nextpoint = arc.GetPointAtDist(distance);
                    pointcollection.Add(Nextpoint);
                    nextdistance = Nextpoint.DistanceTo(Endpoint);
                    distance = distance + seglength;
                }

            }
            catch
            {
                // Points collected before the exception stay in the collection ahead of the start
                // and end added here.
                pointcollection.Add(arc.StartPoint);
                pointcollection.Add(arc.EndPoint);
            }

            return pointcollection;

        }

        /// <summary>
        /// Converts a MapGuide coordinate to a Point3d, giving Z = 0 when the coordinate has no Z.
        /// </summary>
        public Point3d ConvertToPoint3D(MgCoordinate Coordinate)
        {
            Point3d point3d = new Point3d();
            try
            {
                if (double.IsNaN(Coordinate.Z))
                {
                    point3d = new Point3d(Coordinate.X, Coordinate.Y, 0);
                }
                else
                {
                    point3d = new Point3d(Coordinate.X, Coordinate.Y, Coordinate.Z);
                }
            }
            catch { }
            // If reading the coordinate throws, the default Point3d, the origin, is returned.
            return point3d;
        }

        /// <summary>
        /// A CircularArc3d measures its start and end angles from its own reference vector, while
        /// an Arc measures them from its plane's default X axis. Adding the reference vector's
        /// angle in that plane shifts the angles onto that axis, so the Arc covers the same span.
        /// </summary>
        public Arc ConvertCircularArcToArc(CircularArc3d arc)
        {
            Vector3d rotationvector = arc.ReferenceVector;
            Plane normalplane = new Plane(arc.Center, arc.Normal);
            double angeToXYPlane = rotationvector.AngleOnPlane(normalplane);
            return new Arc(arc.Center, arc.Normal, arc.Radius, arc.StartAngle + angeToXYPlane, arc.EndAngle + angeToXYPlane);
        }

        /// <summary>
        /// Same tagging as the plain polygon, apart from the gis type value curvepolygon.
        /// </summary>
        public override void SetCpiProperties(CpiObject cpiObject, List<string> properties, MgFeatureReader featureReader, ExportModel model)
        {
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "gis" });
            cpiObject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_gis_type", Value = "curvepolygon" });

            foreach (string item in properties)
            {
                // Thrown outside the try, as in the line and point exporters, so a name the reader
                // cannot resolve aborts the copy; a failed value read only skips that property.
                int type = featureReader.GetPropertyType(item);

                if (type == MgPropertyType.Feature || type == MgPropertyType.Raster || type == MgPropertyType.Geometry)
                {
                    continue;
                }
                try
                {
                    switch (type)
                    {
                        case MgPropertyType.Boolean:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetBoolean(item).ToString() });
                            break;
                        case MgPropertyType.Byte:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetByte(item).ToString() });
                            break;
                        case MgPropertyType.Double:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = featureReader.GetDouble(item) });
                            break;
                        case MgPropertyType.Int16:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt16(item) });
                            break;
                        case MgPropertyType.Int32:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt32(item) });
                            break;
                        case MgPropertyType.Int64:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueLong = featureReader.GetInt64(item) });
                            break;
                        case MgPropertyType.Single:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, ValueDouble = Convert.ToDouble(featureReader.GetSingle(item)) });
                            break;
                        case MgPropertyType.String:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetString(item) });
                            break;
                        case MgPropertyType.DateTime:
                            cpiObject.Properties.Add(new C3DSolidProperties() { Name = item, Value = featureReader.GetDateTime(item).ToString() });
                            break;
                    }
                }
                catch { }
            }
        }
    }
}
