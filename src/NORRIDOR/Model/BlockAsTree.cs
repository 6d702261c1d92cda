/*
 * Exports a block reference as a tree shape. GetVertices returns the nested face lists produced by
 * SolidHelper.GetTreeFaces for the block position and the family's TextBoxValueBlock, and tags the
 * CpiObject as Tree. SetCpiProperties adds fixed type markers, the size, name, layer, coordinates
 * and the block's attribute texts to that same object. Both methods mutate the passed CpiObject
 * rather than returning a new one.
 */
using System.Collections.Generic;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model;

internal class BlockAsTree : BlockInformation
{
    public BlockAsTree(ExportableBlock blockToExport) : base(blockToExport) { }


    public override List<List<Point3dCollection>> GetVertices
        (   BlockReference entBlock,
            CpiObject cpiobject,
            ExportModel model,
            Transaction trans,
            CpiFamily family)
    {
        // Unlike the cube and sphere, the helper's result is returned as is, without wrapping. The
        // number of solids is therefore whatever GetTreeFaces produces.
        var returnObject      = SolidHelper.GetTreeFaces(family.TextBoxValueBlock, entBlock.Position);
        // Setting objectType here means the tag is present once the geometry has been requested.
        cpiobject.objectType = CpiObjectType.Tree;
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
            Value = "tree"
        });
        
        // This records the same size value that was passed to GetTreeFaces.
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
        
        // A NaN elevation becomes 0, so a block at (5, 8, NaN) is exported with Z=0.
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
        
        // Each attribute with non-null text is added after the fixed properties, in collection
        // order, keyed by its tag. The cast requires every id in the collection to open as an
        // AttributeReference.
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
