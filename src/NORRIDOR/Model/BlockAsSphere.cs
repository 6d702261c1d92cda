/*
 * Exports a block reference as a sphere. GetVertices asks SolidHelper for sphere faces centred on
 * the block position, using TextBoxValueBlock as the size, and marks the CpiObject as SPHERE.
 * SetCpiProperties fills that same CpiObject with fixed identification properties, the position
 * and the block's attribute values. It follows the same pattern as the other block
 * representations, so exported objects differ only in the geometry, the type tag and the
 * representation value.
 */
using System.Collections.Generic;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model;

internal class BlockAsSphere : BlockInformation
{
    public BlockAsSphere(ExportableBlock blockToExport) : base(blockToExport) { }


    public override List<List<Point3dCollection>> GetVertices
        (   BlockReference entBlock,
            CpiObject cpiobject,
            ExportModel model,
            Transaction trans,
            CpiFamily family)
    {
        // The sphere's face list is wrapped as the single solid in the returned list.
        var returnObject      = new List<List<Point3dCollection>>();
        var returnObjectFaces = SolidHelper.GetSphereFaces(family.TextBoxValueBlock, entBlock.Position);
        // The type tag is a side effect of building the geometry, so SetCpiProperties does not set
        // it.
        cpiobject.objectType = CpiObjectType.SPHERE;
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
            Value = "sphere"
        });
        
        // The dimension stored here is the same value passed to GetSphereFaces, which keeps the
        // exported property consistent with the mesh.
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
        
        // When Z is NaN, 0 is exported instead. The property list therefore always contains a
        // numeric Z entry, just as it always contains X and Y.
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
        
        // Block attributes are appended last, one property per attribute, using the tag as the
        // name and the text as the value. An attribute whose TextString is null adds nothing.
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
