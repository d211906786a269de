<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ManageProjectFiles" Title="FinalBuilder Server - Project Files" %>
<%@ Register TagPrefix="uc" TagName="FileBrowser" Src="~/UserControls/ucFileBrowser.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Project Files</h1>
    <asp:HiddenField ID="HiddenFieldProjectFiles" runat="server" />
    <asp:GridView ID="GridViewProjectFiles" runat="server" AutoGenerateColumns="false" DataKeyNames="FileName" EmptyDataText="No project files." OnRowDataBound="GridViewProjectFiles_RowDataBound" OnRowCommand="GridViewProjectFiles_RowCommand" OnRowDeleting="GridViewProjectFiles_RowDeleting">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="LinkButtonDelete" runat="server" CommandName="Delete" Text="Delete" CausesValidation="false" OnClientClick='<%# GetDeleteAlertText(Container.DataItem) %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="LinkButtonDownload" runat="server" CommandName="Download" CommandArgument='<%# Eval("FileName") %>' Text="Download" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Project file"><ItemTemplate><%# HttpUtility.HtmlEncode(FormatProjectFilename(Container.DataItem)) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Notes"><ItemTemplate>
                <details><summary><asp:Image ID="ImageNotes" runat="server" ImageUrl='<%# GetProjectInformationImage(Container.DataItem) %>' Enabled='<%# IsProjectInformationEnabled(Container.DataItem) %>' ToolTip='<%# GetProjectInformationToolTip(Container.DataItem) %>' /></summary>
                <b><%# HttpUtility.HtmlEncode(GetNotesTitle(Container.DataItem)) %></b><%# GetProjectNotes(Container.DataItem) %></details>
            </ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Used by"><ItemTemplate><asp:PlaceHolder ID="PlaceHolderProjects" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="lblError" runat="server" ForeColor="Red" EnableViewState="false" />
    <fbs:SecurePanel ID="SecurePanelUploadProjectFile" runat="server" Permissions="UploadProjectFiles">
        <h2>Add a project file</h2>
        <asp:RadioButtonList ID="RadioButtonListMethod" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="RadioButtonListMethod_SelectedIndexChanged">
            <asp:ListItem Value="0" Text="Upload a file" Selected="True" />
            <asp:ListItem Value="1" Text="Use a file on the server" />
        </asp:RadioButtonList>
        <asp:Panel ID="PanelUploadProjectFile" runat="server">
            <asp:FileUpload ID="FileUploadProjectFile" runat="server" />
            <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
            <asp:Label ID="LabelUploadError" runat="server" ForeColor="Red" Visible="false" EnableViewState="false" />
            <div>Uploaded files are kept in <asp:Label ID="LabelUploadedProjectsLocation" runat="server" /> on the server.</div>
        </asp:Panel>
        <asp:Panel ID="PanelSpecifyProjectFilePath" runat="server" Visible="false">
            <uc:FileBrowser ID="FileBrowserProjectFile" runat="server" />
            <asp:Button ID="ButtonAddProjectFile" runat="server" Text="Add" OnClick="ButtonAddProjectFile_Click" />
            <asp:Label ID="LabelPathError" runat="server" ForeColor="Red" Visible="false" />
        </asp:Panel>
    </fbs:SecurePanel>
    <asp:Button ID="ButtonOK" runat="server" Text="OK" OnClick="ButtonOK_Click" />
</asp:Content>
