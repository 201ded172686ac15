namespace ZenreTix.MailLink.Client.CS_Admin
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.solrero.no/admin", ConfigurationName="CS_Admin.adminServicePortType")]
    public interface adminServicePortType
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/checkAgentVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        checkAgentVersionResponse checkAgentVersion(checkAgentVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/createSnapshot", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        createSnapshotResponse createSnapshot(createSnapshotRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        deleteSnapshotResponse deleteSnapshot(deleteSnapshotRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getAgent", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAgentResponse getAgent(getAgentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getAgentAuth", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAgentAuthResponse getAgentAuth(getAgentAuthRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getTag", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getTagResponse getTag(getTagRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getErrorMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getErrorMessageResponse getErrorMessage(getErrorMessageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getModulePaths", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getModulePathsResponse getModulePaths(getModulePathsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getUserResponse getUser(getUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getUserById", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getUserByIdResponse getUserById(getUserByIdRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/getUsers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getUsersResponse getUsers(getUsersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/importSnapshot", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        importSnapshotResponse importSnapshot(importSnapshotRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/listSnapshots", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        listSnapshotsResponse listSnapshots(listSnapshotsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/loadSnapshot", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loadSnapshotResponse loadSnapshot(loadSnapshotRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/action/setUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        setUserResponse setUser(setUserRequest request);
}
}
