/*
 * Declares the WCF contract for reading and changing a user's profile values; each call names the
 * target username and ProfileProperty and carries the caller's ClientAuthentication.
 */
using System.ServiceModel;
using SolviRia.FinalBuilderServer.Management.Profiles;
using SolviRia.FinalBuilderServer.Management.Authentication;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
    [ServiceContract]
    public interface IProfileService
    {
        /// <summary>
        /// Declares only AuthenticationFault, so that fault is what a caller with rejected
        /// authentication receives from any of these four operations.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        bool HasValue(ClientAuthentication authentication, string username, ProfileProperty property);
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        string GetValue(ClientAuthentication authentication, string username, ProfileProperty property);
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        void SetValue(ClientAuthentication authentication, string username, ProfileProperty property, string value);
        [OperationContract]
        [FaultContract(typeof(AuthenticationFault))]
        void RemoveValue(ClientAuthentication authentication, string username, ProfileProperty property);
    }
}
