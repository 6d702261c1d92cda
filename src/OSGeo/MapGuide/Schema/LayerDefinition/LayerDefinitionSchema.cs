namespace OSGeo.MapGuide.Schema.LayerDefinition {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum FeatureNameType {
        
        /// <remarks/>
        FeatureClass,
        
        /// <remarks/>
        NamedExtension,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum ElevationTypeType {
        
        /// <remarks/>
        RelativeToGround,
        
        /// <remarks/>
        Absolute,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum DataType {
        
        /// <remarks/>
        String,
        
        /// <remarks/>
        Boolean,
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        Real,
        
        /// <remarks/>
        Color,
        
        /// <remarks/>
        Angle,
        
        /// <remarks/>
        FillColor,
        
        /// <remarks/>
        LineColor,
        
        /// <remarks/>
        LineWeight,
        
        /// <remarks/>
        Content,
        
        /// <remarks/>
        Markup,
        
        /// <remarks/>
        FontName,
        
        /// <remarks/>
        Bold,
        
        /// <remarks/>
        Italic,
        
        /// <remarks/>
        Underlined,
        
        /// <remarks/>
        Overlined,
        
        /// <remarks/>
        ObliqueAngle,
        
        /// <remarks/>
        TrackSpacing,
        
        /// <remarks/>
        FontHeight,
        
        /// <remarks/>
        HorizontalAlignment,
        
        /// <remarks/>
        VerticalAlignment,
        
        /// <remarks/>
        Justification,
        
        /// <remarks/>
        LineSpacing,
        
        /// <remarks/>
        TextColor,
        
        /// <remarks/>
        GhostColor,
        
        /// <remarks/>
        FrameLineColor,
        
        /// <remarks/>
        FrameFillColor,
        
        /// <remarks/>
        StartOffset,
        
        /// <remarks/>
        EndOffset,
        
        /// <remarks/>
        RepeatX,
        
        /// <remarks/>
        RepeatY,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum SizeContextType {
        
        /// <remarks/>
        MappingUnits,
        
        /// <remarks/>
        DeviceUnits,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum UsageContextType {
        
        /// <remarks/>
        Unspecified,
        
        /// <remarks/>
        Point,
        
        /// <remarks/>
        Line,
        
        /// <remarks/>
        Area,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum GeometryContextType {
        
        /// <remarks/>
        Unspecified,
        
        /// <remarks/>
        Point,
        
        /// <remarks/>
        LineString,
        
        /// <remarks/>
        Polygon,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum ShapeType {
        
        /// <remarks/>
        Square,
        
        /// <remarks/>
        Circle,
        
        /// <remarks/>
        Triangle,
        
        /// <remarks/>
        Star,
        
        /// <remarks/>
        Cross,
        
        /// <remarks/>
        X,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemChoiceType {
        
        /// <remarks/>
        Band,
        
        /// <remarks/>
        Bands,
        
        /// <remarks/>
        ExplicitColor,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum BackgroundStyleType {
        
        /// <remarks/>
        Transparent,
        
        /// <remarks/>
        Opaque,
        
        /// <remarks/>
        Ghosted,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum LengthUnitType {
        
        /// <remarks/>
        Millimeters,
        
        /// <remarks/>
        Centimeters,
        
        /// <remarks/>
        Meters,
        
        /// <remarks/>
        Kilometers,
        
        /// <remarks/>
        Inches,
        
        /// <remarks/>
        Feet,
        
        /// <remarks/>
        Yards,
        
        /// <remarks/>
        Miles,
        
        /// <remarks/>
        Points,
    }
}
