using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace OSGeo.MapGuide.Schema.LayerDefinition
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class PointUsage
    {
        private string angleControlField;
         
        private string angleField;
        
        private string originOffsetXField;

        private string originOffsetYField;

        private ExtendedDataType extendedData1Field;

        public PointUsage()
        {
            this.angleControlField = "\'FromAngle\'";
            this.angleField = "0.0";
            this.originOffsetXField = "0.0";
            this.originOffsetYField = "0.0";
        }
        
        /// <remarks/>
        [DefaultValueAttribute("\'FromAngle\'")]
        public string AngleControl
        {
            get
            {
                return this.angleControlField;
            }
            set
            {
                this.angleControlField = value;
            }
        }
        
        /// <remarks/>
        [DefaultValueAttribute("0.0")]
        public string Angle
        {
            get
            {
                return this.angleField;
            }
            set
            {
                this.angleField = value;
            }
        }
        
        /// <remarks/>
        [DefaultValueAttribute("0.0")]
        public string OriginOffsetX
        {
            get
            {
                return this.originOffsetXField;
            }
            set
            {
                this.originOffsetXField = value;
            }
        }
        
        /// <remarks/>
        [DefaultValueAttribute("0.0")]
        public string OriginOffsetY
        {
            get
            {
                return this.originOffsetYField;
            }
            set
            {
                this.originOffsetYField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1
        {
            get
            {
                return this.extendedData1Field;
            }
            set
            {
                this.extendedData1Field = value;
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class ResizeBox
    {
        private string sizeXField;
         
        private string sizeYField;
        
        private string positionXField;
        
        private string positionYField;

        private string growControlField;
        
        private ExtendedDataType extendedData1Field;

        public ResizeBox()
        {
            this.sizeXField = "1.0";
            this.sizeYField = "1.0";
            this.positionXField = "0.0";
            this.positionYField = "0.0";
            this.growControlField = "\'GrowInXYMaintainAspect\'";
        }
        
        /// <remarks/>
        public string SizeX
        {
            get
            {
                return this.sizeXField;
            }
            set
            {
                this.sizeXField = value;
            }
        }
        
        /// <remarks/>
        public string SizeY
        {
            get
            {
                return this.sizeYField;
            }
            set
            {
                this.sizeYField = value;
            }
        }
        
        /// <remarks/>
        public string PositionX
        {
            get
            {
                return this.positionXField;
            }
            set
            {
                this.positionXField = value;
            }
        }
        
        /// <remarks/>
        public string PositionY
        {
            get
            {
                return this.positionYField;
            }
            set
            {
                this.positionYField = value;
            }
        }

        public string GrowControl
        {
            get
            {
                return this.growControlField;
            }
            set
            {
                this.growControlField = value;
            }
        }
        
        public ExtendedDataType ExtendedData1
        {
            get
            {
                return this.extendedData1Field;
            }
            set
            {
                this.extendedData1Field = value;
            }
        }
    }
}
