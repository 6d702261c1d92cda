/*
 * Converts one drawing entity's captured geometry and attributes into schema objects for export.
 * Each face's vertex loop in VertixofEachFace is numbered into Cpipoints by GetPoints, and
 * GetItems then builds solids, triangle faces or polylines that refer to vertices by those
 * numbers. For this reason GetPoints must run before GetItems or GetCpiPointsArray, and
 * CpiObjectTransformation must run before GetPoints for the shift to reach the output.
 * SetLayerInfo records a name and RGB colour, and the static GetMaterialSection turns these into
 * shared materials, writing each material ID back into its objects. GetCpiProperties flattens
 * every object's property list into typed schema properties keyed by CpiObjectID.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NORRIDOR.Model.Export;
using NORRIDOR.Schema;
using face = NORRIDOR.Schema.face;
using IDMappingID = NORRIDOR.Schema.IDMappingID;
using material = NORRIDOR.Schema.material;
using p = NORRIDOR.Schema.p;
using pl = NORRIDOR.Schema.pl;
using property = NORRIDOR.Schema.property;
using solid = NORRIDOR.Schema.solid;
using t = NORRIDOR.Schema.t;

namespace NORRIDOR.Model.Common
{
    public class CpiObject
    {
        public NORRIDOR.Model.Common.CpiObjectType objectType { get; set; }
        public string CpiObjectName { get; set; }
        public int CpiObjectID { get; set; }
        public string Civi3DObjectlID { get; set; }
        public string CPIMaterialID { get; set; }
        /// <summary>
        /// One Point3dCollection per face or line run; the solid and triangle builders only turn a
        /// collection of exactly four entries into a triangle, using its first three.
        /// </summary>
        public List<Point3dCollection> VertixofEachFace { get; set; }
        public List<C3DSolidProperties> Properties { get; set; }
        public C3DLayerInfo C3DLayerInfo { get; set; }
        /// <summary>
        /// Point table filled by GetPoints; PointNumber is the index that faces and polylines
        /// store, and GetCpiPointsArray writes it out as the point's nr.
        /// </summary>
        public List<CpiPoint> Cpipoints { get; set; }
        public bool IsClosed { get; set; }
        public string Color { get; set; }

        /// <summary>
        /// Spaces in the external ID become underscores, so "Pipe 1" is stored as "Pipe_1"; this ID
        /// later becomes the cpiExtID property text.
        /// </summary>
        public CpiObject(int internalid, string externalId)
        {
            this.CpiObjectID = internalid;
            this.Civi3DObjectlID = externalId.Replace(" ", "_");
            this.VertixofEachFace = new List<Point3dCollection>();
            this.Properties = new List<C3DSolidProperties>();
            this.Cpipoints = new List<CpiPoint>();
        }

        /// <summary>
        /// Picks the numbering scheme by object type: mesh and solid types share one number per
        /// distinct point, while line-like types number every vertex in order so repeated points
        /// stay separate in a polyline. Types without a case return null, and the filled Cpipoints
        /// list itself is returned.
        /// </summary>
        public List<CpiPoint> GetPoints()
        {
            switch (this.objectType)
            {
                case CpiObjectType.Corridors:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.Surfaces:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.Structures:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.Pipes:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.PipeNetworks:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.Appurtenance:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.PressurePipe:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.PressureFitting:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.Lines:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                case CpiObjectType.Parcels:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                case CpiObjectType.CPIPOINT:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                case CpiObjectType.SPHERE:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.CUBE:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.Tree:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.Hatches:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                case CpiObjectType.Alignments:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                case CpiObjectType.GISLine:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                case CpiObjectType.GISCPIPoint:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                case CpiObjectType.Solids:
                    {
                        return this.GetListofCpiPoints();
                    }
                case CpiObjectType.BlockCPIPoint:
                    {
                        return this.GetListofCpiPointsforline();
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Picks the geometry builder by object type. Each builder returns a one-element array, or
        /// null if building fails. Surfaces give a bare triangle face, solid-like types a solid,
        /// and line-like types a single polyline; PipeNetworks and unlisted types give null.
        /// </summary>
        public object[] GetItems()
        {
            switch (this.objectType)
            {
                case CpiObjectType.Corridors:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.Surfaces:
                    {
                        return this.GetCpiTriangles();
                    }
                case CpiObjectType.Structures:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.Pipes:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.PipeNetworks:
                    {
                        return null;
                    }
                case CpiObjectType.Appurtenance:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.PressureFitting:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.PressurePipe:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.Lines:
                    {
                        return this.GetCpiLine();
                    }
                case CpiObjectType.Parcels:
                    {
                        return this.GetCpiLine();
                    }
                case CpiObjectType.SPHERE:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.CPIPOINT:
                    {
                        return this.GetCpiLine();
                    }
                case CpiObjectType.CUBE:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.Tree:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.Hatches:
                    {
                        return this.GetCpiLine();
                    }
                case CpiObjectType.Alignments:
                    {
                        return this.GetCpiLine();
                    }
                case CpiObjectType.GISLine:
                    {
                        return this.GetCpiLine();
                    }
                case CpiObjectType.GISCPIPoint:
                    {
                        return this.GetCpiLine();
                    }
                case CpiObjectType.Solids:
                    {
                        return this.GetCpiSolidNew();
                    }
                case CpiObjectType.BlockCPIPoint:
                    {
                        return this.GetCpiLine();
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Builds a solid with one planar face per vertex collection, each holding one polygon loop
        /// and its triangulation. A four-entry loop gives one triangle from entries 0,1,2. A
        /// five-entry loop is split into triangles (0,1,3) and (1,2,3); for example indices
        /// [0,1,2,3,0] yield (0,1,3) and (1,2,3). Any other count leaves tess empty.
        /// </summary>
        public object[] GetCpiSolid()
        {
            object[] obj = null;
            try
            {
                solid solid = new solid();
                List<face> list = new List<face>();
                foreach (var coll in VertixofEachFace)
                {
                    var face1 = new face()
                    {
                        shape = faceShape.Planar
                    };

                    pl pl = new pl();
                    // The length counts every entry in the collection, including a repeated
                    // closing vertex.
                    pl.length = coll.Count;
                    pl.type = plType.Polygon;
                    List<int> list1 = new List<int>();
                    foreach (Point3d pnt in coll)
                    {
                        // A vertex that is not in Cpipoints yields 0 from FirstOrDefault, the same
                        // number as the first point.
                        int index = Cpipoints.Where(s => s.Point == pnt).Select(a => a.PointNumber).FirstOrDefault();
                        list1.Add(index);
                    }

                    pl.points = list1.ToArray();
                    List<t> list3 = new List<t>();
                    if (list1.Count == 4)
                    {
                        t t1 = new t() { p1 = list1[0], p2 = list1[1], p3 = list1[2] };
                        list3.Add(t1);
                    }
                    else if (list1.Count == 5)
                    {
                        t t1 = new t() { p1 = list1[0], p2 = list1[1], p3 = list1[3] };
                        t t2 = new t() { p1 = list1[1], p2 = list1[2], p3 = list1[3] };
                        list3.Add(t1);
                        list3.Add(t2);
                    }

                    pl.tess = list3.ToArray();
                    List<pl> list2 = new List<pl>();
                    list2.Add(pl);
                    face1.pl = list2.ToArray();
                    list.Add(face1);
                }

                solid.face = list.ToArray();
                // Resizing a null array creates a new one-element array, which then holds the
                // solid.
                Array.Resize(ref obj, 1);
                obj.SetValue(solid, 0);
                return obj;
            }
            catch
            {
            }

            // After an exception obj is still null, so the caller gets null rather than a partial
            // result.
            return obj;
        }

        /// <summary>
        /// Flattens all collections into a single face of triangles inside one solid, one triangle
        /// per collection. A collection with other than four entries still adds a triangle, but its
        /// p fields are never set.
        /// </summary>
        public object[] GetCpiSolidNew()
        {
            object[] obj = null;
            try
            {
                solid solid = new solid();
                var face1 = new face();
                List<face> list = new List<face>();
                List<t> list1 = new List<t>();
                foreach (var coll in VertixofEachFace)
                {
                    t t = new t();
                    List<int> list2 = new List<int>();
                    foreach (Point3d pnt in coll)
                    {
                        int index = Cpipoints.Where(s => s.Point == pnt).Select(a => a.PointNumber).FirstOrDefault();
                        list2.Add(index);
                    }

                    if (list2.Count == 4)
                    {
                        t.p1 = list2[0];
                        t.p2 = list2[1];
                        t.p3 = list2[2];
                    }

                    list1.Add(t);
                }

                // All triangles share this single face, so the solid has exactly one face entry.
                face1.t = list1.ToArray();
                list.Add(face1);
                solid.face = list.ToArray();
                Array.Resize(ref obj, 1);
                obj.SetValue(solid, 0);
            }
            catch
            {
            }

            return obj;
        }

        /// <summary>
        /// Same triangle building as GetCpiSolidNew, but the face is returned on its own without a
        /// solid around it; GetItems uses this for surfaces.
        /// </summary>
        public object[] GetCpiTriangles()
        {
            object[] obj = null;
            try
            {
                face face = new face();
                List<t> list = new List<t>();
                foreach (var coll in VertixofEachFace)
                {
                    t t = new t();
                    List<int> list2 = new List<int>();
                    foreach (Point3d pnt in coll)
                    {
                        int index = Cpipoints.Where(s => s.Point == pnt).Select(a => a.PointNumber).FirstOrDefault();
                        list2.Add(index);
                    }

                    if (list2.Count == 4)
                    {
                        t.p1 = list2[0];
                        t.p2 = list2[1];
                        t.p3 = list2[2];
                    }

                    list.Add(t);
                }

                face.t = list.ToArray();
                Array.Resize(ref obj, 1);
                obj.SetValue(face, 0);
            }
            catch
            {
            }

            return obj;
        }

        /// <summary>
        /// Emits one polyline over Cpipoints in list order. When IsClosed is set the first point
        /// number is appended again: points 0,1,2 give [0,1,2,0] with length 4. With no points and
        /// IsClosed set, the index lookup throws and the method returns null.
        /// </summary>
        public object[] GetCpiLine()
        {
            object[] obj = null;
            try
            {
                pl pl = new pl();
                // Length starts as the number of points and is only incremented when the closing
                // point is added.
                pl.length = Cpipoints.Count();
                var ary = new List<int>();
                foreach (var p in Cpipoints)
                {
                    ary.Add(p.PointNumber);
                }

                if (IsClosed)
                {
                    ary.Add(Cpipoints[0].PointNumber);
                    pl.length++;
                }

                pl.points = ary.ToArray();
                Array.Resize(ref obj, 1);
                obj.SetValue(pl, 0);
            }
            catch
            {
            }

            return obj;
        }

        /// <summary>
        /// Numbers distinct points in first-seen order across all faces. For example, face A
        /// (P,Q,R,P) numbers P=0, Q=1, R=2, and face B (Q,S,R,Q) then adds only S=3. The counter
        /// rises only when a point is actually added. Each vertex is checked against the whole
        /// list, so cost grows with the square of the point count.
        /// </summary>
        public List<CpiPoint> GetListofCpiPoints()
        {
            int i = 0;
            foreach (var coll in VertixofEachFace)
            {
                foreach (Point3d pnt in coll)
                {
                    var p = new CpiPoint
                    {
                        Point = pnt,
                        PointNumber = i
                    };

                    // Duplicates are found by Point3d equality, so vertices shared between faces
                    // keep a single number.
                    if (!Cpipoints.Where(point => point.Point == p.Point).Any())
                    {
                        Cpipoints.Add(p);
                        i++;
                    }
                }
            }

            return Cpipoints;
        }

        /// <summary>
        /// Numbers every vertex consecutively from 0 with no deduplication, so a closed loop keeps
        /// its repeated end point as a separate entry. Points are appended to the existing list,
        /// and a second call adds another run numbered from 0.
        /// </summary>
        public List<CpiPoint> GetListofCpiPointsforline()
        {
            int i = 0;
            foreach (var coll in VertixofEachFace)
            {
                foreach (Point3d pnt in coll)
                {
                    var p = new CpiPoint
                    {
                        Point = pnt,
                        PointNumber = i
                    };

                    Cpipoints.Add(p);
                    i++;
                }
            }

            return Cpipoints;
        }

        /// <summary>
        /// Copies each CpiPoint into a schema point, keeping list order and using PointNumber as
        /// nr, so the indices in faces and polylines resolve to these entries.
        /// </summary>
        public p[] GetCpiPointsArray()
        {
            var points = new List<p>();
            foreach (var cpipoint in Cpipoints)
            {
                points.Add(new p
                           {
                               x = cpipoint.Point.X,
                               y = cpipoint.Point.Y,
                               z = cpipoint.Point.Z,
                               nr = cpipoint.PointNumber
                           });
            }

            return points.ToArray();
        }

        /// <summary>
        /// Adds the key to the cpiobject argument, not necessarily to this instance. A null
        /// ObjectId returns at once, an empty key adds nothing, and any exception while reading the
        /// key is ignored.
        /// </summary>
        public void SetDBDBIMKeyProperty(ObjectId EntityID, CpiObject cpiobject)
        {
            if (EntityID.IsNull)
            {
                return;
            }

            try
            {
                var bimKey = CivilHelper.GetDBDBimKey(EntityID);
                if (!string.IsNullOrEmpty(bimKey))
                {
                    cpiobject.Properties.Add(
                                             new C3DSolidProperties() { Name = "norridor_c3d_DBDBIMKey", Value = bimKey });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the flat property list for all objects. Each object with an external ID first
        /// gets a cpiExtID string property, then one property per entry in Properties. refID ties
        /// every property to its object's CpiObjectID.
        /// </summary>
        public static List<property> GetCpiProperties(List<CpiObject> Cpiobjects)
        {
            var cpiproperties = new List<property>();
            foreach (var obj in Cpiobjects)
            {
                try
                {
                    if (!string.IsNullOrEmpty(obj.Civi3DObjectlID))
                    {
                        var Text = new List<string>();
                        Text.Add(obj.Civi3DObjectlID);
                        cpiproperties.Add(new property
                                          {
                                              name = "cpiExtID", datatype = xsType.xsstring, Text = Text.ToArray(),
                                              refID = obj.CpiObjectID.ToString()
                                          });
                    }
                }
                catch
                {
                }

                // The type is picked in order. A non-empty Value with NaN ValueDouble becomes a
                // string. A non-NaN ValueDouble with no ValueLong becomes a double with its unit.
                // Any ValueLong becomes a long. An entry matching none of these is dropped.
                foreach (var c3dprop in obj.Properties)
                {
                    property cpiproperty = new property();
                    // An empty name leaves the schema property's name unset instead of writing an
                    // empty name.
                    if (c3dprop.Name != "")
                    {
                        cpiproperty.name = c3dprop.Name;
                    }

                    if (!string.IsNullOrEmpty(c3dprop.Value) && double.IsNaN(c3dprop.ValueDouble))
                    {
                        List<string> Text = new List<string>();
                        Text.Add(c3dprop.Value);
                        cpiproperty.datatype = xsType.xsstring;
                        cpiproperty.Text = Text.ToArray();
                        cpiproperty.refID = obj.CpiObjectID.ToString();
                        cpiproperties.Add(cpiproperty);
                    }
                    else if (!double.IsNaN(c3dprop.ValueDouble) && c3dprop.ValueLong == null)
                    {
                        List<string> Text = new List<string>();
                        // Invariant culture keeps the decimal point fixed, so 1.5 is always
                        // written as "1.5" whatever the machine locale.
                        Text.Add(c3dprop.ValueDouble.ToString(CultureInfo.InvariantCulture));
                        cpiproperty.Text = Text.ToArray();
                        cpiproperty.unit = c3dprop.Unit;
                        cpiproperty.datatype = xsType.xsdouble;
                        cpiproperty.refID = obj.CpiObjectID.ToString();
                        cpiproperties.Add(cpiproperty);
                    }
                    else if (c3dprop.ValueLong != null)
                    {
                        List<string> Text = new List<string>();
                        Text.Add(c3dprop.ValueLong.Value.ToString(CultureInfo.InvariantCulture));
                        cpiproperty.Text = Text.ToArray();
                        cpiproperty.datatype = xsType.xslong;
                        cpiproperty.refID = obj.CpiObjectID.ToString();
                        cpiproperties.Add(cpiproperty);
                    }
                }
            }

            return cpiproperties;
        }

        /// <summary>
        /// Makes one material per distinct C3DLayerInfo name. The first object with a given name
        /// creates the material under a new CpiId and adds an ID-to-name entry to IDlist, and later
        /// objects with that name reuse the same ID. Objects without layer info get no material ID.
        /// When no materials exist, the section's material array is left unset.
        /// </summary>
        public static materialSection GetMaterialSection(List<CpiObject> Cpiobjects, List<IDMappingID> IDlist)
        {
            var matersection = new materialSection();
            var matlist = new List<material>();
            foreach (var obj in Cpiobjects)
            {
                if (obj.C3DLayerInfo != null && !matlist.Where(m => m.name == obj.C3DLayerInfo.Name).Any())
                {
                    var id = CpiId.GetId();
                    var mat = new material();
                    mat.ID = id.ToString();
                    mat.name = obj.C3DLayerInfo.Name;
                    // Diffuse colour comes from the stored RGB strings, while specular, ambient
                    // and transparency are fixed. Convert.ToInt16 throws on a non-numeric string,
                    // and nothing here catches it.
                    mat.diff = new color
                    {
                        r = Convert.ToInt16(obj.C3DLayerInfo.Red, CultureInfo.InvariantCulture),
                        g = Convert.ToInt16(obj.C3DLayerInfo.Green, CultureInfo.InvariantCulture),
                        b = Convert.ToInt16(obj.C3DLayerInfo.Blue, CultureInfo.InvariantCulture), a = 1
                    };

                    mat.spec = new color { r = 255, g = 255, b = 255, a = 1 };
                    mat.amb = new color { r = 0, g = 0, b = 0, a = 1 };
                    mat.trans = new materialTrans { v = 0 };
                    obj.CPIMaterialID = mat.ID;
                    matlist.Add(mat);
                    IDlist.Add(new IDMappingID { k = (ulong)id, v = mat.name });
                }
                else if (obj.C3DLayerInfo != null && matlist.Where(m => m.name == obj.C3DLayerInfo.Name).Any())
                {
                    obj.CPIMaterialID = matlist.Where(m => m.name == obj.C3DLayerInfo.Name).First().ID;
                }
            }

            if (matlist.Count > 0)
            {
                matersection.material = matlist.ToArray();
            }

            return matersection;
        }

        /// <summary>
        /// Records the colour an entity shows. ByLayer reads the layer's name and colour. ByColor,
        /// ByAci and ByBlock use the entity colour and its display name. When reading fails, a
        /// fallback named "0" with black RGB is stored. Any other colour method leaves C3DLayerInfo
        /// as it was, so that object may get no material.
        /// </summary>
        public void SetLayerInfo(ObjectId layerid, ObjectId blockid, Transaction trans, Color Colour)
        {
            if (Colour.IsByLayer)
            {
                try
                {
                    var layer = (LayerTableRecord)trans.GetObject(layerid, OpenMode.ForRead);
                    var rgb = layer.Color.ColorValue;
                    C3DLayerInfo = new C3DLayerInfo
                    {
                        Name = layer.Name, Red = rgb.R.ToString(), Blue = rgb.B.ToString(), Green = rgb.G.ToString()
                    };
                }
                catch
                {
                    C3DLayerInfo = new C3DLayerInfo() { Name = "0", Red = "0", Green = "0", Blue = "0" };
                }
            }
            else if (Colour.IsByColor || Colour.IsByAci)
            {
                try
                {
                    var rgb = Colour.ColorValue;
                    C3DLayerInfo = new C3DLayerInfo
                    {
                        Name = Colour.ColorNameForDisplay, Red = rgb.R.ToString(), Blue = rgb.B.ToString(),
                        Green = rgb.G.ToString()
                    };
                }
                catch
                {
                    C3DLayerInfo = new C3DLayerInfo() { Name = "0", Red = "0", Green = "0", Blue = "0" };
                }
            }
            else if (Colour.IsByBlock)
            {
                try
                {
                    var rgb = Colour.ColorValue;
                    C3DLayerInfo = new C3DLayerInfo
                    {
                        Name = Colour.ColorNameForDisplay, Red = rgb.R.ToString(), Blue = rgb.B.ToString(),
                        Green = rgb.G.ToString()
                    };
                }
                catch
                {
                    C3DLayerInfo = new C3DLayerInfo() { Name = "0", Red = "0", Green = "0", Blue = "0" };
                }
            }
        }
        /// <summary>
        /// Same colour branches, but the name comes from the caller. Because GetMaterialSection
        /// merges by name, two objects given the same Name share the first one's material even if
        /// their colours differ.
        /// </summary>
        public void SetLayerInfo(ObjectId layerid, ObjectId blockid, Transaction trans, Color Colour, string Name)
        {
            if (Colour.IsByLayer)
            {
                try
                {
                    var layer = (LayerTableRecord)trans.GetObject(layerid, OpenMode.ForRead);
                    var rgb = layer.Color.ColorValue;
                    C3DLayerInfo = new C3DLayerInfo
                    {
                        Name = Name, Red = rgb.R.ToString(), Blue = rgb.B.ToString(), Green = rgb.G.ToString()
                    };
                }
                catch
                {
                    C3DLayerInfo = new C3DLayerInfo() { Name = "0", Red = "0", Green = "0", Blue = "0" };
                }
            }
            else if (Colour.IsByColor || Colour.IsByAci)
            {
                try
                {
                    var rgb = Colour.ColorValue;
                    C3DLayerInfo = new C3DLayerInfo
                    {
                        Name = Name, Red = rgb.R.ToString(), Blue = rgb.B.ToString(),
                        Green = rgb.G.ToString()
                    };
                }
                catch
                {
                    C3DLayerInfo = new C3DLayerInfo() { Name = "0", Red = "0", Green = "0", Blue = "0" };
                }
            }
            else if (Colour.IsByBlock)
            {
                try
                {
                    var rgb = Colour.ColorValue;
                    C3DLayerInfo = new C3DLayerInfo
                    {
                        Name = Name, Red = rgb.R.ToString(), Blue = rgb.B.ToString(),
                        Green = rgb.G.ToString()
                    };
                }
                catch
                {
                    C3DLayerInfo = new C3DLayerInfo() { Name = "0", Red = "0", Green = "0", Blue = "0" };
                }
            }
        }

        /// <summary>
        /// Shifts every vertex by the reference point's translation; a zero translation returns
        /// early and leaves the geometry untouched. Only VertixofEachFace is rebuilt and Cpipoints
        /// is not touched, so this has to run before GetPoints. For example, (10,20,0) with
        /// translation (-5,0,1) becomes (5,20,1).
        /// </summary>
        public void CpiObjectTransformation(ExportModel model)
        {
            var translation = model.ReferencePoint.GetTranslationValue();
            if (translation == Point3d.Origin)
            {
                return;
            }

            var newpointlist = new List<Point3dCollection>();
            foreach (var pointg in VertixofEachFace)
            {
                var newpoint = new Point3dCollection();
                foreach (Point3d point in pointg)
                {
                    var newp = new Point3d(point.X + translation.X, point.Y + translation.Y, point.Z + translation.Z);
                    newpoint.Add(newp);
                }

                newpointlist.Add(newpoint);
            }

            VertixofEachFace = new List<Point3dCollection>();
            VertixofEachFace = newpointlist;
        }

        #region Properties For Objects

        /// <summary>
        /// Tags this object as a tree top. The crown diameter, in metres, comes from SolidHelper
        /// using the given size.
        /// </summary>
        public void SetTreeTopProperties(double size)
        {
            this.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "default" });
            this.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "treetop" });
            this.Properties.Add(new C3DSolidProperties()
                                {
                                    Name = "norridor_c3d_topdiameter", ValueDouble = SolidHelper.GetTreeTopDiameter(size),
                                    Unit = "m"
                                });
        }

        /// <summary>
        /// Tags this object as a tree base and adds its bottom diameter, top diameter and height,
        /// each in metres, taken from SolidHelper for the given size.
        /// </summary>
        public void SetTreeBaseProperties(double size)
        {
            this.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "default" });
            this.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "treebase" });
            this.Properties.Add(new C3DSolidProperties()
                                {
                                    Name = "norridor_c3d_basebuttomdiameter", ValueDouble = SolidHelper.GetTreeBaseButtomDiameter(size),
                                    Unit = "m"
                                });
            this.Properties.Add(new C3DSolidProperties()
                                {
                                    Name = "norridor_c3d_basetopdiameter", ValueDouble = SolidHelper.GetTreeBaseTopDiameter(size),
                                    Unit = "m"
                                });
            this.Properties.Add(new C3DSolidProperties()
                                {
                                    Name = "norridor_c3d_baseheight", ValueDouble = SolidHelper.GetTreeBaseHeight(size),
                                    Unit = "m"
                                });
        }

        #endregion
        /// <summary>
        /// Shows the object type name, for example when the object appears in a debugger or log.
        /// </summary>
        public override string ToString()
        {
            return this.objectType.ToString();
        }
    }

    /// <summary>
    /// Links a vertex position to the number that faces and polylines use to refer to it.
    /// </summary>
    public class CpiPoint
    {
        public Point3d Point { get; set; }
        public int PointNumber { get; set; }
    }
}
