/*
 * Checks the surface export. TIN and volume surfaces on coloured layers become objects in a
 * "Surfaces" container, each holding shared vertices, triangles over them, and property strings.
 * Surfaces whose exporter gives no faces, such as grid surfaces and an empty TIN, add nothing.
 * When no surface is left, no container is written.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model;
using System.Globalization;
using Xunit;

namespace NORRIDOR.Tests;

public class SurfacesTests
{
    static Point3d P(double x, double y, double z) => new Point3d(x, y, z);

    [Fact]
    public void ExportsTinAndVolumeSurfacesAsTrianglesOverSharedPointsWithPropertiesAndLayerColour()
    {
        using var dwg = new Drawing();
        dwg.Layer("Ground", 100, 150, 50);
        dwg.Layer("Design", 1, 2, 3);
        dwg.Layer("Volumes", 250, 0, 0);
        // EG has two triangles that share (110, 200, 12) and (100, 210, 11), so it has four
        // distinct points.
        var eg = dwg.Add(new TinSurface(new[] { P(100, 200, 10), P(110, 200, 12), P(100, 210, 11) }, new[] { P(110, 200, 12), P(110, 210, 13), P(100, 210, 11) })
            { Name = "EG", Description = "existing ground", StyleName = "Contours" }, "Ground");
        var fg = dwg.Add(new TinSurface(new[] { P(100, 200, 14), P(110, 200, 14), P(100, 210, 14) }) { Name = "FG", Material = "Gravel" }, "Design");
        dwg.Add(new GridSurface { Name = "Grid" }, "Ground");
        // The volume surface compares EG with FG and has its own three points, which gives
        // pointcount 3 and trianglecount 1.
        var volume = dwg.Add(new TinVolumeSurface(eg.ObjectId, fg.ObjectId, new[] { P(100, 200, 4), P(110, 200, 2), P(100, 210, 3) }) { Name = "EG-FG", StyleName = "Cut Fill" }, "Volumes");

        var xml = dwg.Export(SurfacesHandling.ExportSurfaces, atOrigin: false);

        var surfaces = xml.Element("objectSection").Element("rootContainer").Element("container");
        Assert.Equal("Surfaces", (string)surfaces.Attribute("name"));
        var objects = surfaces.Elements("object3D").ToList();
        // the grid surface's exporter gives no faces, so it adds nothing
        Assert.Equal(new[] { "EG", "FG", "EG-FG" }, objects.Select(o => (string)o.Attribute("name")));
        // the volume surface has its own layer's colour, though its properties open its base and comparison surfaces
        Assert.Equal(new[] { "100,150,50", "1,2,3", "250,0,0" }, objects.Select(o => Drawing.Colour(xml, o)));

        // two triangles over four shared points, moved by the reference point, the drawing's lower extents (100, 200)
        Assert.Equal(4, Drawing.Vertices(xml, objects[0]).Count);
        Assert.Equal(new[] { new[] { P(0, 0, 10), P(10, 0, 12), P(0, 10, 11) }, new[] { P(10, 0, 12), P(10, 10, 13), P(0, 10, 11) } }, Drawing.Triangles(xml, objects[0], surface: true));
        Assert.Equal(new[] { P(0, 0, 4), P(10, 0, 2), P(0, 10, 3) }, Drawing.Triangles(xml, objects[2], surface: true).Single());

        // Invariant formatting gives a dot as the decimal separator, which the exported property
        // text is expected to use.
        string Number(double v) => v.ToString(CultureInfo.InvariantCulture);
        // The plan area is the 10 by 10 square, 100. Each triangle's edge cross product is (-20,
        // -10, 100), with length sqrt(10500), so the two halves add up to sqrt(10500). EG has no
        // material set, so its material is expected to be its layer name, Ground.
        Assert.Equal(new[]
        {
            $"cpiExtID=Site_Plan::_Surface_{eg.ObjectId.Handle.Value}", "cpiComponentType=surface", "norridor_c3d_ComponentType=TinSurface",
            "norridor_c3d_surface_pointcount=4", "norridor_c3d_surface_trianglecount=2", "norridor_c3d_surface_name=EG",
            "norridor_c3d_surface_description=existing ground", "norridor_c3d_surface_area_2D=100", $"norridor_c3d_surface_area_3D={Number(Math.Sqrt(10500))}",
            "norridor_c3d_surface_style=Contours", "norridor_c3d_surface_layer=Ground", "norridor_c3d_surface_material=Ground",
        }, Drawing.Properties(xml, objects[0]));
        Assert.Contains("norridor_c3d_surface_material=Gravel", Drawing.Properties(xml, objects[1]));

        // The expected volume figures are read from the surface itself, so this check covers only
        // their formatting and order.
        var v = volume.GetVolumeProperties();
        Assert.Equal(new[]
        {
            $"cpiExtID=Site_Plan::_Surface_{volume.ObjectId.Handle.Value}", "cpiComponentType=surface", "norridor_c3d_ComponentType=Volume surface",
            "norridor_c3d_surface_pointcount=3", "norridor_c3d_surface_trianglecount=1", "norridor_c3d_surface_name=EG-FG",
            "norridor_c3d_surface_basesurface=EG", "norridor_c3d_surface_comparisonsurface=FG",
            $"norridor_c3d_surface_unadjusted_cutvolume={Number(v.UnadjustedCutVolume)}", $"norridor_c3d_surface_unadjusted_fillvolume={Number(v.UnadjustedFillVolume)}",
            $"norridor_c3d_surface_unadjusted_netvolume={Number(v.UnadjustedNetVolume)}", $"norridor_c3d_surface_adjusted_cutvolume={Number(v.AdjustedCutVolume)}",
            $"norridor_c3d_surface_adjusted_fillvolume={Number(v.AdjustedFillVolume)}", $"norridor_c3d_surface_adjusted_netvolume={Number(v.AdjustedNetVolume)}",
            "norridor_c3d_surface_style=Cut Fill", "norridor_c3d_surface_layer=Volumes", "norridor_c3d_surface_material=Volumes",
        }, Drawing.Properties(xml, objects[2]));
    }

    [Fact]
    public void NoSurfacesContainerWhenNoSurfaceHasFaces()
    {
        using var dwg = new Drawing();
        dwg.Add(new TinSurface { Name = "Empty" });
        dwg.Add(new GridVolumeSurface { Name = "Grid volume" });

        var xml = dwg.Export(SurfacesHandling.ExportSurfaces, atOrigin: false);

        // Neither surface yields faces, so no container exists at all.
        Assert.Null(xml.Element("objectSection").Element("rootContainer").Element("container"));
    }
}
