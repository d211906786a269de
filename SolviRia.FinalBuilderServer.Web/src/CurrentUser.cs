/*
 * Keeps the signed-in user's UserDef in ASP.NET session state under one shared key, so the login,
 * options and admin checks on every page read and replace the same object. When nothing is stored,
 * the readers give null, an empty name or false.
 */
using System.Web.UI;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web
{

    public class CurrentUser
    {
        public const string UserDefSessionKey = @"UserDef";

        public static void UserLoggedIn(Page page, UserDef user)
        {
            // Session.Add overwrites an item that already has this key, so a later login or
            // options save replaces the stored user.
            page.Session.Add(UserDefSessionKey, user);
        }

        public static UserDef GetUserDef(Page page)
        {
            return (UserDef)page.Session[UserDefSessionKey];
        }

        public static string GetUserName(Page page)
        {
            UserDef user = GetUserDef(page);
            if (user != null)
                return user.UserName; 
            else
                return "";
        }

        public static bool GetIsAdmin(Page page)
        {
            UserDef user = GetUserDef(page);
            return ((user != null) && (user.IsAdmin));
        }

        public static void ClearUserInfo(Page page)
        {
            page.Session.Remove(UserDefSessionKey); 
        }
    }
}
