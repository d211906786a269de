/*
 * Names the single-bit flags that describe an Active Directory account's state, so several can be
 * combined in one value with bitwise OR and tested with bitwise AND.
 */
using System;

namespace SolviRia.FinalBuilderServer.Management.Authentication.Providers
{
    /// <summary>
    /// Enumerates the set of flags that can be used to determine the
    /// state / nature of an active directory user.
    /// </summary>
    [Flags()]
    public enum ActiveDirectoryUserFlags
    {
        ADS_UF_SCRIPT = 0x1,

        /// <summary>
        /// Other bits are usually set alongside this one, so test it with (flags &amp;
        /// ADS_UF_ACCOUNTDISABLE) != 0 rather than with equality.
        /// </summary>
        ADS_UF_ACCOUNTDISABLE = 0x2,

        ADS_UF_HOMEDIR_REQUIRED = 0x8,

        ADS_UF_LOCKOUT = 0x10,

        ADS_UF_PASSWD_NOTREQD = 0x20,

        ADS_UF_PASSWD_CANT_CHANGE = 0x40,
        ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED = 0x80,

        ADS_UF_TEMP_DUPLICATE_ACCOUNT = 0x100,

        /// <summary>
        /// A normal account with no other flags has the value 0x200; the same account disabled has
        /// 0x200 | 0x2 = 0x202.
        /// </summary>
        ADS_UF_NORMAL_ACCOUNT = 0x200,

        ADS_UF_INTERDOMAIN_TRUST_ACCOUNT = 0x800,

        ADS_UF_WORKSTATION_TRUST_ACCOUNT = 0x1000,

        ADS_UF_SERVER_TRUST_ACCOUNT = 0x2000,

        ADS_UF_DONT_EXPIRE_PASSWD = 0x10000,

        ADS_UF_MNS_LOGON_ACCOUNT = 0x20000,

        ADS_UF_SMARTCARD_REQUIRED = 0x40000,

        ADS_UF_TRUSTED_FOR_DELEGATION = 0x80000,

        ADS_UF_NOT_DELEGATED = 0x100000,

        ADS_UF_USE_DES_KEY_ONLY = 0x200000,

        ADS_UF_DONT_REQUIRE_PREAUTH = 0x400000,

        ADS_UF_PASSWORD_EXPIRED = 0x800000,

        ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION = 0x1000000
    }
}
