namespace ZenreTix.MailLink.Client.CS_Ticket {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getReplyTemplate", WrapperNamespace="http://tempuri.org/message/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getReplyTemplateRequest {
        
        [System.Xml.Serialization.XmlElementAttribute("p-sessionKey", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=0)]
        public string psessionKey;
        
        [System.Xml.Serialization.XmlElementAttribute("p-replyTemplateId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer", IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=1)]
        public string preplyTemplateId;
        
        [System.Xml.Serialization.XmlElementAttribute("p-languageId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer", IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=2)]
        public string planguageId;
        
        public getReplyTemplateRequest() {
        }
        
        public getReplyTemplateRequest(string psessionKey, string preplyTemplateId, string planguageId) {
            this.psessionKey = psessionKey;
            this.preplyTemplateId = preplyTemplateId;
            this.planguageId = planguageId;
        }
    }
}
