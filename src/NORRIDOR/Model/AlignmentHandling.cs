/*
 * Reads every Civil 3D alignment in the working drawing into a static list, then turns the
 * alignments held by the export model into a container tree for the CPI container file.
 * ProcessAlignmentData fills ListOfAlignments and calls GetAlignmentFamilyContainerData while its
 * own transaction is still open, so the callee runs in a nested transaction. Each exported
 * alignment becomes a composite sub-container that carries the properties from
 * SetPropertiesAlignment and one line object. AlignmentHelper samples that object's points along
 * the whole alignment. The parent container is added to the file only when it holds at least one
 * sub-container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Export;
using NORRIDOR.Model.Common;
using AutoCAD.Extensions.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace NORRIDOR.Model {
	public partial class AlignmentHandling {
		internal static void ProcessAlignmentData(CivilDocument civilDoc, ExportModel model, CpiContainerFile cpicontainerfile) {
			// Search for all Alignments in the Drawing

			using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction()) {
				var currentSpace = HostApplicationServices.WorkingDatabase.CurrentSpaceId;
				// The static list is replaced on each call, so it holds only the alignments of the
				// most recent run.
				ListOfAlignments = new List<ExportableAlignment>();
				foreach (ObjectId alignId in civilDoc.GetAlignmentIds()) {
					var exportAlignment = new ExportableAlignment(alignId);

					Alignment alignment;
					alignment                   = (Alignment)ta.GetObject(alignId, OpenMode.ForRead);

					exportAlignment.Name        = alignment.Name;
					exportAlignment.Layer       = alignment.Layer;
					exportAlignment.LayerId     = alignment.LayerId;
					exportAlignment.Type        = alignment.AlignmentType.ToString();
					exportAlignment.Description = alignment.Description;
					exportAlignment.Color       = alignment.Color;
					exportAlignment.BlockId     = alignment.BlockId;

					// Skip empty Alignments, as they may cause errors
					if (alignment.Entities.Count == 0) {
						continue;
					}
					// The export record is filled in before the empty check, but an alignment with
					// no entities is dropped at that check and never reaches the list.
					ListOfAlignments.Add(exportAlignment);
				}

				// The callee reads model.Alignments and the family flags of the model, not the
				// list just built here.
				GetAlignmentFamilyContainerData(model, cpicontainerfile );
			}
		}

		private static void GetAlignmentFamilyContainerData(ExportModel model, CpiContainerFile cpicontainerfile)
		{

			using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
			{
				// export Alignments
				CpiContainer cpicontainer = new CpiContainer(CpiId.GetId(), model.DrawingName + "::" + CpiObjectType.Alignments.ToString());
				cpicontainer.Name = CpiObjectType.Alignments.ToString();

				List<CpiContainer> tmpListContainer = new List<CpiContainer>();

				foreach (ExportableAlignment alignment in model.Alignments)
				{
					// First throws InvalidOperationException when no family has this alignment's
					// name, so every alignment in model.Alignments needs a matching entry in
					// Families_Alignments. Only alignments whose family has Export set are
					// written.
					if (model.Families_Alignments.First(f => f.Name == alignment.Name).Export == false)
						continue;

					Alignment alignmentEntity = trans.GetObject(alignment.ObjectId.OId, OpenMode.ForRead) as Alignment;

					// Create Container for the alignment in question and add the handling information
					string alignmentContainerId = model.DrawingName + "::" + alignmentEntity.Name + "_" + alignmentEntity.ObjectId.Handle.Value;
					CpiContainer alignmentContainer = new CpiContainer(CpiId.GetId(), alignmentContainerId);
					alignmentContainer.Name = alignment.Name;
					alignmentContainer.IsComposite = true;

					AlignmentHandling.SetPropertiesAlignment(alignmentContainer, alignmentEntity);

					// Explodes in two levels. Only first-level pieces on the alignment's own layer
					// are exploded again.
					DBObjectCollection newObjectCollection = new DBObjectCollection();
					alignmentEntity.Explode(newObjectCollection);
					DBObjectCollection newObjectCollectionSecond = new DBObjectCollection();

					foreach (var item in newObjectCollection)
					{
						var entityExploded = (Entity)item;
						if (entityExploded.Layer == alignmentEntity.Layer)
						{
							entityExploded.Explode(newObjectCollectionSecond);
						}
					}

					// Numbering starts at 1. The loop breaks after its first object, so an
					// alignment that yields points always gets the suffix _entity_1.
					int objectID = 1;
					foreach (var item in newObjectCollectionSecond)
					{
						var entityExploded = (Entity)item;
						string entityName = entityExploded.GetType().Name;
						Point3dCollection pt3ds = new Point3dCollection();
						try
						{
							// The points come from AlignmentHelper over the whole alignment, so the
							// first item that yields them gives the alignment's one object.
							AlignmentHelper alignmentHelper = new AlignmentHelper(alignment.ObjectId, model.AlignmentArcInterval);
							pt3ds = alignmentHelper.Vertices;
						}
						catch { }

						if (pt3ds == null || pt3ds.Count == 0)
						{
							continue;
						}

						CpiObject cpiObject = new CpiObject(CpiId.GetId(), alignmentContainerId + "_entity_" + objectID.ToString());
						cpiObject.objectType = CpiObjectType.Alignments;
						cpiObject.IsClosed = false;
						cpiObject.CpiObjectName = "entity." + cpiObject.CpiObjectID.ToString();
						cpiObject.VertixofEachFace.Add(pt3ds);
						cpiObject.CpiObjectTransformation(model);
						cpiObject.SetLayerInfo(alignmentEntity.LayerId, alignmentEntity.BlockId, trans, alignmentEntity.Color);

						alignmentContainer.Objects.Add(cpiObject);

						objectID++;
						break;
					}

					// The exploded pieces are not in the database, so nothing else frees them.
					foreach (DBObject item in newObjectCollection) item.Dispose();
					foreach (DBObject item in newObjectCollectionSecond) item.Dispose();

					// The container is kept even when no object was produced, so an alignment
					// whose sampling failed still appears with only its properties.
					tmpListContainer.Add(alignmentContainer);
				}

				cpicontainer.SubContainers = tmpListContainer;

				// Every alignment that passes the export filter adds a sub-container, so the
				// parent is written whenever at least one alignment is exported.
				if (cpicontainer.SubContainers.Count > 0)
				{
					cpicontainerfile.Add(cpicontainer);
				}
			}
		}

		#region ############################### SET PROPERTIES ###############################
		/// <summary>
		/// Adds the alignment's properties to the container in a fixed order. Two component-type
		/// tags come first, then name, description, type, style, layer and linetype as text, then
		/// the length as a number with unit "m". The DBDBIM key is added last, and only when
		/// CivilHelper returns a non-empty string.
		/// </summary>
		public static void SetPropertiesAlignment(CpiContainer AlignmentNameContainer, Alignment alignment) {
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties
			{
				Name = "cpiComponentType",
				Value = "line"
			});
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_ComponentType",
				Value = "alignment"
			});

			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_alignment_name",
				Value = alignment.Name
			});
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_alignment_description",
				Value = alignment.Description
			});
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_alignment_type",
				Value = alignment.AlignmentType.ToString()
			});
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_alignment_style",
				Value = alignment.StyleName
			});
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_alignment_layer",
				Value = alignment.Layer
			});
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_alignment_linetype",
				Value = alignment.Linetype
			});
			AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
				Name = "norridor_c3d_alignment_length_3D",
				ValueDouble = alignment.Length,
				Unit = "m"
			});

			var dbdbimkey = CivilHelper.GetDBDBimKey(alignment.ObjectId);
			if (!string.IsNullOrEmpty(dbdbimkey)) {
				AlignmentNameContainer.Properties.Add(new C3DSolidProperties {
					Name = "norridor_c3d_DBDBIMKey",
					Value = dbdbimkey
				});
			}
		}
        #endregion ############################### SET PROPERTIES ###############################
    }
}
