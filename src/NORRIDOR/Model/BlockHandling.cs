/*
 * Gathers block references from the working drawing into a list of exportable blocks, then turns
 * each exported block into Cpi containers gathered under one "Blocks" container in a container
 * file. For each block, the family whose name matches the block name decides whether it is
 * exported and which shape type it gets. Point, cube and sphere blocks become one object, trees
 * become a composite with top and base solids, and exploded blocks become a composite of solid
 * parts. Shared helpers add block name, layer, position, attribute and extended-data properties.
 * Both per-block loops swallow exceptions and skip the failing block.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORRIDOR.Model
{
    public partial class BlockHandling
    {
        /// <summary>
        /// Fills the class's ListofBlock with one entry per block reference, copying layer, name,
        /// ids and color so later export steps need not reopen the reference for them.
        /// </summary>
        public void ListoutBlocks(Transaction ta)
        {
            foreach (ObjectId<BlockReference> blockId in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<BlockReference>())
            {
                // Any failure while reading a block, such as a failed cast or open, skips only
                // that block silently.
                try
                {
                    BlockReference entBlock = (BlockReference)ta.GetObject(blockId.OId, OpenMode.ForRead);
                    var block = new ExportableBlock(blockId.OId);
                    block.LayerName = entBlock.Layer;
                    block.BlockName = entBlock.Name;
                    block.LayerID = entBlock.LayerId;
                    block.BlockID = entBlock.BlockId;
                    block.Color = entBlock.Color;
                    // Blocks classified as Normal default to a single point; road signs and road
                    // markings, detected by attribute tags, default to being exploded into solids.
                    if (BlockInformation.GetBlockType(entBlock, ta) == TypeOfBlock.Normal)
                    {
                        block.Type = ExportableBlockType.CPIPOINT;
                    }
                    else
                    {
                        block.Type = ExportableBlockType.Explode;
                    }
                    ListofBlock.Add(block);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The transaction must stay open for the whole call, because every block reference,
        /// attribute and layer is read through it.
        /// </summary>
        public void ListOutExportedBlocksForContainer(ExportModel model, CpiContainerFile cpicontainerfile, Transaction ta)
        {
            var blockscontainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::{CpiObjectType.Blocks.ToString()}");
            blockscontainer.Name = CpiObjectType.Blocks.ToString();
            foreach (var block in model.Blocks)
            {
                try
                {
                    // First() throws when no family has this block name; the catch below then
                    // skips the block.
                    var family = model.Families_Block.Where(f => f.Name == block.BlockName).First();
                    if (family.Export == false)
                    {
                        continue;
                    }

                    // The handle value makes the id unique per reference, e.g. drawing "D1", block
                    // "Tree", handle value 42 gives "D1::Tree_42".
                    string id = $"{model.DrawingName}::{block.BlockName}_{block.ObjectId.OId.Handle.Value.ToString()}";
                    var container = new CpiContainer(CpiId.GetId(), $"{id}_Container");
                    container.Name = block.BlockName;
                    // The family's selected type overrides the type assigned during listing, and
                    // this changes the block object in the model.
                    block.Type = family.SelectedvalueBlock;
                    BlockReference entBlock = (BlockReference)ta.GetObject(block.ObjectId.OId, OpenMode.ForRead);
                    CpiObject entData = new CpiObject(CpiId.GetId(), id);

                    if (block.Type == ExportableBlockType.CPIPOINT ||
                            block.Type == ExportableBlockType.CUBE ||
                            block.Type == ExportableBlockType.SPHERE
                            )
                    {
                        // GetVertices returns a list of face lists; single-object types use only
                        // the first list.
                        var elist = BlockInformation.GetBlockInformation(block).GetVertices(entBlock, entData, model, ta, family);

                        entData.CpiObjectName = block.BlockName;
                        entData.VertixofEachFace = elist.First();
                        // Transformation runs after the vertices are assigned, since it works on
                        // VertixofEachFace.
                        entData.CpiObjectTransformation(model);
                        entData.SetLayerInfo(block.LayerID, block.BlockID, ta, block.Color);
                        CivilHelper.SetExtendedDataProperties(entBlock, entData.Properties, ta);
                        BlockInformation.GetBlockInformation(block).SetCpiProperties(entBlock, entData, ta, family);
                        entData.SetDBDBIMKeyProperty(block.ObjectId, entData);

                        container.Objects.Add(entData);
                        blockscontainer.SubContainers.Add(container);
                    }
                    else if (block.Type == ExportableBlockType.Tree)
                    {
                        var elist = BlockInformation.GetBlockInformation(block).GetVertices(entBlock, entData, model, ta, family);

                        // The tree path uses all vertex lists: the first becomes the crown and the
                        // second the trunk.
                        AddTreeContainer(id, elist, blockscontainer, block, entBlock, ta, model, family);
                    }
                    else if (block.Type == ExportableBlockType.Explode)
                    {
                        AddExplodedContainer(id, blockscontainer, block, entBlock, ta, model);
                    }
                }
                catch
                {
                }

                if (blockscontainer.SubContainers.Count > 0)
                {
                    cpicontainerfile.Add(blockscontainer);
                }
            }
        }

        /// <summary>
        /// Builds a composite container holding up to two solids, a top and a base, from the first
        /// two vertex lists.
        /// </summary>
        private static void AddTreeContainer(string externalID,
            List<List<Point3dCollection>> Vertices,
            CpiContainer Maincontainer,
            ExportableBlock exportableblock,
            BlockReference entBlock,
            Transaction ta,
            ExportModel model,
            CpiFamily family)
        {
            var container = new CpiContainer(CpiId.GetId(), $"{externalID}_tree");
            container.Name = exportableblock.BlockName;
            container.SetDBDBIMKeyProperty(exportableblock.ObjectId, container);

            container.IsComposite = true;
            // This temporary object only gathers properties through the same helpers used for
            // single objects; only its Properties list is kept, and it is given to the container.
            CpiObject entData = new CpiObject(1, "test");
            BlockInformation.GetBlockInformation(exportableblock).SetCpiProperties(entBlock, entData, ta, family);
            CivilHelper.SetExtendedDataProperties(entBlock, entData.Properties, ta);
            container.Properties = entData.Properties;

            // counter advances only after the top is added, so every entry after the first takes
            // the base branch.
            var counter = 0;
            foreach (List<Point3dCollection> entry in Vertices)
            {
                if (counter == 0)
                {
                    var cpiTreeData = new CpiObject(CpiId.GetId(), $"{externalID}_treetop");
                    cpiTreeData.CpiObjectName = "top";
                    cpiTreeData.objectType = CpiObjectType.Solids;
                    cpiTreeData.VertixofEachFace = entry;
                    cpiTreeData.CpiObjectTransformation(model);
                    // Layer name and color components are fixed per part so the top and the base
                    // can be told apart in the output.
                    cpiTreeData.C3DLayerInfo = new C3DLayerInfo("treetop", "31", "127", "0");

                    // The family's text box value is passed to set the top's properties; the base
                    // gets the same value below.
                    cpiTreeData.SetTreeTopProperties(family.TextBoxValueBlock);
                    container.Objects.Add(cpiTreeData);
                    counter++;
                }
                else if (counter == 1)
                {
                    var cpiTreeData = new CpiObject(CpiId.GetId(), $"{externalID}_treebase");
                    cpiTreeData.CpiObjectName = "base";
                    cpiTreeData.objectType = CpiObjectType.Solids;
                    cpiTreeData.VertixofEachFace = entry;
                    cpiTreeData.CpiObjectTransformation(model);
                    cpiTreeData.C3DLayerInfo = new C3DLayerInfo("treebase", "127", "95", "0");

                    cpiTreeData.SetTreeBaseProperties(family.TextBoxValueBlock);
                    container.Objects.Add(cpiTreeData);
                }
            }
            Maincontainer.SubContainers.Add(container);
        }

        /// <summary>
        /// Adds the component type markers, block name, layer, insertion point and attribute
        /// values, then extended data, to a container's properties.
        /// </summary>
        public static void SetContainerCpiProperties(BlockReference entBlock, CpiContainer cpiobject, Transaction trans, string ComponentType)
        {
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "cpiComponentType", Value = "default" });
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_ComponentType", Value = ComponentType });

            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_name", Value = entBlock.Name });
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_layer", Value = entBlock.Layer });
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_X", ValueDouble = entBlock.Position.X, Unit = "m" });
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_Y", ValueDouble = entBlock.Position.Y, Unit = "m" });
            // A NaN Z is written as 0 so the property always holds a number.
            if (!double.IsNaN(entBlock.Position.Z))
            {
                cpiobject.Properties.Add(new C3DSolidProperties()
                { Name = "norridor_c3d_block_Z", ValueDouble = entBlock.Position.Z, Unit = "m" });
            }
            else
            {
                cpiobject.Properties.Add(new C3DSolidProperties()
                { Name = "norridor_c3d_block_Z", ValueDouble = 0, Unit = "m" });
            }

            // Each attribute with non-null text becomes a property named by its tag; duplicate
            // tags give duplicate properties.
            foreach (ObjectId id in entBlock.AttributeCollection)
            {
                AttributeReference attref = (AttributeReference)trans.GetObject(id, OpenMode.ForRead);
                if (attref.TextString != null)
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    { Name = attref.Tag, Value = attref.TextString });
                }
            }
            CivilHelper.SetExtendedDataProperties(entBlock, cpiobject.Properties, trans);
        }

        /// <summary>
        /// Same block properties as SetContainerCpiProperties but without the component type
        /// entries, returned as a new list so they can be appended to each part.
        /// </summary>
        public static List<C3DSolidProperties> GetContainerCpiPropertiesForPart(BlockReference entBlock, Transaction trans)
        {
            List<C3DSolidProperties> properties = new List<C3DSolidProperties>();
            properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_name", Value = entBlock.Name });
            properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_layer", Value = entBlock.Layer });
            properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_X", ValueDouble = entBlock.Position.X, Unit = "m" });
            properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_block_Y", ValueDouble = entBlock.Position.Y, Unit = "m" });
            if (!double.IsNaN(entBlock.Position.Z))
            {
                properties.Add(new C3DSolidProperties()
                { Name = "norridor_c3d_block_Z", ValueDouble = entBlock.Position.Z, Unit = "m" });
            }
            else
            {
                properties.Add(new C3DSolidProperties()
                { Name = "norridor_c3d_block_Z", ValueDouble = 0, Unit = "m" });
            }

            foreach (ObjectId id in entBlock.AttributeCollection)
            {
                AttributeReference attref = (AttributeReference)trans.GetObject(id, OpenMode.ForRead);
                if (attref.TextString != null)
                {
                    properties.Add(new C3DSolidProperties()
                    { Name = attref.Tag, Value = attref.TextString });
                }
            }
            CivilHelper.SetExtendedDataProperties(entBlock, properties, trans);
            return properties;
        }

        /// <summary>
        /// Gives a part its component type markers and object name; CpiObjectName must be set
        /// before this call or the name property records the old value.
        /// </summary>
        public static void SetPartCpiProperties(DBObject obj, CpiObject cpiobject, Transaction trans, string ComponentType)
        {
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "cpiComponentType", Value = "default" });
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_ComponentType", Value = ComponentType });
            cpiobject.Properties.Add(new C3DSolidProperties()
            { Name = "norridor_c3d_ObjectName", Value = cpiobject.CpiObjectName });
            
            CivilHelper.SetExtendedDataProperties(obj, cpiobject.Properties, trans);
        }

        /// <summary>
        /// Adds a new Container which contains all exploded (Solid) Information for a given BlockReference
        /// </summary>
        private static void AddExplodedContainer(string externalID,
                                                 CpiContainer Maincontainer,
                                                 ExportableBlock Block,
                                                 BlockReference entBlock,
                                                 Transaction ta,
                                                 ExportModel model)
        {
            var container = new CpiContainer(CpiId.GetId(), $"{externalID}_explodedblockreference");
            container.Name = Block.BlockName;
            container.SetDBDBIMKeyProperty(Block.ObjectId, container);
            container.IsComposite = true;
            // The container gets the full block properties, tagged as an exploded block reference.
            SetContainerCpiProperties(entBlock, container, ta, "explodedblockreference");

            // Built once and appended to every part below, so each part also carries the parent
            // block's name, position and attributes.
            List<C3DSolidProperties> properties = GetContainerCpiPropertiesForPart(entBlock, ta);

            List<SolidsFromBlockData> solids = SolidHelper.GetSolidsFromBlock(entBlock, ta);
            var counter = 0;

            foreach (var solid in solids)
            {
                try
                {
                    if (solid.Vertices is not null)
                    {
                        // Part numbers count only solids that have vertices and were added, e.g.
                        // solids with vertices, none, vertices become Part_0 and Part_1.
                        var cpisolid = new CpiObject(CpiId.GetId(), $"{externalID}_Part_{counter.ToString()}");
                        cpisolid.CpiObjectName = $"Part_{counter.ToString()}";
                        cpisolid.objectType = CpiObjectType.Solids;
                        cpisolid.VertixofEachFace = solid.Vertices;
                        cpisolid.CpiObjectTransformation(model);
                        cpisolid.C3DLayerInfo = solid.LayerInfo;
                        SetPartCpiProperties(solid.CivilObject, cpisolid, ta, "blockentity");
                        cpisolid.Properties.AddRange(properties);
                        container.Objects.Add(cpisolid);
                        counter++;
                    }
                }
                catch { }
                try
                {
                    // Every solid object is erased after processing, whether or not it was
                    // converted; it must be upgraded to write mode to erase and is then
                    // downgraded, and failures are ignored.
                    solid.CivilObject.UpgradeOpen();
                    solid.CivilObject.Erase();
                    solid.CivilObject.DowngradeOpen();
                }
                catch { }
            }
            // Blocks that produce no parts add no empty container.
            if (container.Objects.Count > 0)
            {
                Maincontainer.SubContainers.Add(container);
            }
        }
    }
}
