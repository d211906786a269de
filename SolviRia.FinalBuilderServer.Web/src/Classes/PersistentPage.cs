/*
 * A base page that can carry its view state and check-box states across a redirect. A page calls
 * SaveStateAndRedirect; when ASP.NET then saves page state, the state goes into the Cache or the
 * Session under a key built from the session ID and page path, and the response redirects. When a
 * later load reports IsRestoreStateLoad, DeterminePostBackMode treats the request as a postback,
 * so LoadPageStateFromPersistenceMedium returns the stored view state, and OnLoad reapplies the
 * saved check states.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management.Authentication;
using System.Web.Caching;


namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public abstract class PersistentPage : CommonPage
    {
        /// <summary>
        /// Derived pages decide when a request should restore stored state instead of starting
        /// fresh.
        /// </summary>
        protected abstract bool IsRestoreStateLoad { get; }

        /// <summary>
        /// Only records the target; the redirect happens later in SavePageStateToPersistenceMedium,
        /// so this must be called before the page saves its state in the current request.
        /// </summary>
        protected void SaveStateAndRedirect(string target)
        {
            //redirect is a bit of a hack to prevent session migration issues with session id changes after the redirect.
            Context.Items["RedirectPage"] = target;
        }

        /// <summary>
        /// When false, state goes into Session instead of the application Cache.
        /// </summary>
        protected virtual bool UseCache
        {
            get { return true; }
        }

        protected virtual TimeSpan CacheLifetime
        {
            // Absolute expiry for cached state, counted from the moment it is stored; it does not
            // apply to the Session path.
            get { return TimeSpan.FromDays(1); }
        }

        #region Persistence

        private object SavedViewState
        {
            get { return LoadCustom("ViewState"); }
            set { SaveCustom("ViewState", value); }
        }

        private object SavedCheckControls
        {
            get { return LoadCustom("CheckedControls"); }
            set { SaveCustom("CheckedControls", value); }
        }
        
        // Saves the custom object to the current user's cache under the specified prefix.
        private void SaveCustom(string prefix, object value)
        {
            if (UseCache)
            {
                if (value != null)
                {
                    // The key is prefix plus UniqueIdentifier: "ViewState" with session "abc" on
                    // "/Edit.aspx" gives "ViewState_abc_/Edit.aspx".
                    Cache.Insert(prefix + UniqueIdentifier, value, null, DateTime.UtcNow.Add(CacheLifetime), Cache.NoSlidingExpiration);
                }
                else
                {
                    // A null value removes the entry rather than being inserted, since
                    // Cache.Insert does not accept null.
                    Cache.Remove(prefix + UniqueIdentifier);
                }
            }
            else
            {
                Session[prefix + UniqueIdentifier] = value;
            }
        }

        // Loads a custom object from the current user's cache under the specified prefix.
        private object LoadCustom(string prefix)
        {
            if (UseCache)
            {
                return Cache[prefix + UniqueIdentifier];
            }
            else
            {
                return Session[prefix + UniqueIdentifier];
            }
        }

        string UniqueIdentifier
        {
            // The query string is not part of the key, so one page reached with different query
            // strings shares one stored state per session.
            get { return String.Format("_{0}_{1}", Session.SessionID, Request.Url.AbsolutePath); }
        }

        #endregion

        #region Overrides

        protected override NameValueCollection DeterminePostBackMode()
        {
            //hack: if the media type is not supporting view state, then determine post back mode by form variables.
            if (IsRestoreStateLoad && SavedViewState != null)
            {
                // Mono loads view state only for a request its own DeterminePostBackMode has seen.
                base.DeterminePostBackMode();
                // A non-null collection makes the page treat the request as a postback, which is
                // what leads ASP.NET to call LoadPageStateFromPersistenceMedium.
                return Request.Form;
            }
            else
            {
                return base.DeterminePostBackMode();
            }
        }

        protected override void SavePageStateToPersistenceMedium(object viewState)
        {
            //redirect code
            string target = Context.Items["RedirectPage"] as string;

            if (target != null)
            {
                this.Context.Items.Remove(target);
                SavedViewState = viewState;
                SavedCheckControls = CheckedControlList.FromPage(this.Page);
                // Response.Redirect(string) ends the response, so the page's rendered output is
                // not sent.
                Response.Redirect(target);
            }
            else
            {
                //save the view state
                SavedViewState = null;
                // A normal save discards any stored view state, so a later restore load cannot
                // pick up stale state.
                base.SavePageStateToPersistenceMedium(viewState);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //make all controls persistent
            MakePersistent(this.Page);
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            //restore checked controls
            if (IsRestoreStateLoad)
            {
                CheckedControlList ccl = SavedCheckControls as CheckedControlList;

                if (ccl != null)
                {
                    ccl.ApplyToPage(this.Page);
                    // Cleared after use so the check states are applied only once.
                    SavedCheckControls = null;
                }
            }

            // Applied before base.OnLoad so the page's own Load handlers see the restored check
            // states.
            base.OnLoad(e);
        }

        private void MakePersistent(Control aControl)
        {
            if (aControl is TextBox)
            {
                TextBox tb = (TextBox)aControl;
                // An empty TextChanged handler is attached because a TextBox keeps its text in
                // view state only when such a handler exists (or it is disabled or hidden), so the
                // text travels inside the stored view state.
                tb.TextChanged += DummyEvent;
            }
            else if (aControl is ListControl)
            {
                ListControl tb = (ListControl)aControl;
                // The same handler makes a ListControl keep its selection in view state.
                tb.TextChanged += DummyEvent;
            }

            // Mono: a grid's Controls read before its view state loads lays the old rows over a later DataBind.
            if (aControl is CompositeDataBoundControl)
                return;
            foreach (Control child in aControl.Controls)
            {
                MakePersistent(child);
            }
        }

        private void DummyEvent(object sender, EventArgs e)
        {
        }

        protected override object LoadPageStateFromPersistenceMedium()
        {
            if (IsRestoreStateLoad)
            {
                // The stored state is left in place here and is cleared only by the next normal
                // save.
                object state = SavedViewState;
                if (state != null)
                {
                    return state;
                }
            }

            return base.LoadPageStateFromPersistenceMedium();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Pairs of control ID and Checked value, collected depth-first from the page. IDs rather
        /// than client IDs are stored, so controls that share an ID in different containers all map
        /// back to the first match.
        /// </summary>
        private class CheckedControlList : List<KeyValuePair<string, bool>>
        {
            public static CheckedControlList FromPage(Page page)
            {
                CheckedControlList list = new CheckedControlList();
                list.AddRecursive(page);

                return list;
            }

            public void ApplyToPage(Page page)
            {
                foreach (KeyValuePair<string, bool> kvp in this)
                {
                    Control c = FindControlRecursive(page, kvp.Key);

                    if (c is CheckBox)
                    {
                        ((CheckBox)c).Checked = kvp.Value;
                    }
                    else if (c is RadioButton)
                    {
                        ((RadioButton)c).Checked = kvp.Value;
                    }
                }
            }

            private void AddRecursive(Control control)
            {
                if (control is CheckBox)
                {
                    this.Add(new KeyValuePair<string, bool>(control.ID, ((CheckBox)control).Checked));
                }
                else if (control is RadioButton)
                {
                    this.Add(new KeyValuePair<string, bool>(control.ID, ((RadioButton)control).Checked));
                }

                foreach (Control child in control.Controls)
                {
                    this.AddRecursive(child);
                }
            }
        }

        /// <summary>
        /// Searches depth-first from root and returns the first control whose ID equals id, or null
        /// when none matches.
        /// </summary>
        private static Control FindControlRecursive(Control root, string id)
        {
            if (root.ID == id)
            {
                return root;
            }

            foreach (Control cntrl in root.Controls)
            {
                Control tmpCntrl = FindControlRecursive(cntrl, id);

                if (tmpCntrl != null)
                {
                    return tmpCntrl;
                }
            }

            return null;
        }

        #endregion
    }
}
