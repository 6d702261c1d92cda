using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    abstract partial class PointInformation
    {
        /// <summary>
        /// The point last handed to GetPointInfortamtion; its Size sizes the solid shapes.
        /// </summary>
        public static ExportablePoint ExportablePoint { get; set; }

        public abstract List<List<Point3dCollection>> GetFacesWithVertices(Transaction ta);

        public abstract void SetCpiPointProperties(CpiObject cpiobject, Transaction trans);

        public abstract void SetLayerInfo(CpiObject cpiobject, Transaction trans);
    }
}
