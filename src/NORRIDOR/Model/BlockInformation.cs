/*
 * Chooses a block's export behaviour: a factory maps the exportable type to a BlockInformation
 * subclass, and GetBlockType classifies a block reference by scanning its attribute tags for
 * road-sign or road-marking markers.
 */
using Autodesk.AutoCAD.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System;

namespace NORRIDOR.Model
{
    public abstract partial class BlockInformation
    {
        public BlockInformation(ExportableBlock blockToExport)
        {
            BlockToExport = blockToExport;
        }

        /// <summary>
        /// Returns null for types without a case, such as Explode; callers here request it only for
        /// point, sphere, cube and tree.
        /// </summary>
        public static BlockInformation GetBlockInformation(ExportableBlock block)
        {
            switch (block.Type)
            {
                case ExportableBlockType.CPIPOINT:
                    return new BlockCpiPoint(block);

                case ExportableBlockType.SPHERE:
                    return new BlockAsSphere(block);

                case ExportableBlockType.CUBE:
                    return new BlockAsCube(block);

                case ExportableBlockType.Tree:
                    return new BlockAsTree(block);
            }
            return null;
        }

        /// <summary>
        /// Get the type of the given block Reference
        /// </summary>
        /// <param name="entBlock">the block reference</param>
        /// <param name="trans">the associated transaction </param>
        public static TypeOfBlock GetBlockType(BlockReference entBlock, Transaction trans)
        {
            var blocktype = TypeOfBlock.Normal;

            // The first matching tag wins because the loop breaks; blocks with neither tag stay
            // Normal.
            foreach (ObjectId id in entBlock.AttributeCollection)
            {
                AttributeReference attref = (AttributeReference)trans.GetObject(id, OpenMode.ForRead);

                if (attref.Tag != null && attref.Tag == "VKZ_CIVIL3D")
                {
                    blocktype = TypeOfBlock.RoadSign;
                    break;
                }
                else if (attref.Tag != null && attref.Tag == "MARKIERUNG_CIVIL3D")
                {
                    blocktype = TypeOfBlock.RoadMarking;
                    break;
                }
            }
            return blocktype;
        }
    }
}
