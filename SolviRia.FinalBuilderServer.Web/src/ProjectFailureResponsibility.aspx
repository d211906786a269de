<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.ProjectFailureResponsibility" Title="FinalBuilder Server - Failure Responsibility" %>
<%@ Register TagPrefix="uc" TagName="ResponsibilityDetails" Src="~/UserControls/ucProjectFailureResponsibilityDetails.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Failure Responsibility</h1>
    <uc:ResponsibilityDetails ID="FailureDetails" runat="server" />
    <asp:Panel ID="PanelRemoveResponsibility" runat="server">
        <asp:Image ID="ImageRemoveResponsibility" runat="server" ImageUrl="~/Images/NoResponsibleUser.gif" />
        <asp:LinkButton ID="LinkButtonRemoveResponsiblity" runat="server" Text="Remove the responsibility" CausesValidation="false" OnClick="LinkButtonRemoveResponsiblity_Click" />
    </asp:Panel>
    <fbs:SecurePanel ID="SecurePanelResponsibilty" runat="server" Permissions="TakeResponsibilityForFailedProject">
        <asp:Panel ID="PanelTakeResponsibility" runat="server">You can take the responsibility for this failure from the project's status.</asp:Panel>
        <asp:Panel ID="PanelSetResponsibility" runat="server">
            <h2><asp:Label ID="LabelSetResponsibleUser" runat="server" Text="Set Responsible User" /></h2>
            User <asp:DropDownList ID="DropDownListUsers" runat="server" DataTextField="Username" DataValueField="Username" /><br />
            Comment<br /><asp:TextBox ID="TextBoxComment" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /><br />
            <asp:Button ID="ButtonSet" runat="server" Text="Set" OnClick="ButtonSet_Click" />
        </asp:Panel>
    </fbs:SecurePanel>
    <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="ButtonCancel_Click" />
</asp:Content>
