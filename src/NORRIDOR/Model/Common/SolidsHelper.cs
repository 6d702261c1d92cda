/*
 * Converts AutoCAD geometry into flat lists of closed triangles, where each triangle is a
 * Point3dCollection whose last point repeats its first. Solids are meshed through a Brep, and
 * polyface meshes are read from their vertex and face records through a transaction. Sphere, cube
 * and tree shapes are built as temporary solids, moved onto a given origin, and then meshed the
 * same way. GetSolidsFromBlock clears the shared static ExplodedObjects collection, lets
 * ExplodeBlock refill it with everything a block reference explodes into, then triangulates each
 * solid or polyface mesh and attaches its layer information.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.BoundaryRepresentation;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Media;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace NORRIDOR.Model.Common
{
    public class SolidHelper
    {
        /// <summary>
        /// Meshes the solid's boundary representation with Mesh2dFilter and turns each mesh element
        /// into closed triangles. A three-node element becomes one triangle, a four-node element
        /// becomes two, and elements with any other node count are dropped. Any exception is
        /// swallowed, so the caller gets whatever triangles were collected before the failure,
        /// possibly an empty list.
        /// </summary>
        public static List<Point3dCollection> GetFacesWithVertices(Solid3d sol)
        {
            List<Point3dCollection> retVal = new List<Point3dCollection>();
            try
            {
                // Length of the bounding-box diagonal, so extents (0,0,0) to (3,4,0) give 5. As
                // the maximum node spacing this never forces extra nodes on its own, which leaves
                // the mesh density to the subdivision limit and the face geometry.
                var maxSubDivision = sol.GeometricExtents.MinPoint.GetVectorTo(sol.GeometricExtents.MaxPoint).Length;

                // Create BREP from solid
                using (Brep brep = new Brep(sol))
                {
                    // Create Mesh2d control & set properties
                    using (Mesh2dControl mc = new Mesh2dControl())
                    {
                        mc.MaxNodeSpacing = maxSubDivision;
                        mc.MaxSubdivisions = 10;

                        // Mesh each edge of BREP
                        using (Mesh2dFilter mf = new Mesh2dFilter())
                        {
                            mf.Insert(brep, mc);
                            using (Mesh2d mesh = new Mesh2d(mf))
                            {
                                // Traverse face enumerator
                                foreach (Element2d m2dElem in mesh.Element2ds)
                                {
                                    // create node collection of face
                                    Point3dCollection points = new Point3dCollection();
                                    foreach (Node node in m2dElem.Nodes)
                                    {
                                        points.Add(node.Point);
                                        // Point3d is a struct, so the value already copied into
                                        // points stays valid after the node is disposed.
                                        node.Dispose();
                                    }
                                    m2dElem.Dispose();

                                    if (points.Count == 3)
                                    {
                                        // A triangle a,b,c becomes a,b,c,a.
                                        points.Add(points[0]); //autocad does not close the path
                                        retVal.Add(points);
                                    }
                                    else if (points.Count == 4)
                                    {
                                        // A quad a,b,c,d is split along the b–d diagonal into
                                        // a,b,d and b,c,d. The appended fifth point is not read by
                                        // the split below.
                                        points.Add(points[0]); //autocad does not close the path
                                        var points1 = new Point3dCollection();
                                        points1.Add(points[0]);
                                        points1.Add(points[1]);
                                        points1.Add(points[3]);
                                        points1.Add(points[0]);//we close the path manually

                                        var points2 = new Point3dCollection();
                                        points2.Add(points[1]);
                                        points2.Add(points[2]);
                                        points2.Add(points[3]);
                                        points2.Add(points[1]);//we close the path manually

                                        retVal.Add(points1);
                                        retVal.Add(points2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Reads the polyface mesh in two passes, each in its own try. The first pass opens every
        /// sub-object through the transaction, collects vertex positions in order, and turns each
        /// face record into closed triangles. Face records refer to vertices by 1-based index and
        /// may be negative. A quad is split along the 0–2 diagonal into 0,1,2 and 0,2,3. Exceptions
        /// in either pass are swallowed, and triangles added before the failure stay in the result.
        /// </summary>
        public static List<Point3dCollection> GetFacesWithVertices(PolyFaceMesh pfm, Transaction ta)
        {
            List<Point3dCollection> retVal = new();
            Point3dCollection vertices = new();
            try
            {
                try
                {
                    foreach (ObjectId id in pfm)
                    {
                        DBObject obj = ta.GetObject(id, OpenMode.ForRead);
                        // Vertex records must come before the face records that use them, because
                        // indices resolve against the vertices list read so far.
                        if (obj is PolyFaceMeshVertex)
                        {
                            PolyFaceMeshVertex v = (PolyFaceMeshVertex)obj;
                            vertices.Add(v.Position);
                        }
                        else if (obj is FaceRecord)
                        {
                            FaceRecord f = (FaceRecord)obj;
                            Point3dCollection vertex = new();
                            List<Point3dCollection> faces = new();
                            for (short j = 0; j < 4; j++)
                            {
                                short idx = f.GetVertexAt(j);
                                // Index 0 marks an unused slot, so a triangular face yields three
                                // points. The sign only marks edge visibility, hence Math.Abs.
                                // Indices 1,2,-3,4 give vertices[0],[1],[2],[3].
                                if (idx != 0)
                                {
                                    // An index beyond the vertices read so far makes the indexer
                                    // throw, which ends this pass at the catch below.
                                    vertex.Add(vertices[Math.Abs(idx) - 1]);
                                }
                            }
                            if (vertex.Count == 3)
                            {
                                vertex.Add(vertex[0]);//we close the path manually
                                faces.Add(vertex);
                            }
                            else if (vertex.Count == 4)
                            {
                                //indexes should be 0/1/2 and 0/2/3
                                var points1 = new Point3dCollection();
                                points1.Add(vertex[0]);
                                points1.Add(vertex[1]);
                                points1.Add(vertex[2]);
                                points1.Add(vertex[0]);//we close the path manually

                                var points2 = new Point3dCollection();
                                points2.Add(vertex[0]);
                                points2.Add(vertex[2]);
                                points2.Add(vertex[3]);
                                points2.Add(vertex[0]);//we close the path manually
                                faces.Add(points1);
                                faces.Add(points2);

                            }
                            retVal.AddRange(faces);
                        }
                    }
                }
                catch { }

                // This pass appends to the same vertices and retVal lists, after anything the
                // first pass left there.
                try
                {
                    foreach (var item in pfm)
                    {
                        if (item.GetType() == typeof(PolyFaceMeshVertex))
                        {
                            PolyFaceMeshVertex v = (PolyFaceMeshVertex)item;
                            vertices.Add(v.Position);
                        }
                    }
                    foreach (var item in pfm)
                    {
                        if (item.GetType() == typeof(FaceRecord))
                        {
                            FaceRecord f = (FaceRecord)item;
                            Point3dCollection vertex = new();
                            for (short j = 0; j < 4; j++)
                            {
                                short idx = f.GetVertexAt(j);
                                if (idx != 0)
                                {
                                    vertex.Add(vertices[Math.Abs(idx) - 1]);
                                }
                            }
                            if (vertex.Count == 3)
                            {
                                vertex.Add(vertex[0]);//we close the path manually
                                retVal.Add(vertex);
                            }
                            else if (vertex.Count == 4)
                            {
                                retVal.Add(new Point3dCollection() { vertex[0], vertex[1], vertex[2], vertex[0]});
                                retVal.Add(new Point3dCollection() { vertex[0], vertex[2], vertex[3], vertex[0]});

                            }
                        }
                    }
                }
                catch { }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Builds a sphere of radius size and meshes it. The centre is raised by size, so the
        /// sphere rests on the origin's Z level. For size 2 at (10,5,0) the centre is (10,5,2) and
        /// the lowest point is at z 0. A NaN Z is treated as 0.
        /// </summary>
        public static List<Point3dCollection> GetSphereFaces(double size, Point3d Origin)
        {
            List<Point3dCollection> Vertices = new List<Point3dCollection>();
            using (Solid3d sphere = new Solid3d())
            {
                sphere.CreateSphere(size);
                // Define the transformation matrix to move the object to the desired location
                if (!double.IsNaN(Origin.Z))
                    sphere.TransformBy(Matrix3d.Displacement(new Point3d(Origin.X, Origin.Y, Origin.Z + (size)) - Point3d.Origin));
                else
                    sphere.TransformBy(Matrix3d.Displacement(new Point3d(Origin.X, Origin.Y, (size)) - Point3d.Origin));
                Vertices = SolidHelper.GetFacesWithVertices(sphere);
            }
            return Vertices;
        }
        /// <summary>
        /// CreateBox centres the cube on the world origin, so lifting it by size/2 puts its bottom
        /// face at Origin.Z. For size 4 and Z 1 the centre is at z 3, and the cube spans z 1 to 5.
        /// A NaN Z is treated as 0.
        /// </summary>
        public static List<Point3dCollection> GetCubeFaces(double size, Point3d Origin)
        {
            List<Point3dCollection> Vertices = new List<Point3dCollection>();
            using (Solid3d cube = new Solid3d())
            {
                cube.CreateBox(size, size, size);
                // Define the transformation matrix to move the object to the desired location
                if (!double.IsNaN(Origin.Z))
                    cube.TransformBy(Matrix3d.Displacement(new Point3d(Origin.X, Origin.Y, Origin.Z + (size /2)) - Point3d.Origin));
                else
                    cube.TransformBy(Matrix3d.Displacement(new Point3d(Origin.X, Origin.Y, (size / 2)) - Point3d.Origin));
                Vertices = SolidHelper.GetFacesWithVertices(cube);
            }
            return Vertices;
        }
        /// <summary>
        /// Returns two triangle lists: the crown sphere first, then the trunk frustum. For size 1
        /// and Z 0, the trunk is 2 high with radii 0.1 at the base and 0.05 at the top. Its centre
        /// is lifted by size, so it spans z 0 to 2. The crown has radius 1 and is centred at z 2,
        /// the top of the trunk, so it spans z 1 to 3.
        /// </summary>
        public static List<List<Point3dCollection>> GetTreeFaces(double size, Point3d Origin)
        {
            List<List<Point3dCollection>> retVal = new();

            var treebase = GetTreeBaseButtomDiameter(size);

            Point3d moveasily;

            if (!double.IsNaN(Origin.Z))
                moveasily = new Point3d(Origin.X, Origin.Y, Origin.Z + size);
            else
                moveasily = new Point3d(Origin.X, Origin.Y, size);
            using Solid3d mypole = new Solid3d();
            // CreateFrustum takes height, base X and Y radii and top X radius, so the helper
            // values are used as radii here.
            mypole.CreateFrustum(GetTreeBaseHeight(size), treebase, treebase, GetTreeBaseTopDiameter(size));
            mypole.TransformBy(Matrix3d.Displacement(moveasily - Point3d.Origin));
            using Solid3d mytop = new Solid3d();
            Point3d moveasily2;
            if(!double.IsNaN(Origin.Z))
                moveasily2 = new Point3d(Origin.X, Origin.Y, Origin.Z + GetTreeBaseHeight(size));
            else
                moveasily2 = new Point3d(Origin.X, Origin.Y, GetTreeBaseHeight(size));
            mytop.CreateSphere(GetTreeTopDiameter(size));
            mytop.TransformBy(Matrix3d.Displacement(moveasily2 - Point3d.Origin));

            retVal.Add(GetFacesWithVertices(mytop));
            retVal.Add(GetFacesWithVertices(mypole));

            return retVal;
        }

        /// <summary>
        /// Explodes the block reference and wraps each resulting object in a SolidsFromBlockData.
        /// Solids and polyface meshes get their triangles and layer information. Any other exploded
        /// object is returned with Vertices left null, so callers must check it before use.
        /// </summary>
        public static List<SolidsFromBlockData> GetSolidsFromBlock(BlockReference block, Transaction ta)
        {
            BlockTable bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
            BlockTableRecord btr = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

            Database db = HostApplicationServices.WorkingDatabase;
            List<SolidsFromBlockData> retVal = new List<SolidsFromBlockData>();

            // ExplodedObjects is static and shared, so it is emptied before each explosion to keep
            // earlier results out of this one.
            ExplodedObjects.Clear();
            ExplodeBlock(ta, db, block.ObjectId, false);

            var count = 0;
            foreach (DBObject item in SolidHelper.ExplodedObjects)
            {
                SolidsFromBlockData obj = new SolidsFromBlockData(item);

                if (item.GetType() == typeof(Solid3d))
                {
                    var solid = (Solid3d)item;

                    List<Point3dCollection> vertices = SolidHelper.GetFacesWithVertices(solid);

                    obj.Vertices = vertices;

                    // The CpiObject is built only to run SetLayerInfo; only its C3DLayerInfo is
                    // read afterwards.
                    CpiObject cpiobj = new CpiObject(1, "test");
                    cpiobj.SetLayerInfo(solid.LayerId, solid.BlockId, ta, solid.Color);
                    obj.LayerInfo = cpiobj.C3DLayerInfo;
                    // Meshing errors come back as an empty list, and such objects are left out of
                    // the result.
                    if (obj.Vertices.Count != 0)
                        retVal.Add(obj);

                    count += 1;
                }
                else if (item.GetType() == typeof(PolyFaceMesh))
                {
                    var pfm = (PolyFaceMesh)item;

                    var vertices = SolidHelper.GetFacesWithVertices(pfm, ta);
                    obj.Vertices = vertices;

                    CpiObject cpiobj = new CpiObject(1, "test");
                    cpiobj.SetLayerInfo(pfm.LayerId, pfm.BlockId, ta, pfm.Color);
                    obj.LayerInfo = cpiobj.C3DLayerInfo;
                    if (obj.Vertices.Count != 0)
                        retVal.Add(obj);

                    count += 1;
                }
                else if (item.GetType() == typeof(BlockReference))
                {
                    retVal.Add(obj);
                    var blockret = GetSolidsFromBlock((BlockReference)item, ta);
                    retVal.AddRange(blockret);
                    break;
                }
                else
                {
                    retVal.Add(obj);
                }

            }
            return retVal;
        }
        
        /// <summary>
        /// These four ratios set the tree's proportions from size: trunk height, trunk base radius,
        /// trunk top radius and crown radius, as used by GetTreeFaces.
        /// </summary>
        public static double GetTreeBaseHeight(double size)
        {
            return size * 2; //2m when tree diameter is 1m
        }

        public static double GetTreeBaseButtomDiameter(double size)
        {
            return size / 10; //0.1m when tree diameter is 1m
        }

        public static double GetTreeBaseTopDiameter(double size)
        {
            return size / 20; //0.05m when tree diameter is 1m
        }

        public static double GetTreeTopDiameter(double size)
        {
            return size; //1m
        }

        /// <summary>
        /// Filled by ExplodeBlock's event handler and read by GetSolidsFromBlock. Its contents
        /// persist until the next GetSolidsFromBlock call clears it.
        /// </summary>
        static DBObjectCollection ExplodedObjects = new DBObjectCollection();

        /// <summary>
        /// Explodes the reference into its owner space while listening to ObjectAppended, so every
        /// newly appended object is captured. Nested block references are queued instead of
        /// collected, then exploded recursively with erase set to true. This removes the
        /// intermediate references but keeps the top-level one, which is called with false.
        /// </summary>
        static void ExplodeBlock(Transaction tr, Database db, ObjectId id, bool erase)
        {
            var ent = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
            var toExplode = new ObjectIdCollection();
            ObjectEventHandler handler = (s, e) =>
            {
                if (e.DBObject is BlockReference)
                    toExplode.Add(e.DBObject.ObjectId);
                else 
                    ExplodedObjects.Add(e.DBObject);
            };
            db.ObjectAppended += handler;

            try { ent.ExplodeToOwnerSpace(); }
            finally { db.ObjectAppended -= handler; }

            foreach (ObjectId i in toExplode)
            {
                ExplodeBlock(tr, db, i, true);
            }
            toExplode.Clear();

            if (erase)
            {
                // The reference was opened ForRead, and erasing needs write access. DowngradeOpen
                // then restores the read-only state.
                ent.UpgradeOpen();
                ent.Erase();
                ent.DowngradeOpen();
            }
        }

    }

    /// <summary>
    /// Pairs an exploded object with its closed triangles and layer information. Vertices stays
    /// null unless GetSolidsFromBlock meshed the object.
    /// </summary>
    public class SolidsFromBlockData
    {
        public List<Point3dCollection> Vertices { get; set; }
        public C3DLayerInfo LayerInfo { get; set; }
        public DBObject CivilObject { get; set; }

        public SolidsFromBlockData(DBObject civilObject)
        {
            CivilObject = civilObject;
        }
    }
}
