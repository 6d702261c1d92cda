/*
 * A node of the export tree that owns CPI objects, child containers and properties, with an
 * internal numeric Id and an optional Civil 3D id. CpiContainerFile walks these trees to write the
 * id mapping, the container hierarchy and the property section.
 */
using Autodesk.AutoCAD.DatabaseServices;
using NORRIDOR.Schema;

namespace NORRIDOR.Model.Common
{
	public class CpiContainer
	{
		public int Id { get; }
		public string CivilId { get; set; }

		public List<CpiObject> Objects { get; set; } = new List<CpiObject>();

		public List<CpiContainer> SubContainers { get; set; } = new List<CpiContainer>();

		public List<C3DSolidProperties> Properties { get; set; } = new List<C3DSolidProperties>();

		public string Name { get; set; }

		public bool IsComposite { get; set; }

		public bool HasObjects => Objects.Any();

		public bool HasProperties => Properties.Any();

		public bool HasSubContainers => SubContainers.Any();

		public bool HasIdToAdd { get; set; }

		public CpiContainer(int internalId, string externalId)
		{
			Id = internalId;
			// Spaces become underscores. A non-empty external id also marks the container so that
			// its id pair goes into the mapping.
			CivilId = externalId?.Replace(" ", "_");
			IsComposite = false;
			if (!string.IsNullOrEmpty(externalId)) this.HasIdToAdd = true;

		}

		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Add DBDBimKey as CpiProperty
		/// </summary>
		/// <param name="EntityID"></param>
		/// <param name="cpicontainer"></param>
		public void SetDBDBIMKeyProperty(ObjectId EntityID, CpiContainer cpicontainer)
		{
			// The key goes into the cpicontainer argument, not necessarily this instance. A null
			// id or an empty key adds nothing.
			if (EntityID.IsNull)
			{
				return;
			}
			var dbdbimkey = Common.CivilHelper.GetDBDBimKey(EntityID);
			if (!string.IsNullOrEmpty(dbdbimkey))
			{
				cpicontainer.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_DBDBIMKey", Value = dbdbimkey });
			}

		}
	}
}
