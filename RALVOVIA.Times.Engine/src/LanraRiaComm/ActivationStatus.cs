namespace RALVOVIA.Times.Engine.LanraRiaComm {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum ActivationStatus {
        
        /// <remarks/>
        NotActivated,
        
        /// <remarks/>
        Activated,
        
        /// <remarks/>
        Abused,
        
        /// <remarks/>
        Retired,
        
        /// <remarks/>
        Expired,
        
        /// <remarks/>
        Temp,
        
        /// <remarks/>
        DoesNotExist,
    }
}
