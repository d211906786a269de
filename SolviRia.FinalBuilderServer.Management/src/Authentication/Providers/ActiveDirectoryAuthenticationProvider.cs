using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices;

namespace SolviRia.FinalBuilderServer.Management.Authentication.Providers
{
    class ActiveDirectoryAuthenticationProvider : IAuthenticationProvider
    {
        #region IAuthenticationProvider Members

        public bool Authenticate(Users.User user, string password)
        {
            Users.ActiveDirectoryUser adUser = user as Users.ActiveDirectoryUser;
            if (adUser == null)
            {
                throw new ArgumentException("The specified user is not an active directory user");
            }
            string username = adUser.Domain + "\\" + adUser.Username;
            string path = "LDAP://" + adUser.Domain;

            DirectoryEntry dirEntry = new DirectoryEntry(path, username, password);

            try
            {
                // DirectoryEntry binds lazily; reading NativeObject forces the bind, so a bad
                // password surfaces here as an exception.
                object nativeObject = dirEntry.NativeObject;

                DirectorySearcher searcher = new DirectorySearcher(dirEntry);
                searcher.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(adUser.Username) + ")";
                searcher.PropertiesToLoad.Add("cn");
                // The search runs with the user's own credentials; finding no matching entry gives
                // false even though the bind succeeded.
                SearchResult result = searcher.FindOne();
                if (result == null)
                {
                    return false;
                }
            }
            catch (DirectoryServicesCOMException)
            {
                return false;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Returns every domain name in the current forest, plus the TrustedDomain setting when it
        /// is non-empty. If the forest cannot be read the whole result is null, while a failure
        /// reading the setting is ignored and the forest list is still returned.
        /// </summary>
        internal static string[] GetDomains()
        {
            List<string> domains = new List<string>();
            try
            {
                Forest forest = Forest.GetCurrentForest();
                for (int i = 0; i < forest.Domains.Count; i++)
                {
                    domains.Add(forest.Domains[i].Name);
                }
            }
            catch
            {
                return null;
            }
            try
            {
                string trustedDomain = ApplicationConfiguration.GetConfiguration<string>("TrustedDomain", null);
                if (!string.IsNullOrEmpty(trustedDomain))
                { 
                    domains.Add(trustedDomain);
                }
            }
            catch { }
            return domains.ToArray();
        }

        /// <summary>
        /// Callers pass searchString already escaped and it goes into the filter as is, which lets
        /// GetUsers append an unescaped * wildcard. Returns the sAMAccountName of each hit, an
        /// empty array when none match, or null on any error.
        /// </summary>
        private static string[] SearchDirectory(string domain, string searchString)
        {
            try
            {
                string path = string.Format("LDAP://{0}", domain);
                using (DirectoryEntry dirEntry = new DirectoryEntry(path))
                using (DirectorySearcher searcher = new DirectorySearcher(dirEntry,
                    string.Format("(&(objectClass=user)(objectCategory=person)(sAMAccountName={0}))", searchString),
                    new string[] { "sAMAccountName" }))
                using (SearchResultCollection results = searcher.FindAll())
                {
                    List<string> foundUsers = new List<string>(results.Count);
                    for (int i = 0; i < results.Count; i++)
                    {
                        string value;
                        if (TryGetPropertyValue(results[i], "sAMAccountName", out value))
                        {
                            foundUsers.Add(value);
                        }
                    }
                    return foundUsers.ToArray();
                }
            }
            catch
            { }
            return null;
        }

        internal static bool UserExists(string domain, string username)
        {
            // A null result (the search failed) and an empty one (no match) both give false.
            string[] users = SearchDirectory(domain, EscapeLdapFilterValue(username));
            return users != null && users.Length > 0;
        }

        internal static string[] GetUsers(string domain, string searchString)
        {
            // Escaping before appending * makes this a prefix search in which wildcards typed by
            // the caller stay literal; for example, j*o becomes j\2ao*.
            return SearchDirectory(domain, EscapeLdapFilterValue(searchString) + "*");
        }

        /// <summary>
        /// Builds a table with the keys Name, Email, Phone, Description and AccountDisabled, adding
        /// each only when the directory has a value; Phone takes telephoneNumber and falls back to
        /// mobile. An unknown user gives an empty table and any error gives null.
        /// </summary>
        internal static Hashtable GetUserInformation(string domain, string username)
        {
            try
            {
                string path = string.Format("LDAP://{0}", domain);
                DirectoryEntry dirEntry = new DirectoryEntry(path);
                DirectorySearcher searcher = new DirectorySearcher(dirEntry,
                    string.Format("(&(objectClass=user)(objectCategory=person)(sAMAccountName={0}))", EscapeLdapFilterValue(username)));
                SearchResult result = searcher.FindOne();

                Hashtable hash = new Hashtable(4);

                if (result != null)
                {
                    string value;
                    if (TryGetPropertyValue(result, "cn", out value))
                    {
                        hash.Add("Name", value);
                    }
                    if (TryGetPropertyValue(result, "mail", out value))
                    {
                        hash.Add("Email", value);
                    }
                    if (TryGetPropertyValue(result, "telephoneNumber", out value) || TryGetPropertyValue(result, "mobile", out value))
                    {
                        hash.Add("Phone", value);
                    }
                    if (TryGetPropertyValue(result, "description", out value))
                    {
                        hash.Add("Description", value);
                    }
                    if (TryGetPropertyValue(result, "userAccountControl", out value))
                    {
                        // userAccountControl comes back as a numeric string, which Enum.Parse
                        // accepts and turns into the flags value.
                        ActiveDirectoryUserFlags flags = (ActiveDirectoryUserFlags)Enum.Parse(typeof(ActiveDirectoryUserFlags), value);

                        if ((flags & ActiveDirectoryUserFlags.ADS_UF_ACCOUNTDISABLE) == ActiveDirectoryUserFlags.ADS_UF_ACCOUNTDISABLE)
                        {
                            // Only a disabled account adds this key; enabled accounts have no
                            // AccountDisabled entry at all.
                            hash.Add("AccountDisabled", true);
                        }
                    }
                }

                return hash;
            }
            catch
            { }
            return null;
        }

        private static bool TryGetPropertyValue(SearchResult result, string property, out string value)
        {
            value = null;
            if (result != null && result.Properties.Contains(property))
            {
                // Multi-valued attributes yield only their first value.
                value = result.Properties[property][0].ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the characters that have meaning in an LDAP search filter with backslash hex
        /// escapes; for example, a(b)* becomes a\28b\29\2a. Null or empty input comes back
        /// unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append("\\5c");
                        break;
                    case '*':
                        builder.Append("\\2a");
                        break;
                    case '(':
                        builder.Append("\\28");
                        break;
                    case ')':
                        builder.Append("\\29");
                        break;
                    case '\0':
                        builder.Append("\\00");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }
            return builder.ToString();
        }
    }
}
