<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Default" Title="FinalBuilder Server - Status" %>
<%@ Register TagPrefix="uc" TagName="ProjectFilterControl" Src="~/UserControls/ucProjectFilterControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="UpdateNotifier" Src="~/UserControls/ucUpdateNotifier.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1><asp:Label ID="LabelHeading" runat="server" Text="Project Status" /></h1>
    <div id="DivUserMessage" runat="server" visible="false"></div>
    <uc:UpdateNotifier ID="UpdateNotifier" runat="server" />
    <div>
        <asp:HyperLink ID="HyperLinkDisplay" runat="server" Text="Display:" />
        View <asp:DropDownList ID="DropDownListView" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListView_SelectedIndexChanged" />
        Sort by <asp:DropDownList ID="DropDownListSortBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListSortBy_SelectedIndexChanged">
            <asp:ListItem Value="name" Text="Name" />
            <asp:ListItem Value="project_file" Text="Project File" />
            <asp:ListItem Value="status" Text="Status" />
            <asp:ListItem Value="last_run" Text="Last Run" />
            <asp:ListItem Value="last_run_desc" Text="Last Run (newest first)" />
        </asp:DropDownList>
        Filter <uc:ProjectFilterControl ID="ProjectFilterControl" runat="server" />
        Group by <asp:DropDownList ID="DropDownListGroupBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListGroupBy_SelectedIndexChanged" />
        <asp:ImageButton ID="imgRefresh" runat="server" ImageUrl="~/Images/Refresh.gif" AlternateText="Refresh" ToolTip="Refresh" />
        <asp:HyperLink ID="LinkRssFeed" runat="server" NavigateUrl="~/RSS.ashx" Text="RSS" />
    </div>
    <div>
        <fbs:SecureHyperLink ID="SecureHyperLinkAddProjectImage" runat="server" NavigateUrl="~/ProjectEdit.aspx" Permissions="CreateProjects"><asp:Image ID="ImageAddProject" runat="server" ImageUrl="~/Images/ProjectAdd.gif" /></fbs:SecureHyperLink>
        <fbs:SecureHyperLink ID="HyperLinkAddProject" runat="server" NavigateUrl="~/ProjectEdit.aspx" Text="Add Project" Permissions="CreateProjects" />
        <fbs:SecureHyperLink ID="SecureHyperLinkManageProjectFilesImage" runat="server" NavigateUrl="~/ManageProjectFiles.aspx" Permissions="UploadProjectFiles"><asp:Image ID="ImageManageProjectFiles" runat="server" ImageUrl="~/Images/ProjectFiles.gif" /></fbs:SecureHyperLink>
        <fbs:SecureHyperLink ID="HyperLinkManageProjectFiles" runat="server" NavigateUrl="~/ManageProjectFiles.aspx" Text="Manage Project Files" Permissions="UploadProjectFiles" />
    </div>
    <asp:Label ID="lblError" runat="server" Visible="false" ForeColor="Red" />
    <asp:UpdatePanel ID="UpdatePanelProjects" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblNoBuilds" runat="server" />
            <asp:PlaceHolder ID="PlaceHolderView" runat="server" />
            <asp:Timer ID="TimerProjects" runat="server" Interval="30000" OnTick="TimerProjects_Tick" />
            <asp:Timer ID="TimerRunOnce" runat="server" Interval="2000" OnTick="TimerRunOnce_Tick" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
