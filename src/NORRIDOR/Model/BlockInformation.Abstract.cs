/*
 * Base for exporting a block reference: a subclass supplies its geometry as nested lists of vertex
 * collections and sets its properties on the object written, both within the caller's transaction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    public abstract partial class BlockInformation
    {
        public ExportableBlock BlockToExport { get; set; }

        public abstract List<List<Point3dCollection>> GetVertices(BlockReference entBlock, CpiObject cpiobject, ExportModel model, Transaction trans, CpiFamily family);

        public abstract void SetCpiProperties(BlockReference entBlock, CpiObject cpiobject, Transaction trans, CpiFamily family);
    }
}
