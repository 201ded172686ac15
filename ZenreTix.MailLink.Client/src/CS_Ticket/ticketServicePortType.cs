#pragma warning disable 1591

namespace ZenreTix.MailLink.Client.CS_Ticket {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.ticketservice.example/ticket", ConfigurationName="CS_Ticket.ticketServicePortType")]
    public interface ticketServicePortType {
        
        // CODEGEN: Generating message contract since the wrapper name (addAttachmentRequest) of message request does not match the default value (addAttachment)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addAttachment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addAttachmentResponse addAttachment(addAttachmentRequest request);

        // CODEGEN: Generating message contract since the wrapper name (addInvoiceEntryRequest) of message request does not match the default value (addInvoiceEntry)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addInvoiceEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addInvoiceEntryResponse addInvoiceEntry(addInvoiceEntryRequest request);

        // CODEGEN: Generating message contract since the wrapper name (addMessageRequest) of message request does not match the default value (addMessage)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessageResponse addMessage(addMessageRequest request);

        // CODEGEN: Generating message contract since the wrapper name (addMessage2Request) of message request does not match the default value (addMessage2)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessage2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessage2Response addMessage2(addMessage2Request request);

        // CODEGEN: Generating message contract since the wrapper name (addMessage3Request) of message request does not match the default value (addMessage3)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessage3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessage3Response addMessage3(addMessage3Request request);

        // CODEGEN: Generating message contract since the wrapper name (addMessage4Request) of message request does not match the default value (addMessage4)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessage4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessage4Response addMessage4(addMessage4Request request);

        // CODEGEN: Generating message contract since the wrapper name (editMessageRequest) of message request does not match the default value (editMessage)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/editMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        editMessageResponse editMessage(editMessageRequest request);

        // CODEGEN: Generating message contract since the wrapper name (addMessage5Request) of message request does not match the default value (addMessage5)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessage5", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessage5Response addMessage5(addMessage5Request request);

        // CODEGEN: Generating message contract since the wrapper name (addMessage6Request) of message request does not match the default value (addMessage6)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessage6", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessage6Response addMessage6(addMessage6Request request);

        
        // CODEGEN: Generating message contract since the wrapper name (addMessageAsMailRequest) of message request does not match the default value (addMessageAsMail)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessageAsMail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessageAsMailResponse addMessageAsMail(addMessageAsMailRequest request);

        // CODEGEN: Generating message contract since the wrapper name (addMessageHeaderRequest) of message request does not match the default value (addMessageHeader)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessageHeader", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessageHeaderResponse addMessageHeader(addMessageHeaderRequest request);

        // CODEGEN: Generating message contract since the wrapper name (allocUserNotificationsRequest) of message request does not match the default value (allocUserNotifications)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/allocUserNotifications", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        allocUserNotificationsResponse allocUserNotifications(allocUserNotificationsRequest request);

        // CODEGEN: Generating message contract since the wrapper name (dbiSendObjectsRequest) of message request does not match the default value (dbiSendObjects)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/dbiSendObjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        dbiSendObjectsResponse dbiSendObjects(dbiSendObjectsRequest request);

        // CODEGEN: Generating message contract since the wrapper name (deleteExtraTableRowRequest) of message request does not match the default value (deleteExtraTableRow)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/deleteExtraTableRows", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        deleteExtraTableRowResponse deleteExtraTableRow(deleteExtraTableRowRequest request);

        // CODEGEN: Generating message contract since the wrapper name (executeScriptRequest) of message request does not match the default value (executeScript)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/executeScript", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        executeScriptResponse executeScript(executeScriptRequest request);

        // CODEGEN: Generating message contract since the wrapper name (findCustomersRequest) of message request does not match the default value (findCustomers)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/findCustomers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        findCustomersResponse findCustomers(findCustomersRequest request);

        // CODEGEN: Generating message contract since the wrapper name (findCustomerFromEmailRequest) of message request does not match the default value (findCustomerFromEmail)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/findCustomerFromEmail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        findCustomerFromEmailResponse findCustomerFromEmail(findCustomerFromEmailRequest request);

        // CODEGEN: Generating message contract since the wrapper name (findCompaniesRequest) of message request does not match the default value (findCompanies)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/findCompanies", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        findCompaniesResponse findCompanies(findCompaniesRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (findTicketsRequest) of message request does not match the default value (findTickets)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/findTickets", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        findTicketsResponse findTickets(findTicketsRequest request);

        // CODEGEN: Generating message contract since the wrapper name (findTicketsByTitleOrIdRequest) of message request does not match the default value (findTicketsByTitleOrId)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        findTicketsByTitleOrIdResponse findTicketsByTitleOrId(findTicketsByTitleOrIdRequest request);

        // CODEGEN: Generating message contract since the wrapper name (findUserRequest) of message request does not match the default value (findUser)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/findUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        findUserResponse findUser(findUserRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getActiveTicketsStatusRequest) of message request does not match the default value (getActiveTicketsStatus)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getActiveTicketsStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getActiveTicketsStatusResponse getActiveTicketsStatus(getActiveTicketsStatusRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getAttachmentRequest) of message request does not match the default value (getAttachment)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getAttachment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAttachmentResponse getAttachment(getAttachmentRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getCategoriesRequest) of message request does not match the default value (getCategories)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCategories", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCategoriesResponse getCategories(getCategoriesRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getCompanyRequest) of message request does not match the default value (getCompany)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCompany", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCompanyResponse getCompany(getCompanyRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getCustomerRequest) of message request does not match the default value (getCustomer)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCustomerResponse getCustomer(getCustomerRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getExtraFieldsRequest) of message request does not match the default value (getExtraFields)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getExtraFields", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getExtraFieldsResponse getExtraFields(getExtraFieldsRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getExtraTableRequest) of message request does not match the default value (getExtraTable)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getExtraTable", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getExtraTableResponse getExtraTable(getExtraTableRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getExtraTablesRequest) of message request does not match the default value (getExtraTables)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getExtraTables", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getExtraTablesResponse getExtraTables(getExtraTablesRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getMessageRequest) of message request does not match the default value (getMessage)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMessageResponse getMessage(getMessageRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getPrioritiesRequest) of message request does not match the default value (getPriorities)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getPriorities", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getPrioritiesResponse getPriorities(getPrioritiesRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getReplyTemplateRequest) of message request does not match the default value (getReplyTemplate)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getReplyTemplate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getReplyTemplateResponse getReplyTemplate(getReplyTemplateRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getReplyTemplatesRequest) of message request does not match the default value (getReplyTemplates)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getReplyTemplates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getReplyTemplatesResponse getReplyTemplates(getReplyTemplatesRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getReplyTemplateFoldersRequest) of message request does not match the default value (getReplyTemplateFolders)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getReplyTemplateFolders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getReplyTemplateFoldersResponse getReplyTemplateFolders(getReplyTemplateFoldersRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getTicketRequest) of message request does not match the default value (getTicket)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getTicket", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getTicketResponse getTicket(getTicketRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getUserRequest) of message request does not match the default value (getUser)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getUserResponse getUser(getUserRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getUserNotificationsRequest) of message request does not match the default value (getUserNotifications)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getUserNotifications", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getUserNotificationsResponse getUserNotifications(getUserNotificationsRequest request);

        // CODEGEN: Generating message contract since the wrapper name (insertIntoExtraTableRequest) of message request does not match the default value (insertIntoExtraTable)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/insertIntoExtraTable", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        insertIntoExtraTableResponse insertIntoExtraTable(insertIntoExtraTableRequest request);

        // CODEGEN: Generating message contract since the wrapper name (loginRequest) of message request does not match the default value (login)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/login", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loginResponse login(loginRequest request);

        // CODEGEN: Generating message contract since the wrapper name (loginAsUserRequest) of message request does not match the default value (loginAsUser)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/loginAsUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loginAsUserResponse loginAsUser(loginAsUserRequest request);

        // CODEGEN: Generating message contract since the wrapper name (logoutRequest) of message request does not match the default value (logout)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/logout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        logoutResponse logout(logoutRequest request);

        // CODEGEN: Generating message contract since the wrapper name (newCompanyRequest) of message request does not match the default value (newCompany)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/newCompany", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        newCompanyResponse newCompany(newCompanyRequest request);

        // CODEGEN: Generating message contract since the wrapper name (newCustomerRequest) of message request does not match the default value (newCustomer)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/newCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        newCustomerResponse newCustomer(newCustomerRequest request);

        // CODEGEN: Generating message contract since the wrapper name (newTicketRequest) of message request does not match the default value (newTicket)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/newTicket", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        newTicketResponse newTicket(newTicketRequest request);

        // CODEGEN: Generating message contract since the wrapper name (newTicket2Request) of message request does not match the default value (newTicket2)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/newTicket2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        newTicket2Response newTicket2(newTicket2Request request);

        // CODEGEN: Generating message contract since the wrapper name (parseTextRequest) of message request does not match the default value (parseText)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/parseText", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        parseTextResponse parseText(parseTextRequest request);

        // CODEGEN: Generating message contract since the wrapper name (queryExtraTableRequest) of message request does not match the default value (queryExtraTable)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/queryExtraTable", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        queryExtraTableResponse queryExtraTable(queryExtraTableRequest request);

        // CODEGEN: Generating message contract since the wrapper name (setCompanyRequest) of message request does not match the default value (setCompany)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/setCompany", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        setCompanyResponse setCompany(setCompanyRequest request);

        // CODEGEN: Generating message contract since the wrapper name (setCustomerRequest) of message request does not match the default value (setCustomer)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/setCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        setCustomerResponse setCustomer(setCustomerRequest request);

        // CODEGEN: Generating message contract since the wrapper name (setInvolvedCustomersRequest) of message request does not match the default value (setInvolvedCustomers)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/setInvolvedCustomers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        setInvolvedCustomersResponse setInvolvedCustomers(setInvolvedCustomersRequest request);

        // CODEGEN: Generating message contract since the wrapper name (setTicketRequest) of message request does not match the default value (setTicket)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/setTicket", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        setTicketResponse setTicket(setTicketRequest request);

        // CODEGEN: Generating message contract since the wrapper name (setUserIdleTimeRequest) of message request does not match the default value (setUserIdleTime)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/setUserIdleTime", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        setUserIdleTimeResponse setUserIdleTime(setUserIdleTimeRequest request);

        // CODEGEN: Generating message contract since the wrapper name (weekScheduleAddTimeSpanRequest) of message request does not match the default value (weekScheduleAddTimeSpan)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/weekScheduleAddTimeSpan", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        weekScheduleAddTimeSpanResponse weekScheduleAddTimeSpan(weekScheduleAddTimeSpanRequest request);
    }
}
