using System.Collections;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model;

/// <summary>
/// The triangles of a volume surface's OutputTriangles, read nine numbers a triangle: x, y and z of
/// its first, second and third corner.
/// </summary>
internal class TriangleCollection : IEnumerable<Triangle>
{
    private readonly List<Triangle> triangles = new List<Triangle>();

    public TriangleCollection(object outputTriangles)
    {
        var values = ((IEnumerable)outputTriangles).Cast<object>().Select(v => Convert.ToDouble(v)).ToList();
        for (int i = 0; i + 9 <= values.Count; i += 9)
        {
            triangles.Add(new Triangle
            {
                Vertex1 = new Point3d(values[i], values[i + 1], values[i + 2]),
                Vertex2 = new Point3d(values[i + 3], values[i + 4], values[i + 5]),
                Vertex3 = new Point3d(values[i + 6], values[i + 7], values[i + 8])
            });
        }
    }

    public IEnumerator<Triangle> GetEnumerator() => triangles.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// One triangle of a volume surface.
/// </summary>
internal class Triangle
{
    public Point3d Vertex1 { get; set; }
    public Point3d Vertex2 { get; set; }
    public Point3d Vertex3 { get; set; }
}
