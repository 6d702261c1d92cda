namespace NORRIDOR.Schema {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum visualisationTypesVisTypeVisStateState {
        
        /// <remarks/>
        Before,
        
        /// <remarks/>
        During,
        
        /// <remarks/>
        After,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    public enum xsType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:boolean")]
        xsboolean,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:base64Binary")]
        xsbase64Binary,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:date")]
        xsdate,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:dateTime")]
        xsdateTime,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:double")]
        xsdouble,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:long")]
        xslong,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:string")]
        xsstring,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:IDREF")]
        xsIDREF,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("xs:ID")]
        xsID,
        
        /// <remarks/>
        coords3D,
    }
}
