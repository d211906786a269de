/*
 * Keeps the chosen project filter, and the comparison value for filters that need one, in Session
 * so the choice lasts across pages. Two dropdowns show the choice. InitialiseFilters syncs Session
 * and the dropdowns: on a first load it fills and selects from Session, defaulting to "All", and
 * on a postback it copies the posted selections into Session. It then rebinds the value list from
 * all projects. GetFilterWithData builds its result from the Session copies, so it reflects a new
 * selection only after InitialiseFilters has run in that request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
  
    public class ucProjectFilterControl : CommonUserControl
    {
        #region Session Keys
        /// <summary>
        /// Session keys for the current filter and the current comparison value.
        /// </summary>
        private const string FilterKey = "FilterKey";
        private const string ComparableValueKey = "ComparableValueKey";
        #endregion 

        protected DropDownList DropDownListFilters;
        protected DropDownList DropDownListComparableValue;


        #region Public Events
        /// <summary>
        /// The event handler for FilterChanged Events.
        /// </summary>
        public event EventHandler<ProjectFilterChangedEventArgs> SelectionChanged;
        #endregion


        #region Public Methods

        public void InitialiseFilters()
        {
            if (!IsPostBack)
            {
                LoadFilters();
            } else
            {
                // On a postback the dropdowns hold the user's posted choice, so Session is updated
                // from them.
                CurrentFilter = SelectedFilter;

                if(SelectedFilter is IComparableProjectFilter)
                {
                    CurrentComparableValue = SelectedComparableValue;
                } else
                {
                    // Filters without a comparison value clear any value left over from an earlier
                    // filter.
                    CurrentComparableValue = null;
                }
            }
            LoadComparableValues();
        }
        /// <summary>
        /// Load the filters into the dropdown control
        /// </summary>
        private void LoadFilters()
        {
            //set the filter datasource from our internal collection...
            DropDownListFilters.DataSource = ProjectFilterManager.Filters;

            DropDownListFilters.DataBind();

            if (CurrentFilter == null)
            {
                // With no filter yet in Session, the "All" entry becomes the default.
                CurrentFilter = ProjectFilterManager.Filters["All"];
            }


            SelectedFilter = CurrentFilter;

        }


        /// <summary>
        /// Load the comparable filters into the dropdown control
        /// </summary>
        private void LoadComparableValues()
        {
            if (SelectedFilter is IComparableProjectFilter)
            {
                IComparableProjectFilter selectedComparableFilter = SelectedFilter as IComparableProjectFilter;

                DropDownListComparableValue.Visible = true;
                // The value list is rebuilt on every call from all projects visible to the current
                // token.
                DropDownListComparableValue.DataSource = selectedComparableFilter.GetValues(CommonPage.GetAllProjects(CommonPage.AuthenticationToken));
                DropDownListComparableValue.DataBind();
                // The stored value is kept only if it still appears, by text, in the rebuilt list.
                // Otherwise Session takes the dropdown's own selection, which is the first item,
                // or an empty string if the list is empty.
                if (!string.IsNullOrEmpty(CurrentComparableValue) && DropDownListComparableValue.Items.IndexOf(DropDownListComparableValue.Items.FindByText(CurrentComparableValue)) > -1 )
                {
					
                    //bind it...
                    SelectedComparableValue = CurrentComparableValue;
                } else
                {
                    CurrentComparableValue = SelectedComparableValue;
                }
            } else
            {
                DropDownListComparableValue.DataSource = null;
                DropDownListComparableValue.Visible = false;
                CurrentComparableValue = null;
            }

        }
        #endregion


        #region Private Methods
        protected void OnSelectionChanged(IProjectFilter filter)
        {
            if (SelectionChanged != null)
            {
                // Raised only when the comparison value dropdown changes; it passes the filter
                // selected in the filter dropdown.
                SelectionChanged(this, new ProjectFilterChangedEventArgs(filter));
            }
        }
        #endregion


        #region Public Properties
        /// <summary>
        /// Get or Set the currently selected filter.
        /// </summary>
        private IProjectFilter SelectedFilter
        {
            get { return ProjectFilterManager.Filters[DropDownListFilters.SelectedValue]; }
            // Looks up the item whose value equals the filter's Name; if there is none, the index
            // is -1, which clears the selection.
            set { DropDownListFilters.SelectedIndex = DropDownListFilters.Items.IndexOf(DropDownListFilters.Items.FindByValue(value.Name)); }
        }


        /// <summary>
        /// Get the currently selected filter
        /// </summary>
        public IProjectFilter CurrentFilter
        {
            get
            {
                return Session[FilterKey] as IProjectFilter;
            }
            set
            {
                Session[FilterKey] = value;
            }
        }



        /// <summary>
        /// Get or Set the currently selectedcomparable value for a comparable project
        /// </summary>
        private string SelectedComparableValue
        {
            get
            {
                return DropDownListComparableValue.SelectedValue;
            }
            set
            {
                //set the selected value to the value passed in 
                DropDownListComparableValue.SelectedIndex = DropDownListComparableValue.Items.IndexOf(DropDownListComparableValue.Items.FindByText(value));
            }
        }

        /// <summary>
        /// Get the currently selected comparable value
        /// </summary>
        private string CurrentComparableValue
        {
            get { return Session[ComparableValueKey] as string ; }
            set { Session[ComparableValueKey] = value;  }
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Return the projectfilter and associated data required
        /// </summary>
        /// <returns>IProjectFilter ins</returns>
        public IProjectFilter GetFilterWithData()
        {
            //if we have a comparable (that requirements some data)
            if (CurrentFilter is IComparableProjectFilter)
			{
                IComparableProjectFilter comparable = CurrentFilter as IComparableProjectFilter;
                // Copies the Session value into the filter object itself before returning it.
                comparable.ComparableValue = CurrentComparableValue;
                return comparable;
			} else
            {
                return CurrentFilter;
            }

        }
        #endregion


        #region Event handling Methods


        protected void DropDownListComparableValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectionChanged(SelectedFilter);
        }
        #endregion

    }

}
