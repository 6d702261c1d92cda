/*
 * Reads features from the layers of the current AutoCAD Map 3D map through the MapGuide feature
 * service and turns them into Cpi containers and objects for export. GetGisLayer queries each
 * visible layer and records one typed ExportableGISData per layer. ExportGISData takes the model's
 * GisData and Families_GIS, queries each exported layer again with its selection filter, and
 * converts every feature through GISInformation into CpiObjects. These are grouped in one
 * sub-container per layer under a container named after CpiObjectType.GIS, which is added to the
 * container file. Point features with several face sets become nested tree containers, and
 * GetNamesOfProperties decides which attribute columns are copied.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using OSGeo.MapGuide;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Media.Media3D;
using Matrix = Autodesk.AutoCAD.Geometry.Matrix3d;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point = OSGeo.MapGuide.MgCoordinate;
using Polygon = OSGeo.MapGuide.MgPolygon;

namespace NORRIDOR.Model
{
	/// <summary>
	/// Has only static methods and no fields; each call fetches the current map and the feature
	/// service again.
	/// </summary>
	public class GISHandling
	{
		/// <summary>
		/// Walks every layer of the current map and every feature its selection filter returns,
		/// inside a transaction on the working database, and returns nothing. An exception from the
		/// feature service propagates after the transaction is disposed.
		/// </summary>
		public static void GetGISDataIds()
		{
			Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
			try
			{
				AcMapMap map = AcMapMap.GetCurrentMap();
				MgLayerCollection layers = map.GetLayers();
				List<string> layerNames = new List<string>();
				foreach (AcMapLayer layer in layers)
				{
					layerNames.Add(layer.GetName());
					var layerItem = map.GetLayers().GetItem(layer.GetName());

					string featureSource = layerItem.GetFeatureSourceId();
					string name = layerItem.GetFeatureClassName();
					var classDef = layerItem.GetClassDefinition();
					string layerName = layer.GetName();

					var service = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;

					MgFeatureQueryOptions options = new MgFeatureQueryOptions();
					options.SetFilter("FID <> 0");

					MgResourceIdentifier id = new MgResourceIdentifier(featureSource);

					MgAgfReaderWriter agfRw = new MgAgfReaderWriter();
					string className = layerItem.GetFeatureClassName();
					// Only features matching the filter that AcMapSelection builds for this layer
					// and class are returned by the query below.
					string filter = new AcMapSelection(map).GenerateFilter(layerItem, className);
					MgFeatureQueryOptions qo = new MgFeatureQueryOptions();
					qo.SetFilter(filter);

					MgFeatureReader reader = null;
					MgResourceIdentifier resId = new MgResourceIdentifier(layerItem.GetFeatureSourceId());
					reader = service.SelectFeatures(resId, className, qo);
					while (reader.ReadNext())
					{
						MgClassDefinition classDefinition = reader.GetClassDefinition();
						// A feature without AREA or FID, or where they cannot be read as strings,
						// throws here; the empty catch lets the loop carry on with the geometry.
						try
						{
							string area = reader.GetString("AREA");
							string fid = reader.GetString("FID");
						}
						catch { }

						MgGeometry geometry = agfRw.Read(reader.GetGeometry(layerItem.GetFeatureGeometryName()));
						if (geometry is MgLineString)
						{
							// Buffering a line by 0.001 coordinate units turns it into a narrow
							// polygon, so the polygon branch below handles lines as well.
							geometry = geometry.Buffer(0.001, null);
						}
						if (geometry is MgPolygon polygon)
						{
							var coordinateIterator = polygon.GetCoordinates();
							while (coordinateIterator.MoveNext())
							{
								var coordinate = coordinateIterator.GetCurrent();

							}
						}


					}
					reader.Close();
				}

				tr.Commit();
			}
			finally
			{
				tr?.Dispose();
			}




		}
		/// <summary>
		/// Returns at most one entry per visible layer, in map layer order. The entry is typed by
		/// the first feature whose geometry is one of the handled kinds. Layers with no such
		/// feature, or whose query throws, get no entry.
		/// </summary>
		public static List<ExportableGISData> GetGisLayer()
		{
			List<ExportableGISData> data = new List<ExportableGISData>();
			AcMapMap map = AcMapMap.GetCurrentMap();

			var agfRw = new MgAgfReaderWriter();
			foreach (AcMapLayer layer in map.GetLayers())
			{
				MgFeatureReader reader = null;
				try
				{
					// The continue still runs the finally block, where reader is null and the
					// null-conditional Close does nothing.
					if (!layer.IsVisible()) continue; // Zusätzliche Prüfung

					string className = layer.GetFeatureClassName();
					string filter = new AcMapSelection(map).GenerateFilter(layer, className);
					var qo = new MgFeatureQueryOptions();
					qo.SetFilter(filter);

					var service = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;
					MgResourceIdentifier resId = new MgResourceIdentifier(layer.GetFeatureSourceId());
					reader = service.SelectFeatures(resId, className, qo);
					while (reader.ReadNext())
					{
						MgGeometry geometry = agfRw.Read(reader.GetGeometry(layer.GetFeatureGeometryName()));
						if (geometry.GeometryType == MgGeometryType.Point ||
							geometry.GeometryType == MgGeometryType.LineString ||
							geometry.GeometryType == MgGeometryType.Polygon ||
							geometry.GeometryType == MgGeometryType.CurveString ||
							geometry.GeometryType == MgGeometryType.CurvePolygon)
						{
							ExportableGISData d = new ExportableGISData(layer.GetName());
							d.type = GISInformation.GetGeometryInformation(geometry).GetTypeOfObject();
							data.Add(d);

							// Reading stops at the first matching feature. For example, a layer
							// whose first features are MultiPoint and whose fourth is a Polygon is
							// typed from that fourth feature.
							break;
						}
						else if (geometry.GeometryType == MgGeometryType.MultiCurvePolygon ||
							geometry.GeometryType == MgGeometryType.MultiPolygon)
						{
							ExportableGISData d = new ExportableGISData(layer.GetName());
							d.type = GisType.Polygon;
							data.Add(d);
							break;
						}
					}
				}
				catch { }
				finally { reader?.Close(); }
			}
			return data;
		}
		/// <summary>
		/// Exports the features of every GisData layer whose family is not marked Export == false
		/// into cpicontainerfile. A failure in one layer is recorded in failure and the loop goes
		/// on to the next layer.
		/// </summary>
		public static void ExportGISData(CpiContainerFile cpicontainerfile, ExportModel model)
		{

			if (model.GisData.Count() == 0) return;//Wenn es keine Daten gibt

			CpiContainer Maincontainer = new CpiContainer(CpiId.GetId(), "");
			Maincontainer.Name = CpiObjectType.GIS.ToString();
			var ContainerstoExport = new List<CpiContainer>();
			// A layer that fails to read is passed on to the caller once the other layers are done.
			Exception failure = null;

			foreach (ExportableGISData data in model.GisData)
			{
				// First() needs a family named like the layer. If none matches,
				// InvalidOperationException is raised outside the try, so the export stops at once
				// rather than being deferred.
				var family = model.Families_GIS.Where(f => f.Name == data.LayerName).First();

				if (family.Export != false)
				{
					// Only one sub-container is created per layer name. Duplicate GisData entries
					// add their objects to the same container.
					if (!ContainerstoExport.Where(n => n.Name == data.LayerName).Any())
					{
						CpiContainer container = new CpiContainer(CpiId.GetId(), ""); container.Name = data.LayerName;
						ContainerstoExport.Add(container);
					}
					try
					{
						var service = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;
						var map = AcMapMap.GetCurrentMap();
						var layer = map.GetLayers().GetItem(data.LayerName);

						// Supplies the Line, Fill and Point colours used for the C3DLayerInfo of
						// each object below.
						GISCOLOR LayerColor = new GISCOLOR(layer);


						// The attribute column list is built once per layer and passed to every
						// SetCpiProperties call.
						List<string> PropertyNames = GetNamesOfProperties(layer);
						MgAgfReaderWriter agfRw = new MgAgfReaderWriter();
						string className = layer.GetFeatureClassName();
						string filter = new AcMapSelection(map).GenerateFilter(layer, className);
						var qo = new MgFeatureQueryOptions();
						qo.SetFilter(filter);

						MgFeatureReader reader = null;
						MgResourceIdentifier resId = new MgResourceIdentifier(layer.GetFeatureSourceId());
						reader = service.SelectFeatures(resId, className, qo);

						try
						{
							// ExtID restarts at 1 for each GisData entry. It counts exported
							// objects and tree containers, not features, because multi-part
							// features and trees take several numbers.
							int ExtID = 1;
							while (reader.ReadNext())
							{
								MgGeometry geometry = agfRw.Read(reader.GetGeometry(layer.GetFeatureGeometryName()));
								// An exception anywhere in a feature skips only that feature.
								// Because ExtID++ follows the Add, a skipped feature uses no
								// number. Math.Abs throws OverflowException if a hash equals
								// int.MinValue, and that case is also caught here.
								try
								{


									if (geometry.GeometryType == MgGeometryType.CurveString ||
										geometry.GeometryType == MgGeometryType.CurveString ||
										geometry.GeometryType == MgGeometryType.LineString)//LINE
									{
										// The second id is the absolute string hash of
										// "layer.ExtID". For example, layer Roads with ExtID 3
										// hashes "Roads.3".
										CpiObject Object = new CpiObject(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}").GetHashCode())).ToString());
										// Only the first face set from GetVertices is used. If the
										// list is empty, First() throws and the feature is
										// skipped.
										List<Point3dCollection> Vertices = GISInformation.GetGeometryInformation(geometry).GetVertices(Object, model, family).First();

										GISInformation.GetGeometryInformation(geometry).SetCpiProperties(Object, PropertyNames, reader, model);
										Object.IsClosed = GISInformation.GetGeometryInformation(geometry).GetIsclosed();
										Object.CpiObjectName = data.LayerName + Object.CpiObjectID;

										Object.VertixofEachFace = Vertices;
										Object.CpiObjectTransformation(model);

										// Line features take the layer's line colour; the polygon
										// branches below use the fill colour.
										Object.C3DLayerInfo = new C3DLayerInfo() { Name = layer.Name + "_Fill", Red = LayerColor.Line.R.ToString(), Green = LayerColor.Line.G.ToString(), Blue = LayerColor.Line.B.ToString() };

										ContainerstoExport.Where(c => c.Name == data.LayerName).First().Objects.Add(Object);
										ExtID++;
									}
									else if (geometry.GeometryType == MgGeometryType.Polygon ||
										geometry.GeometryType == MgGeometryType.CurvePolygon)
									{
										CpiObject Object = new CpiObject(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}").GetHashCode())).ToString());
										List<Point3dCollection> Vertices = GISInformation.GetGeometryInformation(geometry).GetVertices(Object, model, family).First();

										GISInformation.GetGeometryInformation(geometry).SetCpiProperties(Object, PropertyNames, reader, model);
										Object.IsClosed = GISInformation.GetGeometryInformation(geometry).GetIsclosed();

										Object.CpiObjectName = data.LayerName + Object.CpiObjectID;

										Object.VertixofEachFace = Vertices;
										Object.CpiObjectTransformation(model);

										Object.C3DLayerInfo = new C3DLayerInfo() { Name = layer.Name + "_Fill", Red = LayerColor.Fill.R.ToString(), Green = LayerColor.Fill.G.ToString(), Blue = LayerColor.Fill.B.ToString() };

										ContainerstoExport.Where(c => c.Name == data.LayerName).First().Objects.Add(Object);
										ExtID++;
									}
									else if (geometry.GeometryType == MgGeometryType.MultiCurvePolygon)
									{
										// Each part becomes its own object with key
										// "layer.ExtID.i", and ExtID grows per part. With ExtID 5
										// and three parts, the keys are "L.5.0", "L.6.1" and
										// "L.7.2", and the next feature starts at 8.
										var multiCurvePolygon = (MgMultiCurvePolygon)geometry;
										int count = multiCurvePolygon.GetCount();

										for (int i = 0; i < count; i++)
										{
											MgGeometry curvePolygon = multiCurvePolygon.GetCurvePolygon(i);

											CpiObject Object = new CpiObject(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}.{i}").GetHashCode())).ToString());
											// The attributes are the feature's, so every part
											// carries the same attribute values.
											GISInformation.GetGeometryInformation(curvePolygon).SetCpiProperties(Object, PropertyNames, reader, model);
											List<Point3dCollection> Vertices = GISInformation.GetGeometryInformation(curvePolygon).GetVertices(Object, model, family).First();
											Object.IsClosed = GISInformation.GetGeometryInformation(curvePolygon).GetIsclosed();

											Object.CpiObjectName = data.LayerName + Object.CpiObjectID;
											// Only multi-curve-polygon parts get Civi3DObjectlID;
											// it uses the same hash as the object id.
											Object.Civi3DObjectlID = (Math.Abs(($"{data.LayerName}.{ExtID}.{i}").GetHashCode())).ToString();

											Object.VertixofEachFace = Vertices;
											Object.CpiObjectTransformation(model);

											Object.C3DLayerInfo = new C3DLayerInfo() { Name = layer.Name + "_Fill", Red = LayerColor.Fill.R.ToString(), Green = LayerColor.Fill.G.ToString(), Blue = LayerColor.Fill.B.ToString() };

											ContainerstoExport.Where(c => c.Name == data.LayerName).First().Objects.Add(Object);
											ExtID++;
										}
									}
									else if (geometry.GeometryType == MgGeometryType.MultiPolygon)
									{
										var multiPolygon = (MgMultiPolygon)geometry;
										int count = multiPolygon.GetCount();

										for (int i = 0; i < count; i++)
										{
											MgGeometry polygon = multiPolygon.GetPolygon(i);
											CpiObject Object = new CpiObject(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}.{i}").GetHashCode())).ToString());
											GISInformation.GetGeometryInformation(polygon).SetCpiProperties(Object, PropertyNames, reader, model);
											List<Point3dCollection> Vertices = GISInformation.GetGeometryInformation(polygon).GetVertices(Object, model, family).First();
											Object.IsClosed = GISInformation.GetGeometryInformation(polygon).GetIsclosed();

											Object.CpiObjectName = data.LayerName + Object.CpiObjectID;

											Object.VertixofEachFace = Vertices;
											Object.CpiObjectTransformation(model);

											Object.C3DLayerInfo = new C3DLayerInfo() { Name = layer.Name + "_Fill", Red = LayerColor.Fill.R.ToString(), Green = LayerColor.Fill.G.ToString(), Blue = LayerColor.Fill.B.ToString() };

											ContainerstoExport.Where(c => c.Name == data.LayerName).First().Objects.Add(Object);
											ExtID++;
										}
									}
									else if (geometry.GeometryType == MgGeometryType.Point)
									{
										CpiObject Object = new CpiObject(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}").GetHashCode())).ToString());
										// The full list is kept so its count can choose between a
										// single object and a tree container.
										List<List<Point3dCollection>> Vertices = GISInformation.GetGeometryInformation(geometry).GetVertices(Object, model, family);
										Object.C3DLayerInfo = new C3DLayerInfo() { Name = layer.Name + "_Point", Red = LayerColor.Point.R.ToString(), Green = LayerColor.Point.G.ToString(), Blue = LayerColor.Point.B.ToString() };
										// With exactly one face set, the point becomes a plain
										// object, and the _Point layer info set above is replaced
										// with the fill colour.
										if (Vertices.Count == 1)
										{
											GISInformation.GetGeometryInformation(geometry).SetCpiProperties(Object, PropertyNames, reader, model);


											Object.IsClosed = GISInformation.GetGeometryInformation(geometry).GetIsclosed();
											Object.CpiObjectName = data.LayerName + Object.CpiObjectID;

											Object.VertixofEachFace = Vertices.First();

											Object.CpiObjectTransformation(model);


											Object.C3DLayerInfo = new C3DLayerInfo() { Name = layer.Name + "_Fill", Red = LayerColor.Fill.R.ToString(), Green = LayerColor.Fill.G.ToString(), Blue = LayerColor.Fill.B.ToString() };

											ContainerstoExport.Where(c => c.Name == data.LayerName).First().Objects.Add(Object);
											ExtID++;
										}
										else
										{
											// With zero or several face sets, Object is not added.
											// AddTreeContainer builds its own objects under the
											// layer container and returns the next free ExtID.
											var geometryContainer = ContainerstoExport.Where(c => c.Name == data.LayerName).First();


											ExtID = AddTreeContainer(Vertices, geometryContainer, data, geometry, PropertyNames, reader, model, ExtID, family);

										}
									}
								}
								catch { };

							};
						}
						catch (Exception e) { failure = e; }
						finally { reader.Close(); }
						// These steps run for each exported GisData entry, not once after the
						// loop.
						if (ContainerstoExport.Count() > 0) Maincontainer.SubContainers = ContainerstoExport;
						if (Maincontainer.SubContainers.Count > 0)
						{
							cpicontainerfile.Add(Maincontainer);
						}
					}
					catch (Exception e) { failure = e; }
				}
			}
			// Only the last recorded exception survives when several layers fail. throw failure
			// also starts a new stack trace.
			if (failure != null) throw failure;
		}
		/// <summary>
		/// Returns the names of the layer's data properties whose types IsSupportedDataType
		/// accepts, in class-definition order. Geometry and other non-data properties are left out.
		/// </summary>
		public static List<string> GetNamesOfProperties(MgLayerBase layer)
		{
			List<string> PropertyNames = new List<string>();
			foreach (var definition in layer.GetClassDefinition().GetProperties())
			{
				if (definition.GetPropertyType() == MgFeaturePropertyType.DataProperty)
				{
					MgDataPropertyDefinition property = (MgDataPropertyDefinition)definition;
					if (IsSupportedDataType(property.GetDataType()))
					{
						PropertyNames.Add(property.GetName());
					}
				}
			}
			return PropertyNames;
		}
		/// <summary>
		/// Every type code not listed, including unknown ones, counts as supported.
		/// </summary>
		static bool IsSupportedDataType(int type)
		{
			bool isSupportedType = true;
			switch (type)
			{
				case MgPropertyType.Null:
				case MgPropertyType.Byte:
				case MgPropertyType.Blob:
				case MgPropertyType.Clob:
				case MgPropertyType.Feature:
				case MgPropertyType.Geometry:
					isSupportedType = false;
					break;
			}
			return isSupportedType;
		}
		/// <summary>
		/// Wraps a multi-face point feature in its own sub-container under the given layer
		/// container and returns the next free ExtID. With ExtID 4 on entry, the container key is
		/// "L.4", top is "L.5" and base is "L.6", and 7 is returned.
		/// </summary>
		static int AddTreeContainer(List<List<Point3dCollection>> Vertices, CpiContainer Maincontainer, ExportableGISData data, MgGeometry geometry, List<string> PropertyNames, MgFeatureReader featureReader, ExportModel model, int ExtID, CpiFamily family)
		{
			CpiContainer container = new CpiContainer(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}").GetHashCode())).ToString()); container.Name = data.LayerName + container.Id;
			ExtID++;
			// The temporary object only collects the feature attributes, which are then copied
			// onto the container.
			var ContainerInformations = new CpiObject(1, "");

			GISInformation.GetGeometryInformation(geometry).SetCpiProperties(ContainerInformations, PropertyNames, featureReader, model);
			container.Properties = ContainerInformations.Properties;

			int i = 0;
			foreach (List<Point3dCollection> Vertix in Vertices)
			{

				// i is incremented only in the top branch. The first face set becomes "top", and
				// the second and any later sets each become a "base" object.
				if (i == 0)
				{
					CpiObject Object = new CpiObject(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}").GetHashCode())).ToString());
					Object.CpiObjectName = "top";
					Object.objectType = CpiObjectType.Solids;
					Object.VertixofEachFace = Vertix;
					Object.CpiObjectTransformation(model);
					// Tree parts use fixed RGB colours and layer names instead of the layer's
					// GISCOLOR.
					Object.C3DLayerInfo = new C3DLayerInfo("treetop", "31", "127", "0");
					Object.SetTreeTopProperties(family.TextBoxValueGIS);

					ExtID++;
					container.Objects.Add(Object);
					i++;
				}
				else if (i == 1)
				{
					CpiObject Object = new CpiObject(CpiId.GetId(), (Math.Abs(($"{data.LayerName}.{ExtID}").GetHashCode())).ToString());
					Object.CpiObjectName = "base";
					Object.objectType = CpiObjectType.Solids;
					Object.VertixofEachFace = Vertix;
					Object.CpiObjectTransformation(model);
					Object.C3DLayerInfo = new C3DLayerInfo("treebase", "127", "95", "0");
					Object.SetTreeBaseProperties(family.TextBoxValueGIS);

					ExtID++;
					container.Objects.Add(Object);
				}
			}
			// Added under the layer container passed in, even when Vertices was empty and the
			// container holds no objects.
			Maincontainer.SubContainers.Add(container);
			return ExtID;
		}
	}
}
