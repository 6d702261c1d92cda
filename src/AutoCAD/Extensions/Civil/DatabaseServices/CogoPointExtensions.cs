using Autodesk.Civil.ApplicationServices;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.EditorInput;

namespace AutoCAD.Extensions.Civil.DatabaseServices;

public static class CogoPointExtensions
{
    /// <summary>
    /// Returns all CogoPoint from the given AutoCAD drawing
    /// </summary>
    /// <param name="civilDoc">The AutoCAD drawing</param>
    /// <returns>A IEnumerable of CogoPoints</returns>
    public static IEnumerable<CogoPoint> GetAllCogoPointsFromDwg(this CivilDocument civilDoc)
    {
        TransactionHelper.Check(nameof(GetAllCogoPointsFromDwg));
        // The sequence is lazy. Each enumeration opens every point again for read, so it has to be
        // enumerated inside the transaction that the check demands.
        return civilDoc.CogoPoints.Select(id => (CogoPoint)id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead));
    }

    /// <summary>
    /// Returns a CogoPoint if it exists in the given AutoCAD drawing that has the same location
    /// </summary>
    /// <param name="civilDoc">The AutoCAD drawing</param>
    /// <param name="location">The location desired by the CogoPoint in a Point3d format</param>
    /// <returns>Returns the CogoPoint if it exists and null otherwise</returns>
    public static CogoPoint? ContainsCogoPtWithLoc(this CivilDocument civilDoc, Point3d location)
    {
        TransactionHelper.Check(nameof(ContainsCogoPtWithLoc));
        // Locations are matched with Point3d equality, which uses the default geometry tolerance
        // rather than exact coordinates. Only the first match is returned.
        return GetAllCogoPointsFromDwg(civilDoc).FirstOrDefault(cogoPt => cogoPt.Location == location);
    }

    /// <summary>
    /// Returns a CogoPoint if it exists in the given AutoCAD drawing that has the name provided
    /// </summary>
    /// <param name="civilDoc">The AutoCAD drawing</param>
    /// <param name="name">The desired name of the CogoPoint</param>
    /// <returns>Returns the CogoPoint if it exists and null otherwise</returns>
    public static CogoPoint? ContainsCogoPtWithName(this CivilDocument civilDoc, string name)
    {
        TransactionHelper.Check(nameof(ContainsCogoPtWithName));
        // Names are compared exactly and case-sensitively, and the first match wins.
        return GetAllCogoPointsFromDwg(civilDoc).FirstOrDefault(cogoPt => cogoPt.PointName == name);
    }

    /// <summary>
    /// Returns a CogoPoint if it exists in the given AutoCAD drawing that has the point number provided
    /// </summary>
    /// <param name="civilDoc">The AutoCAD drawing</param>
    /// <param name="ptNumber">The desired number of the CogoPoint</param>
    /// <returns>Returns the CogoPoint if it exists and null otherwise</returns>
    public static CogoPoint? ContainsCogoPtWithNr(this CivilDocument civilDoc, uint ptNumber)
    {
        TransactionHelper.Check(nameof(ContainsCogoPtWithNr));
        return GetAllCogoPointsFromDwg(civilDoc).FirstOrDefault(cogoPt => cogoPt.PointNumber == ptNumber);
    }

    /// <summary>
    /// Returns all points associated with a point group
    /// </summary>
    /// <param name="pointGroup">The point group</param>
    /// <returns></returns>
    public static List<ObjectId<CogoPoint>> GetAllCogoPoints(this PointGroup pointGroup)
    {
        TransactionHelper.Check(nameof(GetAllCogoPoints));
        return pointGroup.GetAllCogoPoints(CivilApplication.ActiveDocument);
    }

    /// <summary>
    /// Returns all points associated with a point group
    /// </summary>
    /// <param name="pointGroup">The point group</param>
    /// <returns></returns>
    public static List<ObjectId<CogoPoint>> GetAllCogoPoints(this PointGroup pointGroup, CivilDocument civilDoc)
    {
        // Every point number in the group scans the whole drawing again, so the cost grows with
        // group size times the number of points in the drawing.
        return TransactionHelper.Wrap(_ =>
        {
            IEnumerable<CogoPoint> allCogoPts = civilDoc.GetAllCogoPointsFromDwg();
            List<ObjectId<CogoPoint>> pointIDs = new();
            foreach (var pointNumber in pointGroup.GetPointNumbers())
            {
                // If no point has this number, FirstOrDefault returns null and reading ObjectId
                // throws.
                pointIDs.Add(allCogoPts.FirstOrDefault(cogo => cogo.PointNumber == pointNumber).ObjectId);
            }
            return pointIDs;
        });
    }

    /// <summary>
    /// This calls the API's own GetAllPointIds instance method, because an instance method takes
    /// precedence over this extension, and wraps each raw id in a typed ObjectId.
    /// </summary>
    public static IEnumerable<ObjectId<CogoPoint>> GetAllPointIds(this CivilDocument civilDoc) => civilDoc.GetAllPointIds().Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>().Select(oId => new ObjectId<CogoPoint>(oId));

    /// <summary>
    /// Check if the point with the specified location exists in the drawing
    /// </summary>
    /// <param name="civilDoc">The AutoCAD drawing</param>
    /// <param name="location">The CogoPoint location to search for</param>
    /// <returns>The name of the CogoPoint which was found at the specfied location, or null if none was found.</returns>
    public static string? GetNameByCogoPoint(this CivilDocument civilDoc, Point3d location)
    {
        // The result is the point number as text, not the point name, despite what the method name
        // says. It is null when no point has that location.
        return TransactionHelper.Wrap(_ =>
            {
                var cogoPt = civilDoc.ContainsCogoPtWithLoc(location);
                if (cogoPt is not null)
                {
                    return cogoPt.PointNumber.ToString();
                }
                return null;
            }
        );
    }
}
