/*
 * Exports a Civil 3D feature line by handing its geometry to whichever exporter GetLineExporter
 * picks for the feature line's BaseCurve. Its own properties record name, style, description,
 * layer, linetype, 3D length and closure, plus the area when the line is closed.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using NORRIDOR.Model.Common;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Export;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model
{
	class CpiFeatureLineObject : CpiBaseLineObject
	{
        public CpiFeatureLineObject(DBObject lineToExport) : base(lineToExport) 
		{
		}

		public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
		{
			var featureline = (FeatureLine)LineToExport;
			// The point count later passed to GetProperties is therefore the count produced by the
			// base curve's exporter.
			return GetLineExporter(featureline.BaseCurve).GetVertices(trans, model);
		}

		public override List<C3DSolidProperties> GetProperties(int PointCount)
		{
			var featureline = (FeatureLine)LineToExport;
			List< C3DSolidProperties > props =new List<C3DSolidProperties>();
			props.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "featureline" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_pointcount", ValueLong = PointCount });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_name", Value = featureline.Name});
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_style", Value = featureline.StyleName});
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_description", Value = featureline.Description});
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_layer", Value = featureline.Layer});
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_linetype", Value = featureline.Linetype});
			// Length3D is stored as read, with unit m and no conversion.
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_length_3D", ValueDouble = featureline.Length3D,Unit="m"});

			// Closure is stored as the text Ja or Nein, and the area with unit m2 is added only
			// for a closed feature line, so an open one carries no area property.
			if (featureline.Closed == true)
			{
				props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_closed", Value = "Ja" });
				props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_area_3D", ValueDouble = featureline.Area,Unit="m2"});
			}
			else
			{
				props.Add(new C3DSolidProperties() { Name = "norridor_c3d_featureline_closed", Value = "Nein" });
			}
			return props;
		}

        }
}
