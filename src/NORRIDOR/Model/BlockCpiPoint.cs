/*
 * Exports a block reference as a single point rather than a solid. GetVertices returns one solid
 * with one face holding only the insertion point, with NaN Z replaced by 0, and tags the CpiObject
 * as BlockCPIPoint. SetCpiProperties marks the object as a point component and adds name, layer,
 * coordinates and attribute texts. No size value is used anywhere here, so the family argument has
 * no effect on the output.
 */
using System.Collections.Generic;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model;

internal class BlockCpiPoint : BlockInformation
{
    public BlockCpiPoint(ExportableBlock blockToExport) : base(blockToExport) { }

    public override List<List<Point3dCollection>> GetVertices
    (
        BlockReference entBlock,
        CpiObject cpiobject,
        ExportModel model,
        Transaction trans,
        CpiFamily family
    )
    {
        // The result has the same nesting as the solid representations, a list of solids holding
        // lists of faces, here with exactly one point in one face.
        var returnObject = new List<List<Point3dCollection>>();
        var faces = new List<Point3dCollection>();
        var face = new Point3dCollection();
        // A NaN elevation is replaced by 0, so the exported point always has a numeric Z. For
        // example, (3, 4, NaN) becomes (3, 4, 0).
        if (double.IsNaN(entBlock.Position.Z)) {
            face.Add(new Point3d(entBlock.Position.X, entBlock.Position.Y, 0));
        }
        else {
            face.Add(new Point3d(entBlock.Position.X, entBlock.Position.Y, entBlock.Position.Z));
        }
        cpiobject.objectType = CpiObjectType.BlockCPIPoint;
        faces.Add(face);
        returnObject.Add(faces);


        return returnObject;
    }
    
    public override void SetCpiProperties
    (
        BlockReference entBlock,
        CpiObject cpiobject,
        Transaction trans,
        CpiFamily family)
    {
        
        // This is the only block representation shown whose cpiComponentType is "point" instead of
        // "default".
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "cpiComponentType",
            Value = "point"
        });
        
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_ComponentType",
            Value = "block"
        });
        
        // No representationdimension property follows, because a point has no size.
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_block_representation",
            Value = "point"
        });        

        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_block_name",
            Value = entBlock.Name
        });

        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_block_layer",
            Value = entBlock.Layer
        });

        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_block_X",
            ValueDouble = entBlock.Position.X,
            Unit = "m"
        });
        
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_block_Y",
            ValueDouble = entBlock.Position.Y,
            Unit = "m"
        });
        
        // The same NaN-to-0 rule as in GetVertices keeps the Z property equal to the Z of the
        // exported point.
        if (!double.IsNaN(entBlock.Position.Z)) {
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_block_Z",
                ValueDouble = entBlock.Position.Z,
                Unit = "m"
            });
        }
        else {
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_block_Z",
                ValueDouble = 0,
                Unit = "m"
            });
        }
        
        // Each attribute with non-null text adds one property, named by its tag, after the fixed
        // ones. Attributes with null text are skipped.
        foreach (ObjectId id in entBlock.AttributeCollection) {
            AttributeReference attRef = (AttributeReference)trans.GetObject(id, OpenMode.ForRead);

            if (attRef.TextString != null) {
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = attRef.Tag,
                    Value = attRef.TextString
                });
            }
        }
    }
}
