namespace ZenreTix.MailLink.Client.CS_Ticket
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ticketServicePortTypeClient : System.ServiceModel.ClientBase<ticketServicePortType>, ticketServicePortType
    {

        public ticketServicePortTypeClient()
        {
        }

        public ticketServicePortTypeClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public ticketServicePortTypeClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public ticketServicePortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public ticketServicePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addAttachmentResponse ticketServicePortType.addAttachment(addAttachmentRequest request)
        {
            return base.Channel.addAttachment(request);
        }

        public string addAttachment(string sessionKey, string attachmentName, string contentType, byte[] data, out string attachmentId)
        {
            addAttachmentRequest inValue = new addAttachmentRequest();
            inValue.sessionKey = sessionKey;
            inValue.attachmentName = attachmentName;
            inValue.contentType = contentType;
            inValue.data = data;
            addAttachmentResponse retVal = ((ticketServicePortType)(this)).addAttachment(inValue);
            attachmentId = retVal.attachmentId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addInvoiceEntryResponse ticketServicePortType.addInvoiceEntry(addInvoiceEntryRequest request)
        {
            return base.Channel.addInvoiceEntry(request);
        }

        public string addInvoiceEntry(string sessionKey, ValuePairStruct[] values, out string invoiceEntryId)
        {
            addInvoiceEntryRequest inValue = new addInvoiceEntryRequest();
            inValue.sessionKey = sessionKey;
            inValue.values = values;
            addInvoiceEntryResponse retVal = ((ticketServicePortType)(this)).addInvoiceEntry(inValue);
            invoiceEntryId = retVal.invoiceEntryId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessageResponse ticketServicePortType.addMessage(addMessageRequest request)
        {
            return base.Channel.addMessage(request);
        }

        public string addMessage(string sessionKey, string messageBody, string ticketId, string sLevel, string[] attachmentIds, bool sendNotification, out string messageId)
        {
            addMessageRequest inValue = new addMessageRequest();
            inValue.sessionKey = sessionKey;
            inValue.messageBody = messageBody;
            inValue.ticketId = ticketId;
            inValue.sLevel = sLevel;
            inValue.attachmentIds = attachmentIds;
            inValue.sendNotification = sendNotification;
            addMessageResponse retVal = ((ticketServicePortType)(this)).addMessage(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessage2Response ticketServicePortType.addMessage2(addMessage2Request request)
        {
            return base.Channel.addMessage2(request);
        }

        public string addMessage2(string sessionKey, string messageBody, string replyTemplateId, string ticketId, string sLevel, string[] attachmentIds, bool sendNotification, string[] to, string[] cc, string[] bcc, out string messageId)
        {
            addMessage2Request inValue = new addMessage2Request();
            inValue.sessionKey = sessionKey;
            inValue.messageBody = messageBody;
            inValue.replyTemplateId = replyTemplateId;
            inValue.ticketId = ticketId;
            inValue.sLevel = sLevel;
            inValue.attachmentIds = attachmentIds;
            inValue.sendNotification = sendNotification;
            inValue.to = to;
            inValue.cc = cc;
            inValue.bcc = bcc;
            addMessage2Response retVal = ((ticketServicePortType)(this)).addMessage2(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessage3Response ticketServicePortType.addMessage3(addMessage3Request request)
        {
            return base.Channel.addMessage3(request);
        }

        public string addMessage3(string sessionKey, string messageBody, string messageHtmlBody, string replyTemplateId, string ticketId, string sLevel, string[] attachmentIds, bool sendNotification, string[] to, string[] cc, string[] bcc, out string messageId)
        {
            addMessage3Request inValue = new addMessage3Request();
            inValue.sessionKey = sessionKey;
            inValue.messageBody = messageBody;
            inValue.messageHtmlBody = messageHtmlBody;
            inValue.replyTemplateId = replyTemplateId;
            inValue.ticketId = ticketId;
            inValue.sLevel = sLevel;
            inValue.attachmentIds = attachmentIds;
            inValue.sendNotification = sendNotification;
            inValue.to = to;
            inValue.cc = cc;
            inValue.bcc = bcc;
            addMessage3Response retVal = ((ticketServicePortType)(this)).addMessage3(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessage4Response ticketServicePortType.addMessage4(addMessage4Request request)
        {
            return base.Channel.addMessage4(request);
        }

        public string addMessage4(string sessionKey, string messageBody, string messageHtmlBody, string replyTemplateId, string ticketId, string sLevel, string[] attachmentIds, bool sendNotification, string[] to, string[] cc, string[] bcc, ValuePairStruct[] pvalues, out string messageId)
        {
            addMessage4Request inValue = new addMessage4Request();
            inValue.sessionKey = sessionKey;
            inValue.messageBody = messageBody;
            inValue.messageHtmlBody = messageHtmlBody;
            inValue.replyTemplateId = replyTemplateId;
            inValue.ticketId = ticketId;
            inValue.sLevel = sLevel;
            inValue.attachmentIds = attachmentIds;
            inValue.sendNotification = sendNotification;
            inValue.to = to;
            inValue.cc = cc;
            inValue.bcc = bcc;
            inValue.pvalues = pvalues;
            addMessage4Response retVal = ((ticketServicePortType)(this)).addMessage4(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        editMessageResponse ticketServicePortType.editMessage(editMessageRequest request)
        {
            return base.Channel.editMessage(request);
        }

        public string editMessage(string sessionKey, ref string messageId, ValuePairStruct[] pvalues)
        {
            editMessageRequest inValue = new editMessageRequest();
            inValue.sessionKey = sessionKey;
            inValue.messageId = messageId;
            inValue.pvalues = pvalues;
            editMessageResponse retVal = ((ticketServicePortType)(this)).editMessage(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessage5Response ticketServicePortType.addMessage5(addMessage5Request request)
        {
            return base.Channel.addMessage5(request);
        }

        public string addMessage5(string sessionKey, string messageBody, string messageHtmlBody, string replyTemplateId, string ticketId, string sLevel, string[] attachmentIds, bool sendNotification, string[] to, string[] cc, string[] bcc, ValuePairStruct[] pvalues, ValuePairStruct[] pparserVariables, out string messageId)
        {
            addMessage5Request inValue = new addMessage5Request();
            inValue.sessionKey = sessionKey;
            inValue.messageBody = messageBody;
            inValue.messageHtmlBody = messageHtmlBody;
            inValue.replyTemplateId = replyTemplateId;
            inValue.ticketId = ticketId;
            inValue.sLevel = sLevel;
            inValue.attachmentIds = attachmentIds;
            inValue.sendNotification = sendNotification;
            inValue.to = to;
            inValue.cc = cc;
            inValue.bcc = bcc;
            inValue.pvalues = pvalues;
            inValue.pparserVariables = pparserVariables;
            addMessage5Response retVal = ((ticketServicePortType)(this)).addMessage5(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessage6Response ticketServicePortType.addMessage6(addMessage6Request request)
        {
            return base.Channel.addMessage6(request);
        }

        public string addMessage6(string sessionKey, string messageBody, string messageHtmlBody, string replyTemplateId, string ticketId, string sLevel, string[] attachmentIds, bool sendNotification, string[] to, string[] cc, string[] bcc, ValuePairStruct[] pvalues, ValuePairStruct[] pparserVariables, ValuePairStruct[] pcontentIds, out string messageId)
        {
            addMessage6Request inValue = new addMessage6Request();
            inValue.sessionKey = sessionKey;
            inValue.messageBody = messageBody;
            inValue.messageHtmlBody = messageHtmlBody;
            inValue.replyTemplateId = replyTemplateId;
            inValue.ticketId = ticketId;
            inValue.sLevel = sLevel;
            inValue.attachmentIds = attachmentIds;
            inValue.sendNotification = sendNotification;
            inValue.to = to;
            inValue.cc = cc;
            inValue.bcc = bcc;
            inValue.pvalues = pvalues;
            inValue.pparserVariables = pparserVariables;
            inValue.pcontentIds = pcontentIds;
            addMessage6Response retVal = ((ticketServicePortType)(this)).addMessage6(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessageAsMailResponse ticketServicePortType.addMessageAsMail(addMessageAsMailRequest request)
        {
            return base.Channel.addMessageAsMail(request);
        }

        public string addMessageAsMail(string sessionKey, ref string ticketId, string data, out string title, out string owner, out string category, out string priority, out string ticketUrl)
        {
            addMessageAsMailRequest inValue = new addMessageAsMailRequest();
            inValue.sessionKey = sessionKey;
            inValue.ticketId = ticketId;
            inValue.data = data;
            addMessageAsMailResponse retVal = ((ticketServicePortType)(this)).addMessageAsMail(inValue);
            ticketId = retVal.ticketId;
            title = retVal.title;
            owner = retVal.owner;
            category = retVal.category;
            priority = retVal.priority;
            ticketUrl = retVal.ticketUrl;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMessageHeaderResponse ticketServicePortType.addMessageHeader(addMessageHeaderRequest request)
        {
            return base.Channel.addMessageHeader(request);
        }

        public string addMessageHeader(string sessionKey, ref string messageId, ValuePairStruct[] headers)
        {
            addMessageHeaderRequest inValue = new addMessageHeaderRequest();
            inValue.sessionKey = sessionKey;
            inValue.messageId = messageId;
            inValue.headers = headers;
            addMessageHeaderResponse retVal = ((ticketServicePortType)(this)).addMessageHeader(inValue);
            messageId = retVal.messageId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        allocUserNotificationsResponse ticketServicePortType.allocUserNotifications(allocUserNotificationsRequest request)
        {
            return base.Channel.allocUserNotifications(request);
        }

        public string allocUserNotifications(string sessionKey, string source, out string notificationKey)
        {
            allocUserNotificationsRequest inValue = new allocUserNotificationsRequest();
            inValue.sessionKey = sessionKey;
            inValue.source = source;
            allocUserNotificationsResponse retVal = ((ticketServicePortType)(this)).allocUserNotifications(inValue);
            notificationKey = retVal.notificationKey;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dbiSendObjectsResponse ticketServicePortType.dbiSendObjects(dbiSendObjectsRequest request)
        {
            return base.Channel.dbiSendObjects(request);
        }

        public string dbiSendObjects(string psessionKey, string pagentScheduleId, ValuePairStruct[] pparameters, ValuePairStruct[][] pobjects)
        {
            dbiSendObjectsRequest inValue = new dbiSendObjectsRequest();
            inValue.psessionKey = psessionKey;
            inValue.pagentScheduleId = pagentScheduleId;
            inValue.pparameters = pparameters;
            inValue.pobjects = pobjects;
            dbiSendObjectsResponse retVal = ((ticketServicePortType)(this)).dbiSendObjects(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteExtraTableRowResponse ticketServicePortType.deleteExtraTableRow(deleteExtraTableRowRequest request)
        {
            return base.Channel.deleteExtraTableRow(request);
        }

        public string deleteExtraTableRow(string sessionKey, string tableId, string rowId)
        {
            deleteExtraTableRowRequest inValue = new deleteExtraTableRowRequest();
            inValue.sessionKey = sessionKey;
            inValue.tableId = tableId;
            inValue.rowId = rowId;
            deleteExtraTableRowResponse retVal = ((ticketServicePortType)(this)).deleteExtraTableRow(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        executeScriptResponse ticketServicePortType.executeScript(executeScriptRequest request)
        {
            return base.Channel.executeScript(request);
        }

        public string executeScript(string psessionKey, string pincludeName, ValuePairStruct[] pparameters, out string output, out string exceptionMessage)
        {
            executeScriptRequest inValue = new executeScriptRequest();
            inValue.psessionKey = psessionKey;
            inValue.pincludeName = pincludeName;
            inValue.pparameters = pparameters;
            executeScriptResponse retVal = ((ticketServicePortType)(this)).executeScript(inValue);
            output = retVal.output;
            exceptionMessage = retVal.exceptionMessage;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCustomersResponse ticketServicePortType.findCustomers(findCustomersRequest request)
        {
            return base.Channel.findCustomers(request);
        }

        public string findCustomers(string sessionKey, CriteriaStruct[] searchCriteria, string[] searchFields, string maxRows, string orderBy, bool ascending, out ResultStruct[][] searchResult)
        {
            findCustomersRequest inValue = new findCustomersRequest();
            inValue.sessionKey = sessionKey;
            inValue.searchCriteria = searchCriteria;
            inValue.searchFields = searchFields;
            inValue.maxRows = maxRows;
            inValue.orderBy = orderBy;
            inValue.ascending = ascending;
            findCustomersResponse retVal = ((ticketServicePortType)(this)).findCustomers(inValue);
            searchResult = retVal.searchResult;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCustomerFromEmailResponse ticketServicePortType.findCustomerFromEmail(findCustomerFromEmailRequest request)
        {
            return base.Channel.findCustomerFromEmail(request);
        }

        public string findCustomerFromEmail(string username, string password, string custEmail, out string custUsername)
        {
            findCustomerFromEmailRequest inValue = new findCustomerFromEmailRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.custEmail = custEmail;
            findCustomerFromEmailResponse retVal = ((ticketServicePortType)(this)).findCustomerFromEmail(inValue);
            custUsername = retVal.custUsername;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCompaniesResponse ticketServicePortType.findCompanies(findCompaniesRequest request)
        {
            return base.Channel.findCompanies(request);
        }

        public string findCompanies(string sessionKey, CriteriaStruct[] searchCriteria, string[] searchFields, string maxRows, string orderBy, bool ascending, out ResultStruct[][] searchResult)
        {
            findCompaniesRequest inValue = new findCompaniesRequest();
            inValue.sessionKey = sessionKey;
            inValue.searchCriteria = searchCriteria;
            inValue.searchFields = searchFields;
            inValue.maxRows = maxRows;
            inValue.orderBy = orderBy;
            inValue.ascending = ascending;
            findCompaniesResponse retVal = ((ticketServicePortType)(this)).findCompanies(inValue);
            searchResult = retVal.searchResult;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findTicketsResponse ticketServicePortType.findTickets(findTicketsRequest request)
        {
            return base.Channel.findTickets(request);
        }

        public string findTickets(string sessionKey, CriteriaStruct[] searchCriteria, string[] searchFields, string maxRows, string orderBy, bool ascending, out ResultStruct[][] searchResult)
        {
            findTicketsRequest inValue = new findTicketsRequest();
            inValue.sessionKey = sessionKey;
            inValue.searchCriteria = searchCriteria;
            inValue.searchFields = searchFields;
            inValue.maxRows = maxRows;
            inValue.orderBy = orderBy;
            inValue.ascending = ascending;
            findTicketsResponse retVal = ((ticketServicePortType)(this)).findTickets(inValue);
            searchResult = retVal.searchResult;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findTicketsByTitleOrIdResponse ticketServicePortType.findTicketsByTitleOrId(findTicketsByTitleOrIdRequest request)
        {
            return base.Channel.findTicketsByTitleOrId(request);
        }

        public string findTicketsByTitleOrId(string sessionKey, string title, string maxRows, out TicketInfoShortStruct[] searchResult)
        {
            findTicketsByTitleOrIdRequest inValue = new findTicketsByTitleOrIdRequest();
            inValue.sessionKey = sessionKey;
            inValue.title = title;
            inValue.maxRows = maxRows;
            findTicketsByTitleOrIdResponse retVal = ((ticketServicePortType)(this)).findTicketsByTitleOrId(inValue);
            searchResult = retVal.searchResult;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findUserResponse ticketServicePortType.findUser(findUserRequest request)
        {
            return base.Channel.findUser(request);
        }

        public string findUser(string sessionKey, string field, string value, out string userId)
        {
            findUserRequest inValue = new findUserRequest();
            inValue.sessionKey = sessionKey;
            inValue.field = field;
            inValue.value = value;
            findUserResponse retVal = ((ticketServicePortType)(this)).findUser(inValue);
            userId = retVal.userId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getActiveTicketsStatusResponse ticketServicePortType.getActiveTicketsStatus(getActiveTicketsStatusRequest request)
        {
            return base.Channel.getActiveTicketsStatus(request);
        }

        public string getActiveTicketsStatus(string sessionKey, out ActiveTicketsStruct[] ticketStatusResult)
        {
            getActiveTicketsStatusRequest inValue = new getActiveTicketsStatusRequest();
            inValue.sessionKey = sessionKey;
            getActiveTicketsStatusResponse retVal = ((ticketServicePortType)(this)).getActiveTicketsStatus(inValue);
            ticketStatusResult = retVal.ticketStatusResult;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAttachmentResponse ticketServicePortType.getAttachment(getAttachmentRequest request)
        {
            return base.Channel.getAttachment(request);
        }

        public string getAttachment(string sessionKey, string attachmentId, string attachmentKey, out string attachmentName, out string contentType, out byte[] data)
        {
            getAttachmentRequest inValue = new getAttachmentRequest();
            inValue.sessionKey = sessionKey;
            inValue.attachmentId = attachmentId;
            inValue.attachmentKey = attachmentKey;
            getAttachmentResponse retVal = ((ticketServicePortType)(this)).getAttachment(inValue);
            attachmentName = retVal.attachmentName;
            contentType = retVal.contentType;
            data = retVal.data;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCategoriesResponse ticketServicePortType.getCategories(getCategoriesRequest request)
        {
            return base.Channel.getCategories(request);
        }

        public string getCategories(string sessionKey, out CategoryStruct[] categoryIds)
        {
            getCategoriesRequest inValue = new getCategoriesRequest();
            inValue.sessionKey = sessionKey;
            getCategoriesResponse retVal = ((ticketServicePortType)(this)).getCategories(inValue);
            categoryIds = retVal.categoryIds;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCompanyResponse ticketServicePortType.getCompany(getCompanyRequest request)
        {
            return base.Channel.getCompany(request);
        }

        public string getCompany(string sessionKey, string companyId, string[] companyFields, out ResultStruct[] companyResult)
        {
            getCompanyRequest inValue = new getCompanyRequest();
            inValue.sessionKey = sessionKey;
            inValue.companyId = companyId;
            inValue.companyFields = companyFields;
            getCompanyResponse retVal = ((ticketServicePortType)(this)).getCompany(inValue);
            companyResult = retVal.companyResult;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCustomerResponse ticketServicePortType.getCustomer(getCustomerRequest request)
        {
            return base.Channel.getCustomer(request);
        }

        public string getCustomer(string sessionKey, string customerId, string[] customerFields, out ResultStruct[] customerResult, out string[] customerEmail)
        {
            getCustomerRequest inValue = new getCustomerRequest();
            inValue.sessionKey = sessionKey;
            inValue.customerId = customerId;
            inValue.customerFields = customerFields;
            getCustomerResponse retVal = ((ticketServicePortType)(this)).getCustomer(inValue);
            customerResult = retVal.customerResult;
            customerEmail = retVal.customerEmail;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getExtraFieldsResponse ticketServicePortType.getExtraFields(getExtraFieldsRequest request)
        {
            return base.Channel.getExtraFields(request);
        }

        public string getExtraFields(string sessionKey, string domain, out ExtraFieldsStruct[] extraFields)
        {
            getExtraFieldsRequest inValue = new getExtraFieldsRequest();
            inValue.sessionKey = sessionKey;
            inValue.domain = domain;
            getExtraFieldsResponse retVal = ((ticketServicePortType)(this)).getExtraFields(inValue);
            extraFields = retVal.extraFields;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getExtraTableResponse ticketServicePortType.getExtraTable(getExtraTableRequest request)
        {
            return base.Channel.getExtraTable(request);
        }

        public string getExtraTable(string sessionKey, string tableId, out ExtraTablesStruct extraTable)
        {
            getExtraTableRequest inValue = new getExtraTableRequest();
            inValue.sessionKey = sessionKey;
            inValue.tableId = tableId;
            getExtraTableResponse retVal = ((ticketServicePortType)(this)).getExtraTable(inValue);
            extraTable = retVal.extraTable;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getExtraTablesResponse ticketServicePortType.getExtraTables(getExtraTablesRequest request)
        {
            return base.Channel.getExtraTables(request);
        }

        public string getExtraTables(string sessionKey, out ExtraTablesStruct[] extraTables)
        {
            getExtraTablesRequest inValue = new getExtraTablesRequest();
            inValue.sessionKey = sessionKey;
            getExtraTablesResponse retVal = ((ticketServicePortType)(this)).getExtraTables(inValue);
            extraTables = retVal.extraTables;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMessageResponse ticketServicePortType.getMessage(getMessageRequest request)
        {
            return base.Channel.getMessage(request);
        }

        public string getMessage(string sessionKey, string messageId, string[] messageFields, out ResultStruct[] messageResult, out AttachmentInfoStruct[] attachmentInfo)
        {
            getMessageRequest inValue = new getMessageRequest();
            inValue.sessionKey = sessionKey;
            inValue.messageId = messageId;
            inValue.messageFields = messageFields;
            getMessageResponse retVal = ((ticketServicePortType)(this)).getMessage(inValue);
            messageResult = retVal.messageResult;
            attachmentInfo = retVal.attachmentInfo;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getPrioritiesResponse ticketServicePortType.getPriorities(getPrioritiesRequest request)
        {
            return base.Channel.getPriorities(request);
        }

        public string getPriorities(string sessionKey, out PriorityStruct[] priorities)
        {
            getPrioritiesRequest inValue = new getPrioritiesRequest();
            inValue.sessionKey = sessionKey;
            getPrioritiesResponse retVal = ((ticketServicePortType)(this)).getPriorities(inValue);
            priorities = retVal.priorities;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getReplyTemplateResponse ticketServicePortType.getReplyTemplate(getReplyTemplateRequest request)
        {
            return base.Channel.getReplyTemplate(request);
        }

        public string getReplyTemplate(string psessionKey, string preplyTemplateId, string planguageId, out string subject, out string headers, out string plainBody, out string htmlBody, out bool hasPlainBody, out bool hasHtmlBody)
        {
            getReplyTemplateRequest inValue = new getReplyTemplateRequest();
            inValue.psessionKey = psessionKey;
            inValue.preplyTemplateId = preplyTemplateId;
            inValue.planguageId = planguageId;
            getReplyTemplateResponse retVal = ((ticketServicePortType)(this)).getReplyTemplate(inValue);
            subject = retVal.subject;
            headers = retVal.headers;
            plainBody = retVal.plainBody;
            htmlBody = retVal.htmlBody;
            hasPlainBody = retVal.hasPlainBody;
            hasHtmlBody = retVal.hasHtmlBody;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getReplyTemplatesResponse ticketServicePortType.getReplyTemplates(getReplyTemplatesRequest request)
        {
            return base.Channel.getReplyTemplates(request);
        }

        public string getReplyTemplates(string sessionKey, string folderId, out ReplyTemplateStruct[] replyTemplates, out string description, out string name)
        {
            getReplyTemplatesRequest inValue = new getReplyTemplatesRequest();
            inValue.sessionKey = sessionKey;
            inValue.folderId = folderId;
            getReplyTemplatesResponse retVal = ((ticketServicePortType)(this)).getReplyTemplates(inValue);
            replyTemplates = retVal.replyTemplates;
            description = retVal.description;
            name = retVal.name;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getReplyTemplateFoldersResponse ticketServicePortType.getReplyTemplateFolders(getReplyTemplateFoldersRequest request)
        {
            return base.Channel.getReplyTemplateFolders(request);
        }

        public string getReplyTemplateFolders(string sessionKey, out ReplyTemplateFolderStruct[] replyTemplateFolders)
        {
            getReplyTemplateFoldersRequest inValue = new getReplyTemplateFoldersRequest();
            inValue.sessionKey = sessionKey;
            getReplyTemplateFoldersResponse retVal = ((ticketServicePortType)(this)).getReplyTemplateFolders(inValue);
            replyTemplateFolders = retVal.replyTemplateFolders;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getTicketResponse ticketServicePortType.getTicket(getTicketRequest request)
        {
            return base.Channel.getTicket(request);
        }

        public string getTicket(string sessionKey, string ticketId, string[] ticketFields, out ResultStruct[] ticketResult, out string[] messageIds)
        {
            getTicketRequest inValue = new getTicketRequest();
            inValue.sessionKey = sessionKey;
            inValue.ticketId = ticketId;
            inValue.ticketFields = ticketFields;
            getTicketResponse retVal = ((ticketServicePortType)(this)).getTicket(inValue);
            ticketResult = retVal.ticketResult;
            messageIds = retVal.messageIds;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserResponse ticketServicePortType.getUser(getUserRequest request)
        {
            return base.Channel.getUser(request);
        }

        public string getUser(string sessionKey, string[] fields, out ResultStruct[] userResult)
        {
            getUserRequest inValue = new getUserRequest();
            inValue.sessionKey = sessionKey;
            inValue.fields = fields;
            getUserResponse retVal = ((ticketServicePortType)(this)).getUser(inValue);
            userResult = retVal.userResult;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserNotificationsResponse ticketServicePortType.getUserNotifications(getUserNotificationsRequest request)
        {
            return base.Channel.getUserNotifications(request);
        }

        public string getUserNotifications(string sessionKey, string notificationKey, out NotificationStruct[] userNotifications)
        {
            getUserNotificationsRequest inValue = new getUserNotificationsRequest();
            inValue.sessionKey = sessionKey;
            inValue.notificationKey = notificationKey;
            getUserNotificationsResponse retVal = ((ticketServicePortType)(this)).getUserNotifications(inValue);
            userNotifications = retVal.userNotifications;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertIntoExtraTableResponse ticketServicePortType.insertIntoExtraTable(insertIntoExtraTableRequest request)
        {
            return base.Channel.insertIntoExtraTable(request);
        }

        public string insertIntoExtraTable(string sessionKey, string tableId, ref string rowId, ValuePairStruct[] columnValues)
        {
            insertIntoExtraTableRequest inValue = new insertIntoExtraTableRequest();
            inValue.sessionKey = sessionKey;
            inValue.tableId = tableId;
            inValue.rowId = rowId;
            inValue.columnValues = columnValues;
            insertIntoExtraTableResponse retVal = ((ticketServicePortType)(this)).insertIntoExtraTable(inValue);
            rowId = retVal.rowId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        loginResponse ticketServicePortType.login(loginRequest request)
        {
            return base.Channel.login(request);
        }

        public string login(string username, string password, out string sessionKey)
        {
            loginRequest inValue = new loginRequest();
            inValue.username = username;
            inValue.password = password;
            loginResponse retVal = ((ticketServicePortType)(this)).login(inValue);
            sessionKey = retVal.sessionKey;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        loginAsUserResponse ticketServicePortType.loginAsUser(loginAsUserRequest request)
        {
            return base.Channel.loginAsUser(request);
        }

        public string loginAsUser(string userId, string username, string password, out string sessionKey)
        {
            loginAsUserRequest inValue = new loginAsUserRequest();
            inValue.userId = userId;
            inValue.username = username;
            inValue.password = password;
            loginAsUserResponse retVal = ((ticketServicePortType)(this)).loginAsUser(inValue);
            sessionKey = retVal.sessionKey;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        logoutResponse ticketServicePortType.logout(logoutRequest request)
        {
            return base.Channel.logout(request);
        }

        public string logout(string sessionKey)
        {
            logoutRequest inValue = new logoutRequest();
            inValue.sessionKey = sessionKey;
            logoutResponse retVal = ((ticketServicePortType)(this)).logout(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        newCompanyResponse ticketServicePortType.newCompany(newCompanyRequest request)
        {
            return base.Channel.newCompany(request);
        }

        public string newCompany(string sessionKey, string name, out string companyId)
        {
            newCompanyRequest inValue = new newCompanyRequest();
            inValue.sessionKey = sessionKey;
            inValue.name = name;
            newCompanyResponse retVal = ((ticketServicePortType)(this)).newCompany(inValue);
            companyId = retVal.companyId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        newCustomerResponse ticketServicePortType.newCustomer(newCustomerRequest request)
        {
            return base.Channel.newCustomer(request);
        }

        public string newCustomer(string sessionKey, out string customerId)
        {
            newCustomerRequest inValue = new newCustomerRequest();
            inValue.sessionKey = sessionKey;
            newCustomerResponse retVal = ((ticketServicePortType)(this)).newCustomer(inValue);
            customerId = retVal.customerId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        newTicketResponse ticketServicePortType.newTicket(newTicketRequest request)
        {
            return base.Channel.newTicket(request);
        }

        public string newTicket(string sessionKey, string title, string sLevel, string categoryId, string priorityId, string owner, string[] customers, ValuePairStruct[] extraFields, out string ticketId)
        {
            newTicketRequest inValue = new newTicketRequest();
            inValue.sessionKey = sessionKey;
            inValue.title = title;
            inValue.sLevel = sLevel;
            inValue.categoryId = categoryId;
            inValue.priorityId = priorityId;
            inValue.owner = owner;
            inValue.customers = customers;
            inValue.extraFields = extraFields;
            newTicketResponse retVal = ((ticketServicePortType)(this)).newTicket(inValue);
            ticketId = retVal.ticketId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        newTicket2Response ticketServicePortType.newTicket2(newTicket2Request request)
        {
            return base.Channel.newTicket2(request);
        }

        public string newTicket2(string sessionKey, string title, string sLevel, string categoryId, string priorityId, string owner, string[] customers, ValuePairStruct[] extraFields, bool sendNotification, out string ticketId)
        {
            newTicket2Request inValue = new newTicket2Request();
            inValue.sessionKey = sessionKey;
            inValue.title = title;
            inValue.sLevel = sLevel;
            inValue.categoryId = categoryId;
            inValue.priorityId = priorityId;
            inValue.owner = owner;
            inValue.customers = customers;
            inValue.extraFields = extraFields;
            inValue.sendNotification = sendNotification;
            newTicket2Response retVal = ((ticketServicePortType)(this)).newTicket2(inValue);
            ticketId = retVal.ticketId;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        parseTextResponse ticketServicePortType.parseText(parseTextRequest request)
        {
            return base.Channel.parseText(request);
        }

        public string parseText(string sessionKey, string ptext, string pticketId, string pcustomerId, string pcompanyId, out string text)
        {
            parseTextRequest inValue = new parseTextRequest();
            inValue.sessionKey = sessionKey;
            inValue.ptext = ptext;
            inValue.pticketId = pticketId;
            inValue.pcustomerId = pcustomerId;
            inValue.pcompanyId = pcompanyId;
            parseTextResponse retVal = ((ticketServicePortType)(this)).parseText(inValue);
            text = retVal.text;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        queryExtraTableResponse ticketServicePortType.queryExtraTable(queryExtraTableRequest request)
        {
            return base.Channel.queryExtraTable(request);
        }

        public string queryExtraTable(string sessionKey, string tableId, string[] fields, ExtraTableCriteriaStruct[] criterias, string orderByField, string maxEntries, bool ascending, out ExtraTableRowStruct[] rows)
        {
            queryExtraTableRequest inValue = new queryExtraTableRequest();
            inValue.sessionKey = sessionKey;
            inValue.tableId = tableId;
            inValue.fields = fields;
            inValue.criterias = criterias;
            inValue.orderByField = orderByField;
            inValue.maxEntries = maxEntries;
            inValue.ascending = ascending;
            queryExtraTableResponse retVal = ((ticketServicePortType)(this)).queryExtraTable(inValue);
            rows = retVal.rows;
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setCompanyResponse ticketServicePortType.setCompany(setCompanyRequest request)
        {
            return base.Channel.setCompany(request);
        }

        public string setCompany(string sessionKey, string companyId, ValuePairStruct[] companyValues)
        {
            setCompanyRequest inValue = new setCompanyRequest();
            inValue.sessionKey = sessionKey;
            inValue.companyId = companyId;
            inValue.companyValues = companyValues;
            setCompanyResponse retVal = ((ticketServicePortType)(this)).setCompany(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setCustomerResponse ticketServicePortType.setCustomer(setCustomerRequest request)
        {
            return base.Channel.setCustomer(request);
        }

        public string setCustomer(string sessionKey, string customerId, ValuePairStruct[] customerValues)
        {
            setCustomerRequest inValue = new setCustomerRequest();
            inValue.sessionKey = sessionKey;
            inValue.customerId = customerId;
            inValue.customerValues = customerValues;
            setCustomerResponse retVal = ((ticketServicePortType)(this)).setCustomer(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setInvolvedCustomersResponse ticketServicePortType.setInvolvedCustomers(setInvolvedCustomersRequest request)
        {
            return base.Channel.setInvolvedCustomers(request);
        }

        public string setInvolvedCustomers(string sessionKey, string messageId, ValuePairStruct[] nameAndAddresses)
        {
            setInvolvedCustomersRequest inValue = new setInvolvedCustomersRequest();
            inValue.sessionKey = sessionKey;
            inValue.messageId = messageId;
            inValue.nameAndAddresses = nameAndAddresses;
            setInvolvedCustomersResponse retVal = ((ticketServicePortType)(this)).setInvolvedCustomers(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setTicketResponse ticketServicePortType.setTicket(setTicketRequest request)
        {
            return base.Channel.setTicket(request);
        }

        public string setTicket(string sessionKey, string ticketId, ValuePairStruct[] ticketValues)
        {
            setTicketRequest inValue = new setTicketRequest();
            inValue.sessionKey = sessionKey;
            inValue.ticketId = ticketId;
            inValue.ticketValues = ticketValues;
            setTicketResponse retVal = ((ticketServicePortType)(this)).setTicket(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setUserIdleTimeResponse ticketServicePortType.setUserIdleTime(setUserIdleTimeRequest request)
        {
            return base.Channel.setUserIdleTime(request);
        }

        public string setUserIdleTime(string sessionKey, string idleTime)
        {
            setUserIdleTimeRequest inValue = new setUserIdleTimeRequest();
            inValue.sessionKey = sessionKey;
            inValue.idleTime = idleTime;
            setUserIdleTimeResponse retVal = ((ticketServicePortType)(this)).setUserIdleTime(inValue);
            return retVal.errorCode;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        weekScheduleAddTimeSpanResponse ticketServicePortType.weekScheduleAddTimeSpan(weekScheduleAddTimeSpanRequest request)
        {
            return base.Channel.weekScheduleAddTimeSpan(request);
        }

        public string weekScheduleAddTimeSpan(string sessionKey, weekScheduleStruct pweekSchedule, System.Nullable<System.DateTime> pfrom, string palertTimeInMinutes, out System.Nullable<System.DateTime> difference)
        {
            weekScheduleAddTimeSpanRequest inValue = new weekScheduleAddTimeSpanRequest();
            inValue.sessionKey = sessionKey;
            inValue.pweekSchedule = pweekSchedule;
            inValue.pfrom = pfrom;
            inValue.palertTimeInMinutes = palertTimeInMinutes;
            weekScheduleAddTimeSpanResponse retVal = ((ticketServicePortType)(this)).weekScheduleAddTimeSpan(inValue);
            difference = retVal.difference;
            return retVal.errorCode;
        }
    }
}
