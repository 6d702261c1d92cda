/*
 * Provides the curve exporters for lines, 3D polylines, lightweight polylines and 2D polylines.
 * GetVertices reads the wrapped curve into a point list, opening vertex records through the
 * caller's transaction where the curve stores them separately. GetProperties receives the point
 * count from the caller and returns the tags that describe the curve. Lightweight polylines expand
 * arc segments into points spaced by the model's AlignmentArcInterval. Optional length, area and
 * elevation tags are left out when their value is zero.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    /// <summary>
    /// Exports a single straight line as its two end points, keeping their full 3D positions.
    /// </summary>
    class CpiLineObject : CpiBaseLineObject
    {
        public CpiLineObject(DBObject lineToExport) : base(lineToExport)
        {
        }

        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
            Line LineToExport = (Line)this.LineToExport;
            Point3dCollection Pts = new Point3dCollection();
            Pts.Add(LineToExport.StartPoint);
            Pts.Add(LineToExport.EndPoint);
            return Pts;
        }
        /// <summary>
        /// Tags are returned in a fixed order: both component type markers, layer, cpiPointCount,
        /// linetype and the 3D length in m.
        /// </summary>
        public override List<C3DSolidProperties> GetProperties(int PointCount)
        {
            Line LineToExport = (Line)this.LineToExport;
            return new List<C3DSolidProperties>
            {
                new C3DSolidProperties()
                {
                    Name = "cpiComponentType",
                    Value = "line"
                },
                new C3DSolidProperties()
                {
                    Name = "norridor_c3d_ComponentType",
                    Value = "line"
                },
                new C3DSolidProperties()
                {
                    Name = "norridor_c3d_line_layer",
                    Value = LineToExport.Layer
                },

            new C3DSolidProperties()
            {
                Name = "cpiPointCount",
                ValueLong = PointCount
            },

            new C3DSolidProperties()
            {
                Name = "norridor_c3d_line_linetype",
                Value = LineToExport.Linetype
            },

            new C3DSolidProperties()
            {
                Name = "norridor_c3d_line_length_3D",
                ValueDouble = LineToExport.Length,
                Unit = "m"
            }


            };
        }
    }

    /// <summary>
    /// Exports a 3D polyline through its vertex records, keeping each vertex's full 3D position.
    /// </summary>
    class CpiPolyline3dObject : CpiBaseLineObject
    {
        public CpiPolyline3dObject(DBObject lineToExport) : base(lineToExport)
        {
        }

        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
            Point3dCollection Pts = new Point3dCollection();
            var Line = (Polyline3d)LineToExport;

            // Two ways of reading vertices are tried. First, each vertex id is opened through the
            // transaction. If that throws, the polyline is enumerated again as vertex objects. An
            // error in the second pass is swallowed, so the method returns whatever points it
            // collected, possibly none, instead of throwing.
            bool isSuccessful = true;
            try
            {
                foreach (ObjectId vertexId in Line)
                {
                    PolylineVertex3d vertex = (PolylineVertex3d)trans.GetObject(vertexId, OpenMode.ForRead);

                    Pts.Add(vertex.Position);
                }
            }
            catch
            {
                isSuccessful = false;
            }

            if (!isSuccessful)
            {
                try
                {
                    foreach (PolylineVertex3d vtx in Line)
                    {
                        Pts.Add(vtx.Position);
                    }
                }
                catch
                {

                }
            }

            return Pts;
        }
        /// <summary>
        /// The point count goes under a pline3d-specific name rather than cpiPointCount. The closed
        /// tag is always written, as Ja when closed and Nein otherwise.
        /// </summary>
        public override List<C3DSolidProperties> GetProperties(int PointCount)
        {
            var Line = (Polyline3d)LineToExport;

            List<C3DSolidProperties> Properties = new List<C3DSolidProperties>();

            Properties.Add(new C3DSolidProperties()
            {
                Name = "cpiComponentType",
                Value = "line"
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_ComponentType",
                Value = "pline3d"
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline3d_pointcount",
                ValueLong = PointCount
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline3d_layer",
                Value = LineToExport.Layer
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline3d_linetype",
                Value = LineToExport.Linetype
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline3d_length_3D",
                ValueDouble = Line.Length,
                Unit = "m"
            });


            if (Line.Closed)
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline3d_closed",
                    Value = "Ja"
                });
            }
            else
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline3d_closed",
                    Value = "Nein"
                });
            }



            return Properties;
        }
    }

    /// <summary>
    /// Exports a lightweight polyline by walking its vertex indices and expanding each arc segment
    /// into sample points.
    /// </summary>
    class CpiPolylineObject : CpiBaseLineObject
    {
        public CpiPolylineObject(DBObject lineToExport) : base(lineToExport)
        {
        }

        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
            Point3dCollection Pts = new Point3dCollection();
            var Line = (Polyline)LineToExport;

            // Each index contributes either its vertex point or, when its segment is an arc, the
            // arc's start plus interior samples, so the list keeps vertex order.
            for (int i = 0; i < Line.NumberOfVertices; i++)
            {
                if (Line.GetSegmentType(i) == SegmentType.Arc)
                {
                    // The segment's start and end angles are measured from its reference vector,
                    // while an Arc entity measures them from the plane's X axis. The reference
                    // vector's angle in that plane is therefore added to both. For example, a
                    // reference vector at 90° with angles 0° to 45° gives 90° to 135°. The
                    // temporary Arc is disposed by its using declaration when the branch ends.
                    CircularArc3d Arc = Line.GetArcSegmentAt(i);

                    //Get Arc Reference Vector
                    double RefAngle = Arc.ReferenceVector.AngleOnPlane(new Plane(Arc.Center, Arc.Normal));

                    using Autodesk.AutoCAD.DatabaseServices.Arc NewArc = new Autodesk.AutoCAD.DatabaseServices.Arc(Arc.Center, Arc.Normal, Arc.Radius, Arc.StartAngle + RefAngle, Arc.EndAngle + RefAngle);

                    // ArcInterval is the step between samples, and dist is the running distance
                    // from the arc start.
                    double ArcInterval = model.AlignmentArcInterval;
                    //Hier den Arcs die Vertices hinzufügen
                    try
                    {
                        double dist = model.AlignmentArcInterval;
                        Point3d StartPoint = NewArc.StartPoint;

                        // The first sample lies one interval past the start. With an interval of 1
                        // and a 3.5 long arc, points are added at distances 1, 2 and 3 before the
                        // next vertex.
                        Point3d ptDummy = NewArc.GetPointAtDist(dist);

                        Pts.Add(StartPoint);

                        // The check uses the length left past the sample just placed, taken before
                        // dist advances, so sampling stops once at most one interval remains. With
                        // an interval of 2 and an arc 4 long, tmpDist starts at 2, which is not
                        // above 2, so only the start point is added.
                        double tmpDist = NewArc.Length - dist;
                        while (tmpDist > ArcInterval)
                        {
                            ptDummy = NewArc.GetPointAtDist(dist);
                            Pts.Add(ptDummy);

                            tmpDist = NewArc.Length - dist;
                            dist += ArcInterval;
                        }

                        // The arc's end point is the next vertex, which the next pass adds, or,
                        // for a closing arc, the start the closed line returns to.
                    }
                    catch
                    {
                        // If sampling throws, for example when the interval exceeds the arc
                        // length, only the arc's start is kept.
                        Pts.Add(NewArc.StartPoint);
                    }
                }
                else
                {
                    // Only X and Y of the vertex point are used; Z is always the polyline's
                    // Elevation.
                    Point3d Pt = new Point3d(Line.GetPoint3dAt(i).X, Line.GetPoint3dAt(i).Y, Line.Elevation);
                    Pts.Add(Pt);
                }
            }
            return Pts;
        }

        /// <summary>
        /// Tags a lightweight polyline as pline2d, the same component type CpiPolyline2dObject
        /// uses. Length is skipped when zero, area is only considered for closed polylines and
        /// skipped when zero, and elevation is skipped at zero. So a flat, open polyline at height
        /// 0 gets no area or elevation tags.
        /// </summary>
        public override List<C3DSolidProperties> GetProperties(int PointCount)
        {
            var Line = (Polyline)LineToExport;
            List<C3DSolidProperties> Properties = new List<C3DSolidProperties>();

            Properties.Add(new C3DSolidProperties()
            {
                Name = "cpiComponentType",
                Value = "line"
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_ComponentType",
                Value = "pline2d"
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "cpiPointCount",
                ValueLong = PointCount
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline2d_layer",
                Value = LineToExport.Layer
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline2d_linetype",
                Value = LineToExport.Linetype
            });

            if (Line.Length != 0)
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_length_2D",
                    ValueDouble = Line.Length,
                    Unit = "m"
                });
            }

            if (Line.Closed)
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_closed",
                    Value = "Ja"
                });




                if (Line.Area != 0)
                {
                    Properties.Add(new C3DSolidProperties()
                    {
                        Name = "norridor_c3d_pline2d_area_2D",
                        ValueDouble = Line.Area,
                        Unit = "m2"
                    });
                }
            }
            else
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_closed",
                    Value = "Nein"
                });
            }
            if (Line.Elevation != 0)
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_elevation",
                    ValueDouble = Line.Elevation,
                    Unit = "m"
                });
            }
            return Properties;
        }
    }


    /// <summary>
    /// Exports an old-style 2D polyline by opening each vertex record through the transaction.
    /// </summary>
    class CpiPolyline2dObject : CpiBaseLineObject
    {
        public CpiPolyline2dObject(DBObject lineToExport) : base(lineToExport)
        {

        }

        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
            Point3dCollection Pts = new Point3dCollection();
            var Line = (Polyline2d)LineToExport;
            // Enumerating the polyline yields vertex ids, which are opened inside the caller's
            // transaction. Each position keeps its X and Y and takes the polyline's Elevation as
            // Z.
            foreach (ObjectId vertexId in Line)
            {
                Vertex2d vertex = (Vertex2d)trans.GetObject(vertexId, OpenMode.ForRead);
                Point3d vtx = new Point3d(vertex.Position.X, vertex.Position.Y, Line.Elevation);
                Pts.Add(vtx);

            }
            return Pts;
        }
        /// <summary>
        /// Writes the same pline2d tags as CpiPolylineObject, with the same zero checks, but no
        /// point count tag.
        /// </summary>
        public override List<C3DSolidProperties> GetProperties(int PointCount)
        {
            var Line = (Polyline2d)LineToExport;

            List<C3DSolidProperties> Properties = new List<C3DSolidProperties>();

            Properties.Add(new C3DSolidProperties()
            {
                Name = "cpiComponentType",
                Value = "line"
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_ComponentType",
                Value = "pline2d"
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline2d_layer",
                Value = LineToExport.Layer
            });

            Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_pline2d_linetype",
                Value = LineToExport.Linetype
            });

            if (Line.Length != 0)
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_length_2D",
                    ValueDouble = Line.Length,
                    Unit = "m"
                });
            }

            if (Line.Closed)
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_closed",
                    Value = "Ja"
                });



                if (Line.Area != 0)
                {
                    Properties.Add(new C3DSolidProperties()
                    {
                        Name = "norridor_c3d_pline2d_area_2D",
                        ValueDouble = Line.Area,
                        Unit = "m2"
                    });
                }
            }
            else
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_closed",
                    Value = "Nein"
                });
            }
            if (Line.Elevation != 0)
            {
                Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_pline2d_elevation",
                    ValueDouble = Line.Elevation,
                    Unit = "m"
                });
            }
            return Properties;
        }
    }
}
