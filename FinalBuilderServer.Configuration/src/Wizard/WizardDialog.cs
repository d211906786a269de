/*
 * Windows Forms wizard that shows one IWizardPage at a time, in ascending order of the keys passed
 * to AddPage. The page currently in panelPage is the wizard's only position state; IsFirstPage,
 * IsLastPage and navigation all find it by its index in the sorted list. Next validates the
 * current page, calls OnPageHide, then moves to the next page whose ShouldSkip returns false,
 * closing with OK when none remains or when Finish is pressed on the final page. All pages share
 * one WizardData, readable through Data after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Wizard
{
    public partial class WizardDialog : Form
    {
        /// <summary>
        /// Pages keyed by their order; SortedList keeps keys ascending, so Values[i] is the page at
        /// position i.
        /// </summary>
        private SortedList<int, IWizardPage> _pages;
        private string _cancelMessage = "Are you sure you want to cancel the wizard?";
        private WizardData _data;

        public WizardDialog()
        {
            _pages = new SortedList<int, IWizardPage>();
            _data = new WizardData();
            InitializeComponent();
        }

        public WizardData Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        public string CancelMessage
        {
            get
            {
                return _cancelMessage;
            }
            set
            {
                _cancelMessage = value;
            }
        }

        public string Title
        {
            get
            {
                return this.Text;
            }
            set 
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// At least one page must be added before the form is shown, because the first sorted page
        /// is taken without a check.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
 	        base.OnShown(e);
            IWizardPage page = _pages.Values[0];
            UpdatePage(page);
        }

        private void UpdatePage(IWizardPage page)
        {
            // The page must be in the panel before UpdateButtons runs, since IsFirstPage and
            // IsLastPage read CurrentPage from panelPage.
            panelPage.Controls.Clear();
            panelPage.Controls.Add((Control)page);
            page.OnPageShow(this.Data);
            UpdateButtons(_pages.IndexOfValue(page));
            UpdateHeading(page.PageName, page.PageDescription);
        }

        /// <summary>
        /// Works from IsFirstPage and IsLastPage rather than pageIndex. A single page gets Finish
        /// with Back disabled; with three pages, position 0 shows Next with Back off, position 1
        /// Next with Back on, position 2 Finish with Back on.
        /// </summary>
        private void UpdateButtons(int pageIndex)
        {
            if (IsFirstPage && IsLastPage)
            {
                buttonBack.Enabled = false;
                buttonNext.Text = "Finish";
                buttonNext.Enabled = true;
                return;
            }

            if (IsFirstPage)
            {
                buttonBack.Enabled = false;
                buttonNext.Enabled = true;
                buttonNext.Text = "&Next";
                return;
            }

            if (IsLastPage)
            {
                buttonBack.Enabled = true;
                buttonNext.Enabled = true;
                buttonNext.Text = "Finish";
                return;
            }

            buttonBack.Enabled = true;
            buttonNext.Enabled = true;
            buttonNext.Text = "&Next";
        }

        private void UpdateHeading(string title, string description)
        {
            labelPageTitle.Text = title;
            labelPageDescription.Text = description;
        }

        /// <summary>
        /// Pages before the last go through Next; on the last sorted page the dialog closes with OK
        /// at once.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            if (!IsLastPage)
            {
                Next();
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            if (!IsFirstPage)
                Back();
        }

        private bool IsFirstPage
        {
            get 
            {
                // Positions come from the sorted list, not from ShouldSkip, so when the final page
                // will be skipped its predecessor still shows Next, and Next then closes the
                // dialog.
                return _pages.IndexOfValue(CurrentPage) == 0;
            }
        }

        private bool IsLastPage
        {
            get 
            {
                return _pages.IndexOfValue(CurrentPage) == _pages.Count - 1;
            }
        }

        private int CurrentPageIndex
        {
            get 
            {
                return _pages.IndexOfValue(CurrentPage);
            }
        }

        /// <summary>
        /// Initialise runs before the insert; SortedList.Add throws ArgumentException when order is
        /// already used.
        /// </summary>
        public void AddPage(int order, IWizardPage page)
        {
            page.Initialise(this);
            _pages.Add(order, page);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(_cancelMessage, "Cancel Wizard?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// Validation errors keep the user on the current page; otherwise OnPageHide lets the page
        /// store its values in Data before later pages are asked whether to skip.
        /// </summary>
        private void Next()
        {
            if (ValidatePage(CurrentPage))
            {
                CurrentPage.OnPageHide(Data);

                IWizardPage nextPage = FindNextPage(CurrentPage);
                if (nextPage != null)
                    UpdatePage(nextPage);
                else
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        /// <summary>
        /// Hides the current page without validating it and returns to the nearest earlier page
        /// that is not skipped.
        /// </summary>
        private void Back()
        {
            CurrentPage.OnPageHide(Data);

            IWizardPage page = FindLastPage(CurrentPage);
            if (page != null)
            {
                UpdatePage(page);
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Null before the first page is shown; otherwise the panel's only child, since UpdatePage
        /// clears the panel before adding a page.
        /// </summary>
        private IWizardPage CurrentPage
        {
            get
            {
                if (panelPage.Controls.Count > 0)
                    return panelPage.Controls[0] as IWizardPage;

                return null;
            }
        }

        /// <summary>
        /// Example: with pages at positions 0 to 3 and position 2 skipped, calling from position 1
        /// returns position 3, and from position 3 returns null.
        /// </summary>
        private IWizardPage FindNextPage(IWizardPage currentPage)
        {
            int iCurrentIndex = _pages.IndexOfValue(currentPage);

            for (int i = iCurrentIndex + 1; i < _pages.Count; i++)
            {
                if (!_pages.Values[i].ShouldSkip(Data))
                {
                    return _pages.Values[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of FindNextPage, scanning backwards from the position before the current page.
        /// </summary>
        private IWizardPage FindLastPage(IWizardPage currentPage)
        {
            int currentPageIndex = _pages.IndexOfValue(currentPage);
            for (int i = currentPageIndex - 1; i >= 0; i --)
            {
                if (!_pages.Values[i].ShouldSkip(Data))
                {
                    return _pages.Values[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when the page reports no errors; otherwise shows them all in one warning
        /// box and returns false.
        /// </summary>
        private bool ValidatePage(IWizardPage page)
        {
            List<string> validationErrors = new List<string>();
            page.ValidateValues(validationErrors);
            if (validationErrors.Count > 0)
            {
                StringBuilder sb = new StringBuilder("Can't not proceed to the next page until the following validation errors are resolved.");
                sb.AppendLine();
                foreach (string error in validationErrors)
                {
                    // Puts a line break before and after each entry, so an error "Path required"
                    // becomes a new line, " - Path required", then another line break.
                    sb.AppendFormat("{1} - {0}{1}", error, Environment.NewLine);
                }

                MessageBox.Show(sb.ToString(), "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }
    }
}
