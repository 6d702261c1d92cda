/*
 * Tests the extension helpers the plug-in builds on. These cover formatting and parsing of
 * stations, distances, grades and angles driven by the drawing's ambient settings, and small
 * geometry helpers. They also cover queries for COGO points, corridors, surfaces, profiles and
 * description keys, and picks answered from a scripted editor. The remaining tests cover
 * per-document event handlers, object links stored in the drawing and the country code taken from
 * the profile name. Each test creates a Drawing that becomes the active document, so the static
 * queries through CivilApplication.ActiveDocument see that test's objects.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;
using AutoCAD.Extensions.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NLog;
using System.Globalization;
using Xunit;
using Angle = AutoCAD.Extensions.Civil.DatabaseServices.Angle;

namespace NORRIDOR.Tests;

public class ExtensionsTests
{
    /// <summary>
    /// The settings are read anew on each use, so they always belong to the Drawing that the test
    /// has just made active.
    /// </summary>
    static Autodesk.Civil.Settings.SettingsAmbient Ambient => CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings;

    [Fact]
    public void StationsDistancesGradesAndAnglesFollowTheDrawingsSettings()
    {
        using var dwg = new Drawing();
        // Fixing the culture keeps the machine's own number format out of the expected strings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Ambient.Station.Precision.Value = 2;
        Ambient.Station.DecimalCharacter.Value = DecimalCharacterType.Comma;
        Ambient.Station.DigitGroupingCharacter.Value = DigitGroupingCharacterType.Period;
        // With a comma as the decimal character and a period for grouping, "1.234,5" parses to
        // 1234.5.
        Assert.Equal(1234.5, Station.Parse("1.234,5").Value);
        // Precision 2 pads 1234.5 to "1.234,50".
        Assert.Equal("1.234,50", new Station(1234.5).ToString());
        // An unparsable text returns false instead of throwing.
        Assert.False(Station.TryParse("12a", out _));

        Ambient.Distance.Unit.Value = LinearUnitType.Foot;
        Assert.Equal("12.500 ft", new Distance(12.5).ToString());
        Assert.Equal(12.5, Distance.Parse("12.5 ft").Value);
        // A unit suffix that differs from the drawing's foot unit is rejected with
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => Distance.Parse("12.5 m"));
        Assert.False(Distance.TryParse("twelve", out _));

        Ambient.Grade.Precision.Value = 2;
        // Grades are ratios: 0.035 shows as 3.50 % and, in per mille, as 35.00 ‰.
        Assert.Equal("3.50 %", new Grade(0.035).ToString());
        Ambient.Grade.Format.Value = GradeFormatType.PerMille;
        Assert.Equal("35.00 ‰", new Grade(0.035).ToString());

        Ambient.Angle.Precision.Value = 2;
        // π/2 radians is a quarter turn, which is 100 gradians, shown as "gon".
        Assert.Equal("100.00 gon", new Angle(Math.PI / 2) { DisplayUnit = AngleUnitType.Gradians }.ToString());
        Assert.Equal("90.00 °", new Angle(90, AngleUnitType.DecimalDegrees).ToString());
        Ambient.Angle.Format.Value = AngleFormatType.DegreesMinutesSeconds;
        // In degrees-minutes-seconds, 12.5° becomes 12° 30' 0", padded to three degree digits and
        // two minute and second digits.
        Assert.Equal("012° 30' 00.00\"", new Angle(12.5, AngleUnitType.DecimalDegrees).ToString());
        Assert.StartsWith("030° 00' 00.00", new Angle(30, AngleUnitType.DecimalDegrees).ToString());
        Ambient.Angle.DropLeadingZerosForDegrees.Value = DropLeadingZeroType.Yes;
        // With leading zeros dropped, the degrees show as "12" and the seconds as "0.00".
        Assert.StartsWith("12° 30' 0.00", new Angle(12.5, AngleUnitType.DecimalDegrees).ToString());
    }

    [Fact]
    public void ExtentsSpanTheEntitiesGiven()
    {
        using var dwg = new Drawing();
        // The null ID between the two points is skipped, and the extents span their corners
        // (10,20,1) to (15,25,3).
        var ids = new[] { dwg.Point(1, "A", "X", new Point3d(10, 20, 1)).ObjectId, ObjectId.Null, dwg.Point(2, "B", "X", new Point3d(15, 25, 3)).ObjectId };

        var extents = ids.GetExtents();

        Assert.Equal((new Point3d(10, 20, 1), new Point3d(15, 25, 3)), (extents.MinPoint, extents.MaxPoint));
#pragma warning disable CS0618
        // CS0618 is the obsolete-member warning, switched off only around this comparison.
        Assert.Equal(extents, dwg.Database.GetModelSpaceExtents());
#pragma warning restore CS0618
    }

    [Fact]
    public void PlaneCurveIntersectionAndPointAndVectorHelpers()
    {
        var plane = new Plane(new Point3d(0, 0, 5), Vector3d.ZAxis);
        // The line from (0,0,0) to (10,0,10) reaches z = 5 halfway along, at (5,0,5).
        Assert.Equal(new[] { new Point3d(5, 0, 5) }, plane.IntersectWith(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 10))));
        // A line lying in z = 0, parallel to the plane, yields no points.
        Assert.Empty(plane.IntersectWith(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0))));

        // Z is ignored, so the distance is the 3-4-5 triangle's 5.
        Assert.Equal(5, new Point3d(0, 0, 0).Distance2dTo(new Point3d(3, 4, 10)));
        Assert.Equal(new Point3d(3, 4, 0), new Point3d(3, 4, 10).To2d().To3d());
        Assert.Equal(new Point3d(1, 2, 3), Point3dExtensions.Centroid(new Point3d(0, 0, 0), new Point3d(2, 4, 6)));
        // Vector (0,1) in the XY plane points along +Y, an angle of π/2; the Z component of 5
        // plays no part.
        Assert.Equal(Math.PI / 2, new Vector3d(0, 1, 5).GetAngle2d());
    }

    [Fact]
    public void CogoPointQueriesFindTheDrawingsPoints()
    {
        using var dwg = new Drawing();
        var a = dwg.Point(7, "P7", "TREE", new Point3d(1, 2, 3));
        var b = dwg.Point(8, "P8", "SHAFT", new Point3d(4, 5, 6));
        var doc = CivilApplication.ActiveDocument;

        // Points are expected in the order they were created.
        Assert.Equal(new[] { a, b }, doc.GetAllCogoPointsFromDwg());
        Assert.Same(b, doc.ContainsCogoPtWithLoc(new Point3d(4, 5, 6)));
        Assert.Same(a, doc.ContainsCogoPtWithName("P7"));
        Assert.Same(b, doc.ContainsCogoPtWithNr(8));
        Assert.Null(doc.ContainsCogoPtWithNr(9));
        // The group made with 8 is expected to hold only b, the point numbered 8.
        Assert.Equal(new[] { b.ObjectId }, new PointGroup(8).GetAllCogoPoints().Select(id => id.OId));
        Assert.Equal(new[] { a.ObjectId, b.ObjectId }, CogoPointExtensions.GetAllPointIds(doc).Select(id => id.OId));
        // The expected result is the point number "7", not the point name "P7".
        Assert.Equal("7", doc.GetNameByCogoPoint(new Point3d(1, 2, 3)));
        Assert.Null(doc.GetNameByCogoPoint(new Point3d(0, 0, 0)));
    }

    [Fact]
    public void CorridorProfileSurfaceAndDescriptionKeyQueriesFindTheDrawingsObjects()
    {
        using var dwg = new Drawing();
        var doc = CivilApplication.ActiveDocument;
        var corridor = dwg.Add(new Corridor { Name = "Road" });
        var tin = dwg.Add(new TinSurface { Name = "Ground" });
        var grid = dwg.Add(new GridSurface { Name = "Grid" });
        var axis = dwg.Add(new Alignment { Name = "Axis" });
        axis.Entities.AddFixedLine(new Point3d(0, 0, 0), new Point3d(100, 0, 0));
        // The profile runs from elevation 10 at station 0 to elevation 20 at station 100.
        var profile = new Profile("Design", (0, 10), (100, 20));
        var profileId = axis.AddProfile(profile);
        var keys = (PointDescriptionKeySet)dwg.Transaction.GetObject(PointDescriptionKeySet.Create(dwg.Database, "Keys"), OpenMode.ForWrite);
        var tree = keys.Add("TREE");
        var shaft = keys.Add("SHAFT");

        Assert.Equal(new[] { corridor.ObjectId }, doc.GetAllCorridors().Select(id => id.OId));
        Assert.Equal(new[] { tin.ObjectId }, doc.GetSurfaceIds(FlaggedSurfaceType.TinSurface).Select(id => id.OId));
        Assert.Equal(new[] { tin.ObjectId, grid.ObjectId }, doc.GetSurfaceIds(FlaggedSurfaceType.All).Select(id => id.OId));
        Assert.Equal(new[] { profileId }, doc.GetAllProfiles().Select(id => id.OId));
        // Halfway, at station 50, linear interpolation gives 15.
        Assert.Equal(15, profile.SaveGetElevationAt(50));
        // A station past the profile's end gives null instead of throwing.
        Assert.Null(profile.SaveGetElevationAt(100.5));
        // Keys are expected as SHAFT then TREE, the reverse of the order they were added in.
        Assert.Equal(new[] { shaft, tree }, dwg.Database.GetAllPointDescriptionKeyIds().Select(id => id.OId));
    }

    [Fact]
    public void PicksRefuseTheWrongKindOfObjectAndAskAgain()
    {
        using var dwg = new Drawing();
        var editor = Application.DocumentManager.MdiActiveDocument.Editor;
        var tin = dwg.Add(new TinSurface { Name = "Ground" });
        var grid = dwg.Add(new GridSurface { Name = "Grid" });
        var line = dwg.Add(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)));
        var axis = dwg.Add(new Alignment { Name = "Axis" });
        axis.Entities.AddFixedLine(new Point3d(0, 0, 0), new Point3d(100, 0, 0));
        var other = dwg.Add(new Alignment { Name = "Other" });
        var design = axis.AddProfile(new Profile("Design", (0, 10), (100, 20)));
        var stranger = other.AddProfile(new Profile("Stranger", (0, 0), (1, 1)));

        // The queued answers are used in turn: the grid surface and the line are refused, since
        // only a TIN is asked for, and the TIN is accepted.
        editor.Answer(grid.ObjectId, line.ObjectId, tin.ObjectId);
        var surface = SurfaceExtensions.PickSurface("Surface:", FlaggedSurfaceType.TinSurface);
        Assert.Equal((PromptStatus.OK, tin.ObjectId), (surface.Status, surface.ObjectId.OId));

        editor.Answer(stranger);
        // A profile from another alignment is refused; with no answers left, the prompt ends as
        // Cancel, and the command line is expected to list the valid profile "Design".
        Assert.Equal(PromptStatus.Cancel, new ObjectId<Alignment>(axis.ObjectId).PickProfile("Profile:").Status);
        Assert.Contains("\nDesign", editor.CommandLine);

        editor.Answer(line.ObjectId, design);
        Assert.Equal(design, new ObjectId<Alignment>(axis.ObjectId).PickProfile("Profile:").ObjectId.OId);

        // The axis runs along +X, so a point 5 below it at station 50 is expected to give an
        // offset of 5.
        editor.Answer(new Point3d(50, -5, 0));
        var offset = axis.PickOffset("Offset:", 50);
        Assert.Equal((PromptStatus.OK, 5.0), (offset.Status, offset.Offset.Value));
    }

    /// <summary>
    /// Counts the commands that end in its document.
    /// </summary>
    class Tracker(Document document) : DocumentEventHandler(document)
    {
        public int Commands { get; private set; }
        protected override void OnCommandEnded(object sender, CommandEventArgs e) => Commands++;
    }

    [Fact]
    public void DocumentHandlersFollowDocumentsOpenedAndClosed()
    {
        // The factory is registered before the Drawing exists, so the document the Drawing opens
        // gets a Tracker.
        DocumentEventHandlers.Register(document => new Tracker(document));
        using var dwg = new Drawing();
        var doc = Application.DocumentManager.MdiActiveDocument;

        var handler = DocumentEventHandlers.Get<Tracker>(doc);
        doc.RunCommand("LINE", () => { });
        doc.CloseAndDiscard();
        // After the close, this command is not counted, so Commands stays at 1 and the handler is
        // no longer found for the document.
        doc.RunCommand("LINE", () => { });

        Assert.Same(doc, handler.Document);
        Assert.Equal(1, handler.Commands);
        Assert.Throws<KeyNotFoundException>(() => DocumentEventHandlers.Get<Tracker>(doc));
    }

    /// <summary>
    /// Records each set of dependents handed over for update.
    /// </summary>
    class Links(Document document) : LinkManager(document, "NORRIDOR.Tests", LogManager.CreateNullLogger())
    {
        public List<ObjectId[]> Updates { get; } = new();
        protected override void UpdateLinkedEntities(ObjectId[] dependents) => Updates.Add(dependents);
    }

    [Fact]
    public void LinksAreStoredOnSaveReloadedAndTheirDependentsUpdatedAfterACommand()
    {
        using var dwg = new Drawing();
        var doc = Application.DocumentManager.MdiActiveDocument;
        var source = dwg.Add(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)));
        var kept = dwg.Add(new Line(new Point3d(0, 1, 0), new Point3d(1, 1, 0)));
        var dropped = dwg.Add(new Line(new Point3d(0, 2, 0), new Point3d(1, 2, 0)));
        var links = new Links(doc);
        links.Link(source.ObjectId, kept.ObjectId);
        links.Link(dropped.ObjectId, kept.ObjectId);
        // Each save stores the current links, so the second save leaves only source → kept.
        dwg.Database.SaveAs("plan.dwg", DwgVersion.Current);
        links.Unlink(dropped.ObjectId);
        dwg.Database.SaveAs("plan.dwg", DwgVersion.Current);

        // A new manager on the same document reads the links back from the drawing.
        var reloaded = new Links(doc);
        Assert.Equal(new[] { kept.ObjectId }, reloaded.GetLinkedObjects(source.ObjectId));
        Assert.Empty(reloaded.GetLinkedObjects(dropped.ObjectId));
        // Two changes within one command give a single update for the linked entity.
        doc.RunCommand("MOVE", () => { source.Modify(); source.Modify(); });
        Assert.Equal(new[] { kept.ObjectId }, Assert.Single(reloaded.Updates));
        // An erased dependent drops out of the results, and unerasing it with Erase(false) brings
        // it back.
        kept.Erase();
        Assert.Empty(reloaded.GetLinkedObjects(source.ObjectId));
        kept.Erase(false);
        Assert.Equal(new[] { kept.ObjectId }, reloaded.GetLinkedObjects(source.ObjectId));
    }

    [Fact]
    public void TheCountryIsReadFromTheProfileName()
    {
        Application.SetSystemVariable("CPROFILE", "<<C3D_de>>");
        // The code between "C3D_" and the closing brackets of the profile name, here "de", is the
        // country.
        Assert.Equal("de", AutoCAD.Extensions.Civil.ApplicationServices.ApplicationExtensions.Country);
    }
}
