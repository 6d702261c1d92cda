/*
 * Checks the geometry helpers that turn solids, polyface meshes, parametric shapes and block
 * references into faces. Each face is expected as a closed point list: three corners followed by
 * the first corner again. Small local helpers measure triangle area and bounding extents, and
 * round coordinates so that tessellated values can be compared exactly.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using Xunit;

namespace NORRIDOR.Tests;

public class SolidsTests
{
    /// <summary>
    /// Takes half the length of the cross product of two edges from the first corner; for example,
    /// corners (0,0,0), (2,0,0) and (0,2,0) give 4 / 2 = 2.
    /// </summary>
    static double Area(Point3dCollection r) => (r[1] - r[0]).CrossProduct(r[2] - r[0]).Length / 2;

    /// <summary>
    /// Bounding box over every point of every face; Min and Max throw on an empty sequence.
    /// </summary>
    static (Point3d Min, Point3d Max) Extents(IEnumerable<Point3dCollection> faces)
    {
        var all = faces.SelectMany(f => f).ToList();
        return (new Point3d(all.Min(p => p.X), all.Min(p => p.Y), all.Min(p => p.Z)), new Point3d(all.Max(p => p.X), all.Max(p => p.Y), all.Max(p => p.Z)));
    }

    static void AssertClosedTriangles(List<Point3dCollection> faces)
        => Assert.All(faces, f => { Assert.Equal(4, f.Count); Assert.Equal(f[0], f[3]); });

    [Fact]
    public void BoxMeshesToClosedTrianglesOnItsSixSides()
    {
        var faces = SolidHelper.GetFacesWithVertices(Drawing.NewBox(2, new Point3d(10, 0, 0)));

        AssertClosedTriangles(faces);
        Assert.Equal(24, faces.Sum(Area), 9);
        var sides = faces.Select(f => f.Take(3).ToList()).Select(t =>
            t.All(p => p.X == t[0].X) ? $"x{t[0].X}" : t.All(p => p.Y == t[0].Y) ? $"y{t[0].Y}" : t.All(p => p.Z == t[0].Z) ? $"z{t[0].Z}" : "slanted");
        // A box of side 2 centred at (10, 0, 0) must cover exactly the planes x 9 and 11, y ±1 and
        // z ±1, with total area 6 × 4 = 24. A triangle that lies on no axis plane would show up as
        // "slanted".
        Assert.Equal(new[] { "x11", "x9", "y-1", "y1", "z-1", "z1" }, sides.Distinct().OrderBy(s => s));
    }

    [Fact]
    public void ShapesStandOnTheirGroundPoint()
    {
        var ground = new Point3d(5, 6, 7);
        // Dimension 2 gives a sphere of radius 2 resting on the ground point, with extents from
        // (3, 4, 7) to (7, 8, 11).
        var sphere = Extents(SolidHelper.GetSphereFaces(2, ground));
        Assert.Equal((new Point3d(3, 4, 7), new Point3d(7, 8, 11)), (Round(sphere.Min), Round(sphere.Max)));

        // A NaN elevation counts as 0, so the cube of side 2 spans (4, 5, 0) to (6, 7, 2).
        var cube = Extents(SolidHelper.GetCubeFaces(2, new Point3d(5, 6, double.NaN)));
        Assert.Equal((new Point3d(4, 5, 0), new Point3d(6, 7, 2)), cube);

        // A tree yields two face lists, crown first and then pole. The crown is 4 wide and runs
        // from z 9 to 13. The pole rises from z 7 to 11, with half-width 0.2 at its foot and 0.1
        // at its top.
        var tree = SolidHelper.GetTreeFaces(2, ground);
        Assert.Equal(2, tree.Count);
        tree.ForEach(AssertClosedTriangles);
        var crown = Extents(tree[0]);
        var pole = Extents(tree[1]);
        Assert.Equal((new Point3d(3, 4, 9), new Point3d(7, 8, 13)), (Round(crown.Min), Round(crown.Max)));
        Assert.Equal((new Point3d(4.8, 5.8, 7), new Point3d(5.2, 6.2, 11)), (Round(pole.Min), Round(pole.Max)));
        Assert.Equal(0.1, Math.Round(tree[1].SelectMany(f => f).Where(p => p.Z == 11).Max(p => p.X) - 5, 9));
    }

    /// <summary>
    /// Rounds to nine decimals so that tessellation noise does not break exact comparison.
    /// </summary>
    static Point3d Round(Point3d p) => new Point3d(Math.Round(p.X, 9), Math.Round(p.Y, 9), Math.Round(p.Z, 9));

    [Fact]
    public void PolyFaceMeshFaceRecordsBecomeClosedTriangles()
    {
        using var dwg = new Drawing();
        var mesh = dwg.Add(new PolyFaceMesh());
        foreach (var p in new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0), new Point3d(0, 0, 1) })
            mesh.AppendVertex(new PolyFaceMeshVertex(p));
        // Face record indices are one-based, and the negative -2 still refers to vertex 2. The
        // quad splits into triangles 1-2-3 and 1-3-4.
        mesh.AppendFaceRecord(new FaceRecord(1, -2, 3, 4));
        // A zero fourth index makes this record a single triangle, 1-2-5.
        mesh.AppendFaceRecord(new FaceRecord(1, 2, 5, 0));

        var faces = SolidHelper.GetFacesWithVertices(mesh, dwg.Transaction);

        AssertClosedTriangles(faces);
        Assert.Equal(new[] { "0,0,0 1,0,0 1,1,0", "0,0,0 1,1,0 0,1,0", "0,0,0 1,0,0 0,0,1" },
            faces.Select(f => string.Join(" ", f.Take(3).Select(p => $"{p.X},{p.Y},{p.Z}"))));
    }

    [Fact]
    public void BlockGivesItsSolidsAndTheNestedBlocksAndKeepsNoNestedCopy()
    {
        using var dwg = new Drawing();
        dwg.Layer("Green", 0, 200, 0);
        dwg.Layer("Red", 200, 0, 0);
        var inner = dwg.Block("Inner", Drawing.NewBox(1, new Point3d(0, 0, 0.5), "Red"));
        // Outer holds a box of side 2 and a reference to Inner placed at (10, 0, 0). Outer itself
        // is placed at (100, 0, 0), so Inner's box lands around (110, 0, 0).
        var outer = dwg.Block("Outer", Drawing.NewBox(2, new Point3d(0, 0, 1), "Green"), new BlockReference(new Point3d(10, 0, 0), inner));
        var reference = dwg.Add(new BlockReference(new Point3d(100, 0, 0), outer));

        // Parts come out in order with their layer names and colours; the Green box's 12 triangles
        // span X 99 to 101.
        var parts = SolidHelper.GetSolidsFromBlock(reference, dwg.Transaction);

        Assert.Equal(new[] { "Green 0 200 0", "Red 200 0 0" }, parts.Select(p => $"{p.LayerInfo.Name} {p.LayerInfo.Red} {p.LayerInfo.Green} {p.LayerInfo.Blue}"));
        Assert.Equal(12, parts[0].Vertices.Count);
        Assert.Equal((new Point3d(99, -1, 0), new Point3d(101, 1, 2)), Extents(parts[0].Vertices));
        Assert.Equal((new Point3d(109.5, -0.5, 0), new Point3d(110.5, 0.5, 1)), Extents(parts[1].Vertices));
        // After extraction, model space still holds only the Outer reference.
        var references = dwg.ModelSpace.Cast<ObjectId>().Select(id => dwg.Transaction.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>();
        Assert.Equal(new[] { "Outer" }, references.Select(r => r.Name));
    }
}
