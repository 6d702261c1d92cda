using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using NORRIDOR.Model.Common;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// What one export works on: the drawing's exportable objects, the choices made in the dialog and
    /// the settings of the file.
    /// </summary>
    public class ExportModel
    {
        public ExportModel(CivilDocument civilDocument)
        {
            CivilDocument = civilDocument;
            Database = HostApplicationServices.WorkingDatabase;
            ModelSpaceId = SymbolUtilityServices.GetBlockModelSpaceId(Database);
            DrawingName = CivilHelper.GetDrawingName();
            ReferencePoint = new CPIReferencePoint(Properties.Settings.Default.ReferencePath, CivilHelper.GetFilePath());
            Lines = GetLines();
            Families_Line = Lines.Select(l => l.LayerName).Distinct().Select(name => new CpiFamily { Name = name }).ToList();
            using (var ta = Database.TransactionManager.StartTransaction())
            {
                var pointHandling = new PointHandling();
                pointHandling.AddPointsToList(ta);
                Points = pointHandling.ListOfPoints;
                ta.Commit();
            }
            Families_Point = Points.Select(p => p.CodeName).Distinct().Select(c => new CpiFamily { Name = c }).ToList();
            Parcels = ParcelHandling.GetSelectedParcelCollections(Application.DocumentManager.MdiActiveDocument.Editor);
            using (var ta = Database.TransactionManager.StartTransaction())
            {
                Hatches = Database.GetAllObjectIdsOfType<Hatch>().Select(id => id.GetObject(OpenMode.ForRead)).Where(h => h.BlockId == ModelSpaceId)
                    .Select(h => new ExportableHatch(h.ObjectId) { Layer = h.Layer, PatternName = h.PatternName, Area = h.Area, Elevation = h.Elevation }).ToList();
                ta.Commit();
            }
            PropertiesComponents.ListOfExportableCorridors.Clear();
            CorridorsHandling.ExportCorridorPropertySets(Database.GetAllObjectIdsOfType<Solid3d>().ToList());
            Corridors = PropertiesComponents.ListOfExportableCorridors.ToList();
            Families_Corridor = Corridors.GroupBy(c => c.CorridorName).Select(corridor => new CpiFamily
            {
                Name = corridor.Key,
                Members = corridor.Select(c => c.RegionName).Distinct().Select(region => new CpiFamily { Name = region, ToolTip = corridor.Key }).ToList()
            }).ToList();
            Solids = GetSolids();
            using (var ta = Database.TransactionManager.StartTransaction())
            {
                var blockhandling = new BlockHandling();
                blockhandling.ListoutBlocks(ta);
                Blocks = blockhandling.ListofBlock;
                ta.Commit();
            }
            // A block name's family starts with the type guessed for its first reference.
            Families_Block = Blocks.GroupBy(b => b.BlockName).Select(g => new CpiFamily { Name = g.Key, SelectedvalueBlock = g.First().Type }).ToList();
            GisData = GISHandling.GetGisLayer();
            Families_GIS = GisData.Select(d => d.LayerName).Distinct().Select(name => new CpiFamily { Name = name }).ToList();
            Alignments = GetAlignments();
            Families_Alignments = Alignments.Select(a => new CpiFamily { Name = a.Name }).ToList();
        }

        public CivilDocument CivilDocument { get; }

        public Database Database { get; }

        public string DrawingName { get; }

        /// <summary>
        /// The lines, hatches and plain solids exported are those placed here, not those that block definitions hold.
        /// </summary>
        private ObjectId ModelSpaceId { get; }

        public CPIReferencePoint ReferencePoint { get; }

        /// <summary>
        /// The file to write.
        /// </summary>
        public string CpiFilePath { get; set; }

        /// <summary>
        /// Every curve entity placed in model space.
        /// </summary>
        public List<ExportableLine> Lines { get; }

        /// <summary>
        /// One family per layer that holds lines.
        /// </summary>
        public List<CpiFamily> Families_Line { get; }

        /// <summary>
        /// The step, along the curve, between the points sampled on arcs, circles and ellipses.
        /// </summary>
        public double AlignmentArcInterval { get; set; } = 1.0;

        private List<ExportableLine> GetLines()
        {
            var lines = new List<ExportableLine>();
            using (Transaction ta = Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId<Curve> curveId in Database.GetAllObjectIdsOfType<Curve>())
                {
                    Curve curve = (Curve)ta.GetObject(curveId.OId, OpenMode.ForRead);
                    if (curve.BlockId != ModelSpaceId) continue;
                    lines.Add(new ExportableLine(curveId)
                    {
                        Name = curve.GetType().Name,
                        LayerName = curve.Layer,
                        LayerId = curve.LayerId,
                        BlockId = curve.BlockId,
                        Color = curve.Color
                    });
                }
            }
            return lines;
        }

        public List<ExportablePoint> Points { get; }

        /// <summary>
        /// One family per point code.
        /// </summary>
        public List<CpiFamily> Families_Point { get; }

        /// <summary>
        /// The parcels gathered for each parcel selected before the command started; empty when none was.
        /// </summary>
        public List<ParcelCollection> Parcels { get; }

        /// <summary>
        /// Every hatch placed in model space.
        /// </summary>
        public List<ExportableHatch> Hatches { get; }

        /// <summary>
        /// The corridor solids, the solids that carry a corridor property set.
        /// </summary>
        public List<ExportableCorridor> Corridors { get; }

        /// <summary>
        /// One family per corridor, with one member per region whose ToolTip is the corridor's name.
        /// </summary>
        public List<CpiFamily> Families_Corridor { get; }

        /// <summary>
        /// Every 3D solid placed in model space that is not a corridor solid.
        /// </summary>
        public List<ExportableSolid> Solids { get; }

        private List<ExportableSolid> GetSolids()
        {
            var solids = new List<ExportableSolid>();
            using (Transaction ta = Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId<Solid3d> solidId in Database.GetAllObjectIdsOfType<Solid3d>())
                {
                    Solid3d solid = (Solid3d)ta.GetObject(solidId.OId, OpenMode.ForRead);
                    if (solid.BlockId != ModelSpaceId || CorridorsHandling.IsCorridorSolid(solid, ta)) continue;
                    solids.Add(new ExportableSolid(solidId) { LayerName = solid.Layer, Area = solid.Area, Volume = solid.MassProperties.Volume });
                }
            }
            return solids;
        }

        /// <summary>
        /// Every block reference of the drawing.
        /// </summary>
        public List<ExportableBlock> Blocks { get; }

        /// <summary>
        /// One family per block name.
        /// </summary>
        public List<CpiFamily> Families_Block { get; }

        /// <summary>
        /// The visible layers of the current map that hold features, with their kind of geometry.
        /// </summary>
        public List<ExportableGISData> GisData { get; }

        /// <summary>
        /// One family per GIS layer.
        /// </summary>
        public List<CpiFamily> Families_GIS { get; }

        /// <summary>
        /// The level of detail the points of GIS layers are written with.
        /// </summary>
        public GIS_POINT GisPointType { get; set; }

        /// <summary>
        /// Every alignment of the drawing that has at least one entity.
        /// </summary>
        public List<ExportableAlignment> Alignments { get; }

        /// <summary>
        /// One family per alignment, by its name.
        /// </summary>
        public List<CpiFamily> Families_Alignments { get; }

        private List<ExportableAlignment> GetAlignments()
        {
            var alignments = new List<ExportableAlignment>();
            using (Transaction ta = Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId alignmentId in CivilDocument.GetAlignmentIds())
                {
                    var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                    if (alignment.Entities.Count == 0) continue;
                    alignments.Add(new ExportableAlignment(alignmentId)
                    {
                        Name = alignment.Name,
                        Layer = alignment.Layer,
                        LayerId = alignment.LayerId,
                        Type = alignment.AlignmentType.ToString(),
                        Description = alignment.Description,
                        Color = alignment.Color,
                        BlockId = alignment.BlockId
                    });
                }
            }
            return alignments;
        }

        /// <summary>
        /// True when the drawing holds nothing that any export step takes.
        /// </summary>
        public bool IsEmptyDrawing()
        {
            return !Lines.Any() && !Points.Any() && !Corridors.Any() && !Solids.Any() && !Blocks.Any() && !Hatches.Any()
                && !Parcels.Any() && !Alignments.Any() && !GisData.Any() && CivilDocument.GetSurfaceIds().Count == 0
                && CivilDocument.GetPipeNetworkIds().Count == 0 && CivilDocument.GetPressurePipeNetworkIds().Count == 0;
        }
    }
}
