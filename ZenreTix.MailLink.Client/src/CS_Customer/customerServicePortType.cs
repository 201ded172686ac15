namespace ZenreTix.MailLink.Client.CS_Customer
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.solrero.no/customer", ConfigurationName="CS_Customer.customerServicePortType")]
    public interface customerServicePortType
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addAttachment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addAttachmentResponse addAttachment(addAttachmentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/addMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addMessageResponse addMessage(addMessageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/checkPassword", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        checkPasswordResponse checkPassword(checkPasswordRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/closeTicket", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        closeTicketResponse closeTicket(closeTicketRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/deleteAttachment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        deleteAttachmentResponse deleteAttachment(deleteAttachmentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_findEntries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_findEntriesResponse faq_findEntries(faq_findEntriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_findEntries2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_findEntries2Response faq_findEntries2(faq_findEntries2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_getCategory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_getCategoryResponse faq_getCategory(faq_getCategoryRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_getEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_getEntryResponse faq_getEntry(faq_getEntryRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_getGroupEntries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_getGroupEntriesResponse faq_getGroupEntries(faq_getGroupEntriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_getMostPopularEntries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_getMostPopularEntriesResponse faq_getMostPopularEntries(faq_getMostPopularEntriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_getMostReadEntries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_getMostReadEntriesResponse faq_getMostReadEntries(faq_getMostReadEntriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/faq_scoreEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        faq_scoreEntryResponse faq_scoreEntry(faq_scoreEntryRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/findTickets", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        findTicketsResponse findTickets(findTicketsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getAttachment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAttachmentResponse getAttachment(getAttachmentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getAttachmentBinary", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAttachmentBinaryResponse getAttachmentBinary(getAttachmentBinaryRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCategories", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCategoriesResponse getCategories(getCategoriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCustLangCategories", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCustLangCategoriesResponse getCustLangCategories(getCustLangCategoriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCategory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCategoryResponse getCategory(getCategoryRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCompany", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCompanyResponse getCompany(getCompanyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCustomerResponse getCustomer(getCustomerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getErrorMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getErrorMessageResponse getErrorMessage(getErrorMessageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getExtraFields", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getExtraFieldsResponse getExtraFields(getExtraFieldsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getLanguages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getLanguagesResponse getLanguages(getLanguagesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMailboxesResponse getMailboxes(getMailboxesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMessageResponse getMessage(getMessageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getPriorities", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getPrioritiesResponse getPriorities(getPrioritiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getTicket", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getTicketResponse getTicket(getTicketRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/login", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loginResponse login(loginRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/loginAsCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loginAsCustomerResponse loginAsCustomer(loginAsCustomerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/logout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        logoutResponse logout(logoutRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/newCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        newCustomerResponse newCustomer(newCustomerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/newTicket", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        newTicketResponse newTicket(newTicketRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        newTicketAsMailResponse newTicketAsMail(newTicketAsMailRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/sendPassword", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        sendPasswordResponse sendPassword(sendPasswordRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/setCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        setCustomerResponse setCustomer(setCustomerRequest request);
}
}
