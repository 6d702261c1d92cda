namespace OSGeo.MapGuide.Schema.LayerDefinition {
    using System.Xml;
    using System.Xml.Serialization;

    // The style types of a layer definition, with only the elements a layer's colours are read from
    // (the fills and strokes of its area, line and point styles). Elements not declared here are
    // skipped when a definition is read.

    /// <remarks/>
    [System.SerializableAttribute()]
    public class ExtendedDataType {

        /// <remarks/>
        [XmlAnyElement()]
        public XmlElement[] Any { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class PointRuleType {

        /// <remarks/>
        public string LegendLabel { get; set; }

        /// <remarks/>
        public string Filter { get; set; }

        /// <remarks/>
        public PointSymbolization2DType PointSymbolization2D { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class PointSymbolization2DType {

        /// <remarks/>
        [XmlElement("Mark")]
        public MarkSymbolType Item { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class MarkSymbolType {

        /// <remarks/>
        public FillType Fill { get; set; }

        /// <remarks/>
        public StrokeType Edge { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class TextSymbolType {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class AreaSymbolizationFillType {

        /// <remarks/>
        public FillType Fill { get; set; }

        /// <remarks/>
        public StrokeType Stroke { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class FillType {

        /// <remarks/>
        public string FillPattern { get; set; }

        /// <remarks/>
        public string ForegroundColor { get; set; }

        /// <remarks/>
        public string BackgroundColor { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class StrokeType {

        /// <remarks/>
        public string LineStyle { get; set; }

        /// <remarks/>
        public string Thickness { get; set; }

        /// <remarks/>
        public string Color { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class LineTypeStyleType {

        /// <remarks/>
        [XmlElement("LineRule")]
        public LineRuleType[] LineRule { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class LineRuleType {

        /// <remarks/>
        public string LegendLabel { get; set; }

        /// <remarks/>
        public string Filter { get; set; }

        /// <remarks/>
        [XmlElement("LineSymbolization2D")]
        public StrokeType[] Items { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class CompositeTypeStyle {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class GridScaleRangeType {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class Text : GraphicBase {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class Image : GraphicBase {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public class CompoundSymbolDefinition {
    }
}
