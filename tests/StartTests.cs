/*
 * Checks how the host finds the add-in and what counts as an empty drawing. The first test follows
 * the assembly attributes the way the host does: it creates the extension application, initializes
 * it and lists its command methods. The second test rebuilds the export model after each change to
 * the drawing.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Export;
using System.Reflection;
using Xunit;

namespace NORRIDOR.Tests;

public class StartTests
{
    [Fact]
    public void TheHostFindsTheAddinAndItsCommandThroughTheAssemblysAttributes()
    {
        var assembly = typeof(NORRIDORAddin).Assembly;
        var addin = (IExtensionApplication)Activator.CreateInstance(assembly.GetCustomAttribute<ExtensionApplicationAttribute>().Type);
        // Initialize is expected to set the static Instance to this very object; Terminate is
        // called at the end of the test.
        addin.Initialize();
        Assert.Same(addin, NORRIDORAddin.Instance);
        // Methods without a command attribute give null and are dropped, which leaves one command.
        var commands = assembly.GetCustomAttribute<CommandClassAttribute>().Type.GetMethods()
            .Select(m => m.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName).Where(n => n != null);
        Assert.Equal(new[] { "CPIXMLEXPORT" }, commands);
        addin.Terminate();
    }

    [Fact]
    public void AnEmptyDrawingIsEmptyUntilItHoldsALineOrASurface()
    {
        using var dwg = new Drawing();
        Assert.True(new ExportModel(CivilApplication.ActiveDocument).IsEmptyDrawing());
        var surface = dwg.Add(new TinSurface(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0) }));
        Assert.False(new ExportModel(CivilApplication.ActiveDocument).IsEmptyDrawing());
        // The surface is erased before the line is added, so the last check depends on the line
        // alone.
        surface.Erase();
        dwg.Add(new Autodesk.AutoCAD.DatabaseServices.Line(new Point3d(0, 0, 0), new Point3d(1, 1, 0)));
        Assert.False(new ExportModel(CivilApplication.ActiveDocument).IsEmptyDrawing());
    }
}
