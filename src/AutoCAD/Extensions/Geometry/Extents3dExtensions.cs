/*
 * Builds a 3d bounding box by merging the GeometricExtents of entities, either from a given set of
 * ObjectIds or from every entity in a database's model space. Both methods do their work inside
 * the transaction that their Wrap helper passes in. Each id is opened read-only, and null ids and
 * objects that are not entities are skipped. One Extents3d is widened with each entity's box. An
 * entity whose extents throw an AutoCAD runtime exception is left out instead of ending the whole
 * call.
 */
using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

using System;
using System.Collections.Generic;

namespace AutoCAD.Extensions.Geometry
{
    /// <summary>
    /// Class <see cref="Extents3dExtensions"/> provides additional methods for the class <see cref="Extents3d"/>.
    /// </summary>
    public static class Extents3dExtensions
    {
        /// <summary>
        /// Create an envelope surrounding the <paramref name="objectIds"/>.
        /// </summary>
        /// <param name="objectIds"></param>
        /// <returns>Returns the <see cref="Extents3d"/>.</returns>
        public static Extents3d GetExtents(this IEnumerable<ObjectId> objectIds)
        {
            // The whole loop runs in one transaction supplied by TransactionHelper.Wrap, and the
            // merged extents come back as Wrap's result.
            return TransactionHelper.Wrap(ta =>
            {
                // Starts as a default Extents3d, which is what the caller gets when the ids are
                // empty or none of them yield extents.
                Extents3d extents = new Extents3d();
                foreach (ObjectId objId in objectIds)
                {
                    if (!objId.IsNull)
                    {
                        // The as cast turns non-entity objects into null, so they are skipped
                        // instead of causing an invalid cast.
                        Entity entity = ta.GetObject(objId, OpenMode.ForRead) as Entity;
                        if (entity != null)
                        {
                            try
                            {
                                // AddExtents grows the box to cover both boxes; for example,
                                // (0,0,0)-(1,1,0) plus (2,-1,0)-(3,0,0) gives (0,-1,0)-(3,1,0).
                                extents.AddExtents(entity.GeometricExtents);
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception)
                            {
                                // Ignore non existent objects.
                            }
                        }
                    }
                }
                return extents;
            });
        }
        /// <summary>
        /// Determines the limits of the model space.
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        [Obsolete("Use Database.ExtMin and Database.ExtMax instead.")]
        public static Extents3d GetModelSpaceExtents(this Database db)
        {
            return db.Wrap(ta =>
            {
                Extents3d extents = new Extents3d();
                // Enumerating the model space BlockTableRecord yields the ObjectIds of its
                // entities, and the record is opened read-only.
                foreach (ObjectId objId in (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                {
                    if (!objId.IsNull)
                    {
                        Entity entity = ta.GetObject(objId, OpenMode.ForRead) as Entity;
                        if (entity != null)
                        {
                            try
                            {
                                extents.AddExtents(entity.GeometricExtents);
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception)
                            {
                                // Ignore non existent objects.
                            }
                        }
                    }
                }
                return extents;
            });
        }
    }
}
