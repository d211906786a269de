<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ManageLicenses" Title="FinalBuilder Server - Licenses" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Licenses</h1>
    <fbs:SecurePanel ID="SecurePanelManageLicenses" runat="server" Permissions="ViewLicenses">
        <asp:GridView ID="GridViewLicenses" runat="server" AutoGenerateColumns="false" DataKeyNames="LicenseId,Type" CssClass="projects" EmptyDataText="No licenses have been uploaded."
            OnRowDeleting="GridViewLicenses_RowDeleting" OnRowCommand="GridViewLicenses_RowCommand" OnRowDataBound="GridViewLicenses_RowDataBound" OnDataBound="GridViewLicenses_DataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:ImageButton ID="ImageButtonDelete" runat="server" CommandName="Delete" ImageUrl="~/Images/Delete.gif" AlternateText="Remove" ToolTip="Remove the license" OnClientClick="return confirm('Remove this license?');" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate><asp:LinkButton ID="LinkButtonDownload" runat="server" CommandName="Download" CommandArgument='<%# Eval("LicenseId").ToString() %>' Text="Download" /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="Licensee" DataField="LicenseeName" />
                <asp:BoundField HeaderText="Description" DataField="LicenseeDescription" />
                <asp:BoundField HeaderText="Product" DataField="Product" />
                <asp:BoundField HeaderText="Type" DataField="Type" />
                <asp:BoundField HeaderText="Users" DataField="Quantity" />
                <asp:TemplateField HeaderText="Expires">
                    <ItemTemplate><asp:Label ID="LabelExpires" runat="server" Text='<%# GetExpirationDateText(Container.DataItem) %>' ForeColor='<%# GetExpirationDateColor(Container.DataItem) %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </fbs:SecurePanel>
    <asp:Panel ID="PanelUploadLicense" runat="server">
        <h2>Upload a License</h2>
        <asp:FileUpload ID="FileUploadLicense" runat="server" />
        <asp:Button ID="ButtonUploadLicense" runat="server" Text="Upload" OnClick="ButtonUploadLicense_Click" />
        <asp:Label ID="LabelLicenseError" runat="server" ForeColor="Red" Visible="false" />
    </asp:Panel>
    <h3><asp:Label ID="LabelNotes" runat="server" Text="Notes:" /></h3>
    <ul>
        <li>Each user license allows further users to be active.</li>
        <li>A license file is checked against its signature when it is uploaded; a changed or expired license is refused.</li>
    </ul>
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" OnClick="ButtonReturn_Click" />
</asp:Content>
