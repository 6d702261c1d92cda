using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide;
using OSGeo.MapGuide.Schema.LayerDefinition;
using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;

namespace NORRIDOR.Model
{
    /// <summary>
    /// The colours a map layer is drawn with, read from the first scale range of its layer definition:
    /// Line is the first stroke (of a line rule, an area outline or a point mark's edge), Fill the first
    /// fill (of an area or a point mark) and Point the fill of the point mark. A colour the definition
    /// does not give, or gives as an expression, stays empty (0, 0, 0).
    /// </summary>
    public class GISCOLOR
    {
        public GISCOLOR(MgLayerBase layer)
        {
            var resourceService = AcMapServiceFactory.GetService(MgServiceType.ResourceService) as MgResourceService;
            LayerDefinition definition;
            using (var reader = new StringReader(resourceService.GetResourceContent(layer.GetLayerDefinition()).ToString()))
            {
                definition = (LayerDefinition)new XmlSerializer(typeof(LayerDefinition)).Deserialize(reader);
            }

            var styles = (definition.Item as VectorLayerDefinitionType)?.VectorScaleRange?.FirstOrDefault()?.Items ?? new object[0];
            foreach (object style in styles)
            {
                if (style is AreaTypeStyleType area)
                {
                    AreaSymbolizationFillType symbol = area.AreaRule?.FirstOrDefault()?.Item;
                    Fill = First(Fill, symbol?.Fill?.ForegroundColor);
                    Line = First(Line, symbol?.Stroke?.Color);
                }
                else if (style is LineTypeStyleType line)
                {
                    Line = First(Line, line.LineRule?.FirstOrDefault()?.Items?.FirstOrDefault()?.Color);
                }
                else if (style is PointTypeStyleType point)
                {
                    MarkSymbolType mark = point.PointRule?.FirstOrDefault()?.PointSymbolization2D?.Item;
                    Point = First(Point, mark?.Fill?.ForegroundColor);
                    Fill = First(Fill, mark?.Fill?.ForegroundColor);
                    Line = First(Line, mark?.Edge?.Color);
                }
            }
        }

        public Color Line { get; }

        public Color Fill { get; }

        public Color Point { get; }

        /// <summary>
        /// Keeps a colour already found; otherwise reads the definition's hexadecimal AARRGGBB (or RRGGBB)
        /// value.
        /// </summary>
        static Color First(Color found, string value)
        {
            if (!found.IsEmpty || string.IsNullOrEmpty(value)) return found;
            string hex = value.Trim().Replace("0x", "").Replace("0X", "");
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint argb)) return found;
            if (hex.Length <= 6) argb |= 0xFF000000;
            return Color.FromArgb(unchecked((int)argb));
        }
    }
}
