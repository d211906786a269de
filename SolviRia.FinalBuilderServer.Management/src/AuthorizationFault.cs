/*
 * Data contract describing an authorization failure, carrying the user name and the permissions
 * the operation required as serialized data members.
 */
using System.Runtime.Serialization;

namespace SolviRia.FinalBuilderServer.Management
{
    [DataContract]
    public class AuthorizationFault
    {
        public AuthorizationFault(string userName, Roles.Permission[] permissions)
        {
            this.UserName = userName;
            this.RequiredPermissions = permissions;
        }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public Roles.Permission[] RequiredPermissions { get; set; }
    }
}
