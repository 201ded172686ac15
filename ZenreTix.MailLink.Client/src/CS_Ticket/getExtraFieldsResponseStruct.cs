namespace ZenreTix.MailLink.Client.CS_Ticket {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getExtraFieldsResponseStruct", WrapperNamespace="http://tempuri.org/message/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getExtraFieldsResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer", IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=0)]
        public string errorCode;
        
        [System.Xml.Serialization.XmlArray(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItem("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=1)]
        public ExtraFieldsStruct[] extraFields;
        
        public getExtraFieldsResponse() {
        }
        
        public getExtraFieldsResponse(string errorCode, ExtraFieldsStruct[] extraFields) {
            this.errorCode = errorCode;
            this.extraFields = extraFields;
        }
    }
}
