// Message classes of the CS_Admin SOAP service, in the shape the service-reference generator gives them
// (the wrapper methods in no client set and read exactly these members).
namespace ZenreTix.MailLink.Client.CS_Admin {
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using S = System.Xml.Schema.XmlSchemaForm;

    using static ZenreTix.MailLink.Client.CS_Admin.MessageNamespace;

    static class MessageNamespace { public const string M = "http://tempuri.org/message/"; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="checkAgentVersion", WrapperNamespace=M, IsWrapped=true)]
    public partial class checkAgentVersionRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="checkAgentVersionResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class checkAgentVersionResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="createSnapshot", WrapperNamespace=M, IsWrapped=true)]
    public partial class createSnapshotRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="createSnapshotResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class createSnapshotResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="deleteSnapshot", WrapperNamespace=M, IsWrapped=true)]
    public partial class deleteSnapshotRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="deleteSnapshotResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class deleteSnapshotResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAgent", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAgentRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAgentResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAgentResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAgentAuth", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAgentAuthRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAgentAuthResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAgentAuthResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getTag", WrapperNamespace=M, IsWrapped=true)]
    public partial class getTagRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getTagResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getTagResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getErrorMessage", WrapperNamespace=M, IsWrapped=true)]
    public partial class getErrorMessageRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getErrorMessageResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getErrorMessageResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getModulePaths", WrapperNamespace=M, IsWrapped=true)]
    public partial class getModulePathsRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getModulePathsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getModulePathsResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUser", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUserResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUserById", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserByIdRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUserByIdResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserByIdResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUsers", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUsersRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUsersResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUsersResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="importSnapshot", WrapperNamespace=M, IsWrapped=true)]
    public partial class importSnapshotRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="importSnapshotResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class importSnapshotResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="listSnapshots", WrapperNamespace=M, IsWrapped=true)]
    public partial class listSnapshotsRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="listSnapshotsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class listSnapshotsResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="loadSnapshot", WrapperNamespace=M, IsWrapped=true)]
    public partial class loadSnapshotRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="loadSnapshotResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class loadSnapshotResponse {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setUser", WrapperNamespace=M, IsWrapped=true)]
    public partial class setUserRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setUserResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class setUserResponse {
    }
}
