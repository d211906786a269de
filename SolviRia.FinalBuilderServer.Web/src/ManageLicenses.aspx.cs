/*
 * Lists the installed licenses and lets the user remove user licenses, download license text and
 * upload a new license file. The grid is bound on the first request, and again after each removal.
 * Upload redirects back to this page so the grid shows the new license. Grid columns and the whole
 * page body are shown or hidden according to the signed-in user's license permissions.
 */
using System;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Web;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.SecureControls;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Licensing;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web
{
  public class ManageLicenses : CommonPage
  {
    protected SecurePanel SecurePanelManageLicenses;
    protected GridView GridViewLicenses;
    protected Panel PanelUploadLicense;
    protected FileUpload FileUploadLicense;
    protected Label LabelLicenseError;
    protected Button ButtonUploadLicense;
    protected Label LabelNotes;
    protected Button ButtonReturn;

    protected void Page_Load(object sender, EventArgs e)
    {
      // Binding happens only on the first request and only for users who may view licenses;
      // postbacks keep the grid rows from view state.
      if (!IsPostBack && IsAuthorized(Permission.ViewLicenses))
        BindLicenses();
    }

    private void BindLicenses()
    {
      GridViewLicenses.DataSource = Licenses.GetLicenses(GetAuthentication());
      GridViewLicenses.DataBind();
    }

    protected void GridViewLicenses_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
      {
        // The grid's data keys hold the license identifier at index 0 and the license type at
        // index 1, so the key order in the markup must match these indexes.
        LicenseIdentifier licenseIdentifier = GridViewLicenses.DataKeys[e.RowIndex].Values[0] as LicenseIdentifier;
        LicenseType licenseType = (LicenseType)GridViewLicenses.DataKeys[e.RowIndex].Values[1];
        // Only user licenses are removed; for any other type nothing is deleted and the grid is
        // simply rebound.
        if ((licenseIdentifier != null) && (licenseType == LicenseType.User))
          Licenses.RemoveUserLicense(GetAuthentication(), licenseIdentifier.ToString());
      }

      BindLicenses();
    }

    protected void ButtonUploadLicense_Click(object sender, EventArgs e)
    {
      if (!string.IsNullOrEmpty(FileUploadLicense.FileName))
      {
        try
        {
          // The uploaded bytes are decoded as UTF-8 text, and that text is the license data passed
          // to the server.
          string licenseData = Encoding.UTF8.GetString(FileUploadLicense.FileBytes);
          Licenses.AddLicense(licenseData);
          // Redirecting reloads the page as a first request, so Page_Load rebinds the grid with
          // the added license.
          Response.Redirect("~/ManageLicenses.aspx");
        }
        catch (System.ServiceModel.FaultException<SolviRia.FinalBuilderServer.Management.Remoting.LicenseFault> licenseFault)
        {
          // A license fault from the server is shown with its own message, while any other
          // exception gets the generic message below.
          LabelLicenseError.Text = string.Format("Error: {0}", licenseFault.Message);
          LabelLicenseError.Visible = true;
        }
        catch
        {
          LabelLicenseError.Text = "Error: The specified license is not valid";
          LabelLicenseError.Visible = true;
        }
      }
    }

    protected void GridViewLicenses_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      // Runs once per row, but it always sets the same value: the first column is visible only
      // with RemoveLicenses.
      GridViewLicenses.Columns[0].Visible = IsAuthorized(Permission.RemoveLicenses);
    }

    protected string GetExpirationDateText(object DataItem)
    {
      License license = DataItem as License;
      if (license != null)
      {
        // A missing date reads "Does not expire."; a future date prints as is; a past date gets a
        // suffix, for example "01/02/2020 00:00:00 - Expired".
        if (license.ExpirationDate == null)
          return "Does not expire.";
        if ((license.ExpirationDate != null) && !license.IsExpired(DateTime.Now))
          return license.ExpirationDate.ToString();
        else
          return string.Format("{0} - Expired", license.ExpirationDate.Value);
      }
      return string.Empty;
    }

    protected Color GetExpirationDateColor(object DataItem)
    {
      License license = DataItem as License;
      if (license != null)
      {
        // Red marks only a license that has a date and is expired now; no date or a future date
        // stays dark green.
        if ((license.ExpirationDate != null) && license.IsExpired(DateTime.Now))
          return Color.Red;
      }

      return Color.DarkGreen;
    }

    protected void GridViewLicenses_RowCommand(object sender, GridViewCommandEventArgs e)
    {
      if (string.Equals(e.CommandName, "Download", StringComparison.InvariantCultureIgnoreCase))
      {
        string licenseID = e.CommandArgument as string;
        if (licenseID != null)
        {
          // The license data is fetched with the caller's credentials and sent as a plain-text
          // attachment named after the identifier, such as "abc.license".
          string licenseData = Licenses.GetLicenseData(GetAuthentication(), licenseID);
          Response.ClearHeaders();
          Response.ContentType = "text/plain";
          Response.AddHeader("Content-Length", licenseData.Length.ToString());
          Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0}.license; size={1}", licenseID.ToString(), licenseData.Length));
          Response.Flush();
          Response.Write(licenseData);
          Response.Flush();
          // Ending the response stops the page from rendering its normal HTML after the file text.
          Response.End();
        }
      }
    }

    protected void GridViewLicenses_DataBound(object sender, EventArgs e)
    {
      // DataBound fires once after the whole grid binds; the second column is shown only with
      // DownloadLicenses.
      GridViewLicenses.Columns[1].Visible = IsAuthorized(Permission.DownloadLicenses);
    }

    protected void ButtonReturn_Click(object sender, EventArgs e)
    {
      Response.Redirect("~/AdministrationDefault.aspx", true);
    }
  }
}
