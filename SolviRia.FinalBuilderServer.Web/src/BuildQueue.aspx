<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.BuildQueue" Title="FinalBuilder Server - Build Queue" %>
<%@ Register TagPrefix="uc" TagName="BuildQueueItem" Src="~/UserControls/ucBuildQueueItem.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <h1>Build Queue <asp:ImageButton ID="ImageButtonRefresh" runat="server" ImageUrl="~/Images/Refresh.gif" AlternateText="Refresh" OnClick="ImageButtonRefresh_Click" /></h1>
    <fbs:SecureLinkButton runat="server" Permissions="ClearBuildQueue" Text="Clear the queue" OnClick="LinkButtonClear_Click" />
    <asp:UpdatePanel ID="UpdatePanelProjects" runat="server">
        <ContentTemplate>
            <asp:Repeater ID="RepeaterQueued" runat="server">
                <HeaderTemplate><table class="projects"><tr><th>Starts in</th><th>Project</th><th>Queued</th><th></th></tr></HeaderTemplate>
                <ItemTemplate><uc:BuildQueueItem runat="server" Item='<%# Container.DataItem %>' ItemColor='<%# GetItemColor(Container.DataItem) %>' /></ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater>
            <div id="DivNoBuilds" runat="server">No builds are queued.</div>
            <asp:Timer ID="TimerProjects" runat="server" Interval="10000" OnTick="TimerProjects_Tick" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="ButtonReturn" runat="server" Text="Return" OnClick="ButtonReturn_Click" />
</asp:Content>
