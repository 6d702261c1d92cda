namespace OSGeo.MapGuide.Schema.LayerDefinition {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PointTypeStyleType {
        
        private bool displayAsTextField;
        
        private bool allowOverpostField;
        
        private PointRuleType[] pointRuleField;
        
        private bool showInLegendField;
        
        private ExtendedDataType extendedData1Field;
        
        public PointTypeStyleType() {
            this.showInLegendField = true;
        }
        
        public bool DisplayAsText {
            get {
                return this.displayAsTextField;
            }
            set {
                this.displayAsTextField = value;
            }
        }
        
        public bool AllowOverpost {
            get {
                return this.allowOverpostField;
            }
            set {
                this.allowOverpostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PointRule")]
        public PointRuleType[] PointRule {
            get {
                return this.pointRuleField;
            }
            set {
                this.pointRuleField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ShowInLegend {
            get {
                return this.showInLegendField;
            }
            set {
                this.showInLegendField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ElevationSettingsType {
        
        private string zOffsetField;
        
        private string zExtrusionField;
        
        private ElevationTypeType zOffsetTypeField;
        
        private bool zOffsetTypeFieldSpecified;
        
        private LengthUnitType unitField;
        
        private bool unitFieldSpecified;
        
        private ExtendedDataType extendedData1Field;
        
        public string ZOffset {
            get {
                return this.zOffsetField;
            }
            set {
                this.zOffsetField = value;
            }
        }
        
        public string ZExtrusion {
            get {
                return this.zExtrusionField;
            }
            set {
                this.zExtrusionField = value;
            }
        }
        
        public ElevationTypeType ZOffsetType {
            get {
                return this.zOffsetTypeField;
            }
            set {
                this.zOffsetTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ZOffsetTypeSpecified {
            get {
                return this.zOffsetTypeFieldSpecified;
            }
            set {
                this.zOffsetTypeFieldSpecified = value;
            }
        }
        
        public LengthUnitType Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnitSpecified {
            get {
                return this.unitFieldSpecified;
            }
            set {
                this.unitFieldSpecified = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AreaRuleType {
        
        private string legendLabelField;
        
        private string filterField;
        
        private TextSymbolType labelField;
        
        private AreaSymbolizationFillType itemField;
        
        private ExtendedDataType extendedData1Field;
        
        public string LegendLabel {
            get {
                return this.legendLabelField;
            }
            set {
                this.legendLabelField = value;
            }
        }
        
        public string Filter {
            get {
                return this.filterField;
            }
            set {
                this.filterField = value;
            }
        }
        
        public TextSymbolType Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AreaSymbolization2D")]
        public AreaSymbolizationFillType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AreaTypeStyleType {
        
        private AreaRuleType[] areaRuleField;
        
        private bool showInLegendField;
        
        private ExtendedDataType extendedData1Field;
        
        public AreaTypeStyleType() {
            this.showInLegendField = true;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AreaRule")]
        public AreaRuleType[] AreaRule {
            get {
                return this.areaRuleField;
            }
            set {
                this.areaRuleField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ShowInLegend {
            get {
                return this.showInLegendField;
            }
            set {
                this.showInLegendField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VectorScaleRangeType {
        
        private double minScaleField;
        
        private bool minScaleFieldSpecified;
        
        private double maxScaleField;
        
        private bool maxScaleFieldSpecified;
        
        private object[] itemsField;
        
        private ElevationSettingsType elevationSettingsField;
        
        private ExtendedDataType extendedData1Field;
        
        public double MinScale {
            get {
                return this.minScaleField;
            }
            set {
                this.minScaleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinScaleSpecified {
            get {
                return this.minScaleFieldSpecified;
            }
            set {
                this.minScaleFieldSpecified = value;
            }
        }
        
        public double MaxScale {
            get {
                return this.maxScaleField;
            }
            set {
                this.maxScaleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxScaleSpecified {
            get {
                return this.maxScaleFieldSpecified;
            }
            set {
                this.maxScaleFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AreaTypeStyle", typeof(AreaTypeStyleType))]
        [System.Xml.Serialization.XmlElementAttribute("CompositeTypeStyle", typeof(CompositeTypeStyle))]
        [System.Xml.Serialization.XmlElementAttribute("LineTypeStyle", typeof(LineTypeStyleType))]
        [System.Xml.Serialization.XmlElementAttribute("PointTypeStyle", typeof(PointTypeStyleType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        public ElevationSettingsType ElevationSettings {
            get {
                return this.elevationSettingsField;
            }
            set {
                this.elevationSettingsField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NameStringPairType {
        
        private string nameField;
        
        private string valueField;
        
        private ExtendedDataType extendedData1Field;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GridLayerDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VectorLayerDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DrawingLayerDefinitionType))]
    public class BaseLayerDefinitionType {
        
        private string resourceIdField;
        
        private double opacityField;
        
        private bool opacityFieldSpecified;
        
        public string ResourceId {
            get {
                return this.resourceIdField;
            }
            set {
                this.resourceIdField = value;
            }
        }
        
        public double Opacity {
            get {
                return this.opacityField;
            }
            set {
                this.opacityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpacitySpecified {
            get {
                return this.opacityFieldSpecified;
            }
            set {
                this.opacityFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GridLayerDefinitionType : BaseLayerDefinitionType {
        
        private string featureNameField;
        
        private string geometryField;
        
        private string filterField;
        
        private GridScaleRangeType[] gridScaleRangeField;
        
        private ExtendedDataType extendedData1Field;
        
        public string FeatureName {
            get {
                return this.featureNameField;
            }
            set {
                this.featureNameField = value;
            }
        }
        
        public string Geometry {
            get {
                return this.geometryField;
            }
            set {
                this.geometryField = value;
            }
        }
        
        public string Filter {
            get {
                return this.filterField;
            }
            set {
                this.filterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("GridScaleRange")]
        public GridScaleRangeType[] GridScaleRange {
            get {
                return this.gridScaleRangeField;
            }
            set {
                this.gridScaleRangeField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VectorLayerDefinitionType : BaseLayerDefinitionType {
        
        private string featureNameField;
        
        private FeatureNameType featureNameTypeField;
        
        private string filterField;
        
        private NameStringPairType[] propertyMappingField;
        
        private string geometryField;
        
        private string urlField;
        
        private string toolTipField;
        
        private VectorScaleRangeType[] vectorScaleRangeField;
        
        private ExtendedDataType extendedData1Field;
        
        public string FeatureName {
            get {
                return this.featureNameField;
            }
            set {
                this.featureNameField = value;
            }
        }
        
        public FeatureNameType FeatureNameType {
            get {
                return this.featureNameTypeField;
            }
            set {
                this.featureNameTypeField = value;
            }
        }
        
        public string Filter {
            get {
                return this.filterField;
            }
            set {
                this.filterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PropertyMapping")]
        public NameStringPairType[] PropertyMapping {
            get {
                return this.propertyMappingField;
            }
            set {
                this.propertyMappingField = value;
            }
        }
        
        public string Geometry {
            get {
                return this.geometryField;
            }
            set {
                this.geometryField = value;
            }
        }
        
        public string Url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
        
        public string ToolTip {
            get {
                return this.toolTipField;
            }
            set {
                this.toolTipField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("VectorScaleRange")]
        public VectorScaleRangeType[] VectorScaleRange {
            get {
                return this.vectorScaleRangeField;
            }
            set {
                this.vectorScaleRangeField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DrawingLayerDefinitionType : BaseLayerDefinitionType {
        
        private string sheetField;
        
        private string layerFilterField;
        
        private double minScaleField;
        
        private bool minScaleFieldSpecified;
        
        private double maxScaleField;
        
        private bool maxScaleFieldSpecified;
        
        private ExtendedDataType extendedData1Field;
        
        public string Sheet {
            get {
                return this.sheetField;
            }
            set {
                this.sheetField = value;
            }
        }
        
        public string LayerFilter {
            get {
                return this.layerFilterField;
            }
            set {
                this.layerFilterField = value;
            }
        }
        
        public double MinScale {
            get {
                return this.minScaleField;
            }
            set {
                this.minScaleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinScaleSpecified {
            get {
                return this.minScaleFieldSpecified;
            }
            set {
                this.minScaleFieldSpecified = value;
            }
        }
        
        public double MaxScale {
            get {
                return this.maxScaleField;
            }
            set {
                this.maxScaleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxScaleSpecified {
            get {
                return this.maxScaleFieldSpecified;
            }
            set {
                this.maxScaleFieldSpecified = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LayerDefinitionType {
        
        private BaseLayerDefinitionType itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("DrawingLayerDefinition", typeof(DrawingLayerDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("GridLayerDefinition", typeof(GridLayerDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("VectorLayerDefinition", typeof(VectorLayerDefinitionType))]
        public BaseLayerDefinitionType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Parameter {
        
        private string identifierField;
        
        private string defaultValueField;
        
        private string displayNameField;
        
        private string descriptionField;
        
        private DataType dataTypeField;
        
        private ExtendedDataType extendedData1Field;
        
        public Parameter() {
            this.dataTypeField = DataType.String;
        }
        
        public string Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
            }
        }
        
        public string DefaultValue {
            get {
                return this.defaultValueField;
            }
            set {
                this.defaultValueField = value;
            }
        }
        
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(DataType.String)]
        public DataType DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ParameterDefinition {
        
        private Parameter[] parameterField;
        
        private ExtendedDataType extendedData1Field;
        
        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public Parameter[] Parameter {
            get {
                return this.parameterField;
            }
            set {
                this.parameterField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AreaUsage {
        
        private string angleControlField;
        
        private string originControlField;
        
        private string clippingControlField;
        
        private string angleField;
        
        private string originXField;
        
        private string originYField;
        
        private string repeatXField;
        
        private string repeatYField;
        
        private string bufferWidthField;
        
        private ExtendedDataType extendedData1Field;
        
        public AreaUsage() {
            this.angleControlField = "\'FromAngle\'";
            this.originControlField = "\'Global\'";
            this.clippingControlField = "\'Clip\'";
            this.angleField = "0.0";
            this.originXField = "0.0";
            this.originYField = "0.0";
            this.repeatXField = "0.0";
            this.repeatYField = "0.0";
            this.bufferWidthField = "0.0";
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'FromAngle\'")]
        public string AngleControl {
            get {
                return this.angleControlField;
            }
            set {
                this.angleControlField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'Global\'")]
        public string OriginControl {
            get {
                return this.originControlField;
            }
            set {
                this.originControlField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'Clip\'")]
        public string ClippingControl {
            get {
                return this.clippingControlField;
            }
            set {
                this.clippingControlField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string Angle {
            get {
                return this.angleField;
            }
            set {
                this.angleField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OriginX {
            get {
                return this.originXField;
            }
            set {
                this.originXField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OriginY {
            get {
                return this.originYField;
            }
            set {
                this.originYField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string RepeatX {
            get {
                return this.repeatXField;
            }
            set {
                this.repeatXField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string RepeatY {
            get {
                return this.repeatYField;
            }
            set {
                this.repeatYField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string BufferWidth {
            get {
                return this.bufferWidthField;
            }
            set {
                this.bufferWidthField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LineUsage {
        
        private string angleControlField;
        
        private string unitsControlField;
        
        private string vertexControlField;
        
        private string angleField;
        
        private string startOffsetField;
        
        private string endOffsetField;
        
        private string repeatField;
        
        private string vertexAngleLimitField;
        
        private string vertexJoinField;
        
        private string vertexMiterLimitField;
        
        private Path defaultPathField;
        
        private ExtendedDataType extendedData1Field;
        
        public LineUsage() {
            this.angleControlField = "\'FromGeometry\'";
            this.unitsControlField = "\'Absolute\'";
            this.vertexControlField = "\'OverlapWrap\'";
            this.angleField = "0.0";
            this.repeatField = "0.0";
            this.vertexAngleLimitField = "0.0";
            this.vertexJoinField = "\'Round\'";
            this.vertexMiterLimitField = "5.0";
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'FromGeometry\'")]
        public string AngleControl {
            get {
                return this.angleControlField;
            }
            set {
                this.angleControlField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'Absolute\'")]
        public string UnitsControl {
            get {
                return this.unitsControlField;
            }
            set {
                this.unitsControlField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'OverlapWrap\'")]
        public string VertexControl {
            get {
                return this.vertexControlField;
            }
            set {
                this.vertexControlField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string Angle {
            get {
                return this.angleField;
            }
            set {
                this.angleField = value;
            }
        }
        
        public string StartOffset {
            get {
                return this.startOffsetField;
            }
            set {
                this.startOffsetField = value;
            }
        }
        
        public string EndOffset {
            get {
                return this.endOffsetField;
            }
            set {
                this.endOffsetField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string Repeat {
            get {
                return this.repeatField;
            }
            set {
                this.repeatField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string VertexAngleLimit {
            get {
                return this.vertexAngleLimitField;
            }
            set {
                this.vertexAngleLimitField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'Round\'")]
        public string VertexJoin {
            get {
                return this.vertexJoinField;
            }
            set {
                this.vertexJoinField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("5.0")]
        public string VertexMiterLimit {
            get {
                return this.vertexMiterLimitField;
            }
            set {
                this.vertexMiterLimitField = value;
            }
        }
        
        public Path DefaultPath {
            get {
                return this.defaultPathField;
            }
            set {
                this.defaultPathField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Path : GraphicBase {
        
        private string geometryField;
        
        private string fillColorField;
        
        private string lineColorField;
        
        private string lineWeightField;
        
        private string lineWeightScalableField;
        
        private string lineCapField;
        
        private string lineJoinField;
        
        private string lineMiterLimitField;
        
        private ExtendedDataType extendedData1Field;
        
        public Path() {
            this.lineWeightField = "0.0";
            this.lineWeightScalableField = "true";
            this.lineCapField = "\'Round\'";
            this.lineJoinField = "\'Round\'";
            this.lineMiterLimitField = "5.0";
        }
        
        public string Geometry {
            get {
                return this.geometryField;
            }
            set {
                this.geometryField = value;
            }
        }
        
        public string FillColor {
            get {
                return this.fillColorField;
            }
            set {
                this.fillColorField = value;
            }
        }
        
        public string LineColor {
            get {
                return this.lineColorField;
            }
            set {
                this.lineColorField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string LineWeight {
            get {
                return this.lineWeightField;
            }
            set {
                this.lineWeightField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("true")]
        public string LineWeightScalable {
            get {
                return this.lineWeightScalableField;
            }
            set {
                this.lineWeightScalableField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'Round\'")]
        public string LineCap {
            get {
                return this.lineCapField;
            }
            set {
                this.lineCapField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'Round\'")]
        public string LineJoin {
            get {
                return this.lineJoinField;
            }
            set {
                this.lineJoinField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("5.0")]
        public string LineMiterLimit {
            get {
                return this.lineMiterLimitField;
            }
            set {
                this.lineMiterLimitField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Text))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Image))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Path))]
    public class GraphicBase {
        
        private string resizeControlField;
        
        public GraphicBase() {
            this.resizeControlField = "\'ResizeNone\'";
        }
        
        [System.ComponentModel.DefaultValueAttribute("\'ResizeNone\'")]
        public string ResizeControl {
            get {
                return this.resizeControlField;
            }
            set {
                this.resizeControlField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TextFrame {
        
        private string lineColorField;
        
        private string fillColorField;
        
        private string offsetXField;
        
        private string offsetYField;
        
        private ExtendedDataType extendedData1Field;
        
        public TextFrame() {
            this.offsetXField = "0.0";
            this.offsetYField = "0.0";
        }
        
        public string LineColor {
            get {
                return this.lineColorField;
            }
            set {
                this.lineColorField = value;
            }
        }
        
        public string FillColor {
            get {
                return this.fillColorField;
            }
            set {
                this.fillColorField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OffsetX {
            get {
                return this.offsetXField;
            }
            set {
                this.offsetXField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OffsetY {
            get {
                return this.offsetYField;
            }
            set {
                this.offsetYField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1 {
            get {
                return this.extendedData1Field;
            }
            set {
                this.extendedData1Field = value;
            }
        }
    }
}
