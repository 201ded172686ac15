namespace ZenreTix.MailLink.Client.CS_Customer {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="newTicketAsMailResponseStruct", WrapperNamespace="http://tempuri.org/message/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class newTicketAsMailResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer", IsNullable=true)]
        public string errorCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer", IsNullable=true)]
        public string ticketId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string title;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string owner;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string category;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string priority;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string ticketUrl;
        
        public newTicketAsMailResponse() {
        }
        
        public newTicketAsMailResponse(string errorCode, string ticketId, string title, string owner, string category, string priority, string ticketUrl) {
            this.errorCode = errorCode;
            this.ticketId = ticketId;
            this.title = title;
            this.owner = owner;
            this.category = category;
            this.priority = priority;
            this.ticketUrl = ticketUrl;
        }
    }
    // CODEGEN: Generating message contract since the wrapper name (setCustomer) of message setCustomerRequest does not match the default value (setCustomerRequest)
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCustomer", WrapperNamespace="http://tempuri.org/message/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setCustomerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string sessionKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/message/", Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public ValuePairStruct[] customerValues;
        
        public setCustomerRequest() {
        }
        
        public setCustomerRequest(string sessionKey, ValuePairStruct[] customerValues) {
            this.sessionKey = sessionKey;
            this.customerValues = customerValues;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class customerServicePortTypeClient : System.ServiceModel.ClientBase<customerServicePortType>, customerServicePortType {
        
        public customerServicePortTypeClient() {
        }
        
        public customerServicePortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public customerServicePortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public customerServicePortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public customerServicePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addAttachmentResponse customerServicePortType.addAttachment(addAttachmentRequest request) {
            return base.Channel.addAttachment(request);
        }
        
        public string addAttachment(string sessionKey, string attachmentName, string contentType, string data, out string attachmentId) {
            addAttachmentRequest inValue = new addAttachmentRequest();
            inValue.sessionKey = sessionKey;
            inValue.attachmentName = attachmentName;
            inValue.contentType = contentType;
            inValue.data = data;
            addAttachmentResponse retVal = ((customerServicePortType)(this)).addAttachment(inValue);
            attachmentId = retVal.attachmentId;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessageResponse customerServicePortType.addMessage(addMessageRequest request) {
            return base.Channel.addMessage(request);
        }
        
        public string addMessage(string sessionKey, string messageBody, string ticketId, string sLevel, string[] attachmentIds, out string messageId) {
            addMessageRequest inValue = new addMessageRequest();
            inValue.sessionKey = sessionKey;
            inValue.messageBody = messageBody;
            inValue.ticketId = ticketId;
            inValue.sLevel = sLevel;
            inValue.attachmentIds = attachmentIds;
            addMessageResponse retVal = ((customerServicePortType)(this)).addMessage(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkPasswordResponse customerServicePortType.checkPassword(checkPasswordRequest request) {
            return base.Channel.checkPassword(request);
        }
        
        public string checkPassword(string username, string password) {
            checkPasswordRequest inValue = new checkPasswordRequest();
            inValue.username = username;
            inValue.password = password;
            checkPasswordResponse retVal = ((customerServicePortType)(this)).checkPassword(inValue);
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        closeTicketResponse customerServicePortType.closeTicket(closeTicketRequest request) {
            return base.Channel.closeTicket(request);
        }
        
        public string closeTicket(string sessionKey, string ticketId) {
            closeTicketRequest inValue = new closeTicketRequest();
            inValue.sessionKey = sessionKey;
            inValue.ticketId = ticketId;
            closeTicketResponse retVal = ((customerServicePortType)(this)).closeTicket(inValue);
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteAttachmentResponse customerServicePortType.deleteAttachment(deleteAttachmentRequest request) {
            return base.Channel.deleteAttachment(request);
        }
        
        public string deleteAttachment(string attachmentId) {
            deleteAttachmentRequest inValue = new deleteAttachmentRequest();
            inValue.attachmentId = attachmentId;
            deleteAttachmentResponse retVal = ((customerServicePortType)(this)).deleteAttachment(inValue);
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_findEntriesResponse customerServicePortType.faq_findEntries(faq_findEntriesRequest request) {
            return base.Channel.faq_findEntries(request);
        }
        
        public string faq_findEntries(string sessionKey, string searchWords, string categoryId, out FaqEntryStruct[] faqEntries) {
            faq_findEntriesRequest inValue = new faq_findEntriesRequest();
            inValue.sessionKey = sessionKey;
            inValue.searchWords = searchWords;
            inValue.categoryId = categoryId;
            faq_findEntriesResponse retVal = ((customerServicePortType)(this)).faq_findEntries(inValue);
            faqEntries = retVal.faqEntries;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_findEntries2Response customerServicePortType.faq_findEntries2(faq_findEntries2Request request) {
            return base.Channel.faq_findEntries2(request);
        }
        
        public string faq_findEntries2(string sessionKey, string searchWords, string[] categoryIds, out FaqEntryStruct[] faqEntries) {
            faq_findEntries2Request inValue = new faq_findEntries2Request();
            inValue.sessionKey = sessionKey;
            inValue.searchWords = searchWords;
            inValue.categoryIds = categoryIds;
            faq_findEntries2Response retVal = ((customerServicePortType)(this)).faq_findEntries2(inValue);
            faqEntries = retVal.faqEntries;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_getCategoryResponse customerServicePortType.faq_getCategory(faq_getCategoryRequest request) {
            return base.Channel.faq_getCategory(request);
        }
        
        public string faq_getCategory(string sessionKey, string categoryId, out FaqCategoryStruct[] faqSubCategories, out FaqEntryStruct[] faqEntries, out FaqCategoryStruct[] faqParents, out FaqGroupStruct[] faqGroups, out string description, out string name) {
            faq_getCategoryRequest inValue = new faq_getCategoryRequest();
            inValue.sessionKey = sessionKey;
            inValue.categoryId = categoryId;
            faq_getCategoryResponse retVal = ((customerServicePortType)(this)).faq_getCategory(inValue);
            faqSubCategories = retVal.faqSubCategories;
            faqEntries = retVal.faqEntries;
            faqParents = retVal.faqParents;
            faqGroups = retVal.faqGroups;
            description = retVal.description;
            name = retVal.name;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_getEntryResponse customerServicePortType.faq_getEntry(faq_getEntryRequest request) {
            return base.Channel.faq_getEntry(request);
        }
        
        public string faq_getEntry(string sessionKey, string entryId, out string title, out string question, out string answer, out FaqLinkStruct[] links, out AttachmentInfoStruct[] attachmentInfo, out bool hasHtml, out string score, out FaqCategoryStruct[] faqParents, out System.Nullable<System.DateTime> lastChanged, out string scoreVotes) {
            faq_getEntryRequest inValue = new faq_getEntryRequest();
            inValue.sessionKey = sessionKey;
            inValue.entryId = entryId;
            faq_getEntryResponse retVal = ((customerServicePortType)(this)).faq_getEntry(inValue);
            title = retVal.title;
            question = retVal.question;
            answer = retVal.answer;
            links = retVal.links;
            attachmentInfo = retVal.attachmentInfo;
            hasHtml = retVal.hasHtml;
            score = retVal.score;
            faqParents = retVal.faqParents;
            lastChanged = retVal.lastChanged;
            scoreVotes = retVal.scoreVotes;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_getGroupEntriesResponse customerServicePortType.faq_getGroupEntries(faq_getGroupEntriesRequest request) {
            return base.Channel.faq_getGroupEntries(request);
        }
        
        public string faq_getGroupEntries(string sessionKey, string groupId, out FaqEntryStruct[] faqEntries) {
            faq_getGroupEntriesRequest inValue = new faq_getGroupEntriesRequest();
            inValue.sessionKey = sessionKey;
            inValue.groupId = groupId;
            faq_getGroupEntriesResponse retVal = ((customerServicePortType)(this)).faq_getGroupEntries(inValue);
            faqEntries = retVal.faqEntries;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_getMostPopularEntriesResponse customerServicePortType.faq_getMostPopularEntries(faq_getMostPopularEntriesRequest request) {
            return base.Channel.faq_getMostPopularEntries(request);
        }
        
        public string faq_getMostPopularEntries(string sessionKey, string categoryId, string maxEntries, out FaqEntryStruct[] faqEntries) {
            faq_getMostPopularEntriesRequest inValue = new faq_getMostPopularEntriesRequest();
            inValue.sessionKey = sessionKey;
            inValue.categoryId = categoryId;
            inValue.maxEntries = maxEntries;
            faq_getMostPopularEntriesResponse retVal = ((customerServicePortType)(this)).faq_getMostPopularEntries(inValue);
            faqEntries = retVal.faqEntries;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_getMostReadEntriesResponse customerServicePortType.faq_getMostReadEntries(faq_getMostReadEntriesRequest request) {
            return base.Channel.faq_getMostReadEntries(request);
        }
        
        public string faq_getMostReadEntries(string sessionKey, string categoryId, string maxEntries, out FaqEntryStruct[] faqEntries) {
            faq_getMostReadEntriesRequest inValue = new faq_getMostReadEntriesRequest();
            inValue.sessionKey = sessionKey;
            inValue.categoryId = categoryId;
            inValue.maxEntries = maxEntries;
            faq_getMostReadEntriesResponse retVal = ((customerServicePortType)(this)).faq_getMostReadEntries(inValue);
            faqEntries = retVal.faqEntries;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        faq_scoreEntryResponse customerServicePortType.faq_scoreEntry(faq_scoreEntryRequest request) {
            return base.Channel.faq_scoreEntry(request);
        }
        
        public string faq_scoreEntry(string sessionKey, string entryId, string score) {
            faq_scoreEntryRequest inValue = new faq_scoreEntryRequest();
            inValue.sessionKey = sessionKey;
            inValue.entryId = entryId;
            inValue.score = score;
            faq_scoreEntryResponse retVal = ((customerServicePortType)(this)).faq_scoreEntry(inValue);
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findTicketsResponse customerServicePortType.findTickets(findTicketsRequest request) {
            return base.Channel.findTickets(request);
        }
        
        public string findTickets(string sessionKey, CriteriaStruct[] searchCriteria, string[] searchFields, out ResultStruct[][] searchResult) {
            findTicketsRequest inValue = new findTicketsRequest();
            inValue.sessionKey = sessionKey;
            inValue.searchCriteria = searchCriteria;
            inValue.searchFields = searchFields;
            findTicketsResponse retVal = ((customerServicePortType)(this)).findTickets(inValue);
            searchResult = retVal.searchResult;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAttachmentResponse customerServicePortType.getAttachment(getAttachmentRequest request) {
            return base.Channel.getAttachment(request);
        }
        
        public string getAttachment(string sessionKey, string attachmentId, out string attachmentName, out string contentType, out string data) {
            getAttachmentRequest inValue = new getAttachmentRequest();
            inValue.sessionKey = sessionKey;
            inValue.attachmentId = attachmentId;
            getAttachmentResponse retVal = ((customerServicePortType)(this)).getAttachment(inValue);
            attachmentName = retVal.attachmentName;
            contentType = retVal.contentType;
            data = retVal.data;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAttachmentBinaryResponse customerServicePortType.getAttachmentBinary(getAttachmentBinaryRequest request) {
            return base.Channel.getAttachmentBinary(request);
        }
        
        public string getAttachmentBinary(string sessionKey, string attachmentId, out string attachmentName, out string contentType, out byte[] data) {
            getAttachmentBinaryRequest inValue = new getAttachmentBinaryRequest();
            inValue.sessionKey = sessionKey;
            inValue.attachmentId = attachmentId;
            getAttachmentBinaryResponse retVal = ((customerServicePortType)(this)).getAttachmentBinary(inValue);
            attachmentName = retVal.attachmentName;
            contentType = retVal.contentType;
            data = retVal.data;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCategoriesResponse customerServicePortType.getCategories(getCategoriesRequest request) {
            return base.Channel.getCategories(request);
        }
        
        public string getCategories(string sessionKey, out CategoryStruct[] categoryIds) {
            getCategoriesRequest inValue = new getCategoriesRequest();
            inValue.sessionKey = sessionKey;
            getCategoriesResponse retVal = ((customerServicePortType)(this)).getCategories(inValue);
            categoryIds = retVal.categoryIds;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCustLangCategoriesResponse customerServicePortType.getCustLangCategories(getCustLangCategoriesRequest request) {
            return base.Channel.getCustLangCategories(request);
        }
        
        public string getCustLangCategories(string sessionKey, out CustLangCategoryStruct[] categoryIds) {
            getCustLangCategoriesRequest inValue = new getCustLangCategoriesRequest();
            inValue.sessionKey = sessionKey;
            getCustLangCategoriesResponse retVal = ((customerServicePortType)(this)).getCustLangCategories(inValue);
            categoryIds = retVal.categoryIds;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCategoryResponse customerServicePortType.getCategory(getCategoryRequest request) {
            return base.Channel.getCategory(request);
        }
        
        public string getCategory(string sessionKey, string categoryId, out CategoryStruct category) {
            getCategoryRequest inValue = new getCategoryRequest();
            inValue.sessionKey = sessionKey;
            inValue.categoryId = categoryId;
            getCategoryResponse retVal = ((customerServicePortType)(this)).getCategory(inValue);
            category = retVal.category;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCompanyResponse customerServicePortType.getCompany(getCompanyRequest request) {
            return base.Channel.getCompany(request);
        }
        
        public string getCompany(string sessionKey, string[] companyFields, out ResultStruct[] companyResult) {
            getCompanyRequest inValue = new getCompanyRequest();
            inValue.sessionKey = sessionKey;
            inValue.companyFields = companyFields;
            getCompanyResponse retVal = ((customerServicePortType)(this)).getCompany(inValue);
            companyResult = retVal.companyResult;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCustomerResponse customerServicePortType.getCustomer(getCustomerRequest request) {
            return base.Channel.getCustomer(request);
        }
        
        public string getCustomer(string sessionKey, string[] customerFields, out ResultStruct[] customerResult, out string[] customerEmail) {
            getCustomerRequest inValue = new getCustomerRequest();
            inValue.sessionKey = sessionKey;
            inValue.customerFields = customerFields;
            getCustomerResponse retVal = ((customerServicePortType)(this)).getCustomer(inValue);
            customerResult = retVal.customerResult;
            customerEmail = retVal.customerEmail;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getErrorMessageResponse customerServicePortType.getErrorMessage(getErrorMessageRequest request) {
            return base.Channel.getErrorMessage(request);
        }
        
        public string getErrorMessage(string sessionKey) {
            getErrorMessageRequest inValue = new getErrorMessageRequest();
            inValue.sessionKey = sessionKey;
            getErrorMessageResponse retVal = ((customerServicePortType)(this)).getErrorMessage(inValue);
            return retVal.errorMessage;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getExtraFieldsResponse customerServicePortType.getExtraFields(getExtraFieldsRequest request) {
            return base.Channel.getExtraFields(request);
        }
        
        public string getExtraFields(string sessionKey, string domain, out ExtraFieldsStruct[] extraFields) {
            getExtraFieldsRequest inValue = new getExtraFieldsRequest();
            inValue.sessionKey = sessionKey;
            inValue.domain = domain;
            getExtraFieldsResponse retVal = ((customerServicePortType)(this)).getExtraFields(inValue);
            extraFields = retVal.extraFields;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getLanguagesResponse customerServicePortType.getLanguages(getLanguagesRequest request) {
            return base.Channel.getLanguages(request);
        }
        
        public string getLanguages(out LanguageStruct[] languageEntries) {
            getLanguagesRequest inValue = new getLanguagesRequest();
            getLanguagesResponse retVal = ((customerServicePortType)(this)).getLanguages(inValue);
            languageEntries = retVal.languageEntries;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMailboxesResponse customerServicePortType.getMailboxes(getMailboxesRequest request) {
            return base.Channel.getMailboxes(request);
        }
        
        public string getMailboxes(out MailboxStruct[] mailboxes) {
            getMailboxesRequest inValue = new getMailboxesRequest();
            getMailboxesResponse retVal = ((customerServicePortType)(this)).getMailboxes(inValue);
            mailboxes = retVal.mailboxes;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMessageResponse customerServicePortType.getMessage(getMessageRequest request) {
            return base.Channel.getMessage(request);
        }
        
        public string getMessage(string sessionKey, string messageId, string[] messageFields, out ResultStruct[] messageResult, out AttachmentInfoStruct[] attachmentInfo) {
            getMessageRequest inValue = new getMessageRequest();
            inValue.sessionKey = sessionKey;
            inValue.messageId = messageId;
            inValue.messageFields = messageFields;
            getMessageResponse retVal = ((customerServicePortType)(this)).getMessage(inValue);
            messageResult = retVal.messageResult;
            attachmentInfo = retVal.attachmentInfo;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getPrioritiesResponse customerServicePortType.getPriorities(getPrioritiesRequest request) {
            return base.Channel.getPriorities(request);
        }
        
        public string getPriorities(string sessionKey, out PriorityStruct[] priorities) {
            getPrioritiesRequest inValue = new getPrioritiesRequest();
            inValue.sessionKey = sessionKey;
            getPrioritiesResponse retVal = ((customerServicePortType)(this)).getPriorities(inValue);
            priorities = retVal.priorities;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getTicketResponse customerServicePortType.getTicket(getTicketRequest request) {
            return base.Channel.getTicket(request);
        }
        
        public string getTicket(string sessionKey, string ticketId, string[] ticketFields, out ResultStruct[] ticketResult, out string[] messageIds) {
            getTicketRequest inValue = new getTicketRequest();
            inValue.sessionKey = sessionKey;
            inValue.ticketId = ticketId;
            inValue.ticketFields = ticketFields;
            getTicketResponse retVal = ((customerServicePortType)(this)).getTicket(inValue);
            ticketResult = retVal.ticketResult;
            messageIds = retVal.messageIds;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        loginResponse customerServicePortType.login(loginRequest request) {
            return base.Channel.login(request);
        }
        
        public string login(string username, string password, out string sessionKey) {
            loginRequest inValue = new loginRequest();
            inValue.username = username;
            inValue.password = password;
            loginResponse retVal = ((customerServicePortType)(this)).login(inValue);
            sessionKey = retVal.sessionKey;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        loginAsCustomerResponse customerServicePortType.loginAsCustomer(loginAsCustomerRequest request) {
            return base.Channel.loginAsCustomer(request);
        }
        
        public string loginAsCustomer(string username, string password, string customerUserName, out string sessionKey) {
            loginAsCustomerRequest inValue = new loginAsCustomerRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.customerUserName = customerUserName;
            loginAsCustomerResponse retVal = ((customerServicePortType)(this)).loginAsCustomer(inValue);
            sessionKey = retVal.sessionKey;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        logoutResponse customerServicePortType.logout(logoutRequest request) {
            return base.Channel.logout(request);
        }
        
        public string logout(string sessionKey) {
            logoutRequest inValue = new logoutRequest();
            inValue.sessionKey = sessionKey;
            logoutResponse retVal = ((customerServicePortType)(this)).logout(inValue);
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        newCustomerResponse customerServicePortType.newCustomer(newCustomerRequest request) {
            return base.Channel.newCustomer(request);
        }
        
        public string newCustomer(string userName, string password) {
            newCustomerRequest inValue = new newCustomerRequest();
            inValue.userName = userName;
            inValue.password = password;
            newCustomerResponse retVal = ((customerServicePortType)(this)).newCustomer(inValue);
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        newTicketResponse customerServicePortType.newTicket(newTicketRequest request) {
            return base.Channel.newTicket(request);
        }
        
        public string newTicket(string sessionKey, string title, string sLevel, string categoryId, string priorityId, ValuePairStruct[] extraFields, out string ticketId) {
            newTicketRequest inValue = new newTicketRequest();
            inValue.sessionKey = sessionKey;
            inValue.title = title;
            inValue.sLevel = sLevel;
            inValue.categoryId = categoryId;
            inValue.priorityId = priorityId;
            inValue.extraFields = extraFields;
            newTicketResponse retVal = ((customerServicePortType)(this)).newTicket(inValue);
            ticketId = retVal.ticketId;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        newTicketAsMailResponse customerServicePortType.newTicketAsMail(newTicketAsMailRequest request) {
            return base.Channel.newTicketAsMail(request);
        }
        
        public string newTicketAsMail(string filterId, string data, out string ticketId, out string title, out string owner, out string category, out string priority, out string ticketUrl) {
            newTicketAsMailRequest inValue = new newTicketAsMailRequest();
            inValue.filterId = filterId;
            inValue.data = data;
            newTicketAsMailResponse retVal = ((customerServicePortType)(this)).newTicketAsMail(inValue);
            ticketId = retVal.ticketId;
            title = retVal.title;
            owner = retVal.owner;
            category = retVal.category;
            priority = retVal.priority;
            ticketUrl = retVal.ticketUrl;
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendPasswordResponse customerServicePortType.sendPassword(sendPasswordRequest request) {
            return base.Channel.sendPassword(request);
        }
        
        public string sendPassword(string email) {
            sendPasswordRequest inValue = new sendPasswordRequest();
            inValue.email = email;
            sendPasswordResponse retVal = ((customerServicePortType)(this)).sendPassword(inValue);
            return retVal.errorCode;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setCustomerResponse customerServicePortType.setCustomer(setCustomerRequest request) {
            return base.Channel.setCustomer(request);
        }
        
        public string setCustomer(string sessionKey, ValuePairStruct[] customerValues) {
            setCustomerRequest inValue = new setCustomerRequest();
            inValue.sessionKey = sessionKey;
            inValue.customerValues = customerValues;
            setCustomerResponse retVal = ((customerServicePortType)(this)).setCustomer(inValue);
            return retVal.errorCode;
        }
    }
}
