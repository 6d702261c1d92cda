/*
 * Converts an AutoCAD block reference into a cube for export. GetVertices builds the cube faces
 * around the block's insertion point, sized by the family's TextBoxValueBlock, and tags the
 * CpiObject as CUBE. SetCpiProperties then appends descriptive properties to the same CpiObject.
 * Both methods write into the CpiObject they receive, so after the calls the caller's object holds
 * the type tag and the full property list.
 */
using System.Collections.Generic;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model;

internal class BlockAsCube : BlockInformation
{
    public BlockAsCube(ExportableBlock blockToExport) : base(blockToExport) { }


    public override List<List<Point3dCollection>> GetVertices
        (   BlockReference entBlock,
            CpiObject cpiobject,
            ExportModel model,
            Transaction trans,
            CpiFamily family)
    {
        // The outer list holds one entry per solid. A cube adds a single face list, so this outer
        // list always has exactly one element.
        var returnObject      = new List<List<Point3dCollection>>();
        var returnObjectFaces = SolidHelper.GetCubeFaces(family.TextBoxValueBlock, entBlock.Position);
        // The object type is set here, while the geometry is built, and not in SetCpiProperties.
        cpiobject.objectType = CpiObjectType.CUBE;
        returnObject.Add(returnObjectFaces);
        return returnObject;
    }
    
    public override void SetCpiProperties(BlockReference entBlock, CpiObject cpiobject, Transaction trans, CpiFamily family)
    {
        
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "cpiComponentType",
            Value = "default"
        });
        
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_ComponentType",
            Value = "block"
        });
        
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_block_representation",
            Value = "cube"
        });
        
        // This records the same TextBoxValueBlock that sized the faces in GetVertices, so the
        // exported dimension matches the generated cube.
        cpiobject.Properties.Add(new C3DSolidProperties()
        {
            Name = "norridor_c3d_block_representationdimension",
            ValueDouble = family.TextBoxValueBlock,
            Unit = "m"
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
        
        // A NaN elevation is written as 0, so the Z property is always present and numeric. For
        // example, a position of (10, 20, NaN) gives X=10, Y=20 and Z=0.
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
        
        // Each attribute whose text is not null becomes one more property, named by its tag and
        // added after the fixed ones in collection order. Attributes with null text are skipped,
        // and the cast expects every id to open as an AttributeReference.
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
