<%@ Page Language="C#" MasterPageFile="~/MasterPage.Master" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.BuildLog" Title="FinalBuilder Server - Build Log" %>
<%@ Register TagPrefix="uc" TagName="LastBuildResults" Src="~/UserControls/ucLastBuildResultsControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ProjectDetails" Src="~/UserControls/ucProjectDetailsControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="BuildOverview" Src="~/UserControls/ucBuildOverviewControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ToolbarLinkButton" Src="~/UserControls/ucToolbarLinkButton.ascx" %>
<%@ Register TagPrefix="uc" TagName="DynamicBuildLog" Src="~/UserControls/ucDynamicBuildLog.ascx" %>
<%@ Register TagPrefix="uc" TagName="StaticBuildLog" Src="~/UserControls/ucStaticBuildLog.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <script type="text/javascript">
        function LoadUnitTests(targetId, url) {
            var request = new XMLHttpRequest();
            request.open('GET', url);
            request.onload = function () { document.getElementById(targetId).innerHTML = request.responseText; };
            request.send();
            return false;
        }
    </script>
    <h1><asp:ImageButton ID="ImageButtonBack" runat="server" ImageUrl="~/Images/Close.gif" AlternateText="Back" OnClick="ImageButtonBack_Click" /> Build Log</h1>
    <table class="buildStatus">
        <tr>
            <td><uc:LastBuildResults ID="UcLastBuildResultsControl1" runat="server" /></td>
            <td><uc:ProjectDetails ID="UcProjectDetailsControl1" runat="server" /></td>
        </tr>
    </table>
    <asp:Label ID="LabelError" runat="server" Visible="false" ForeColor="Red" />
    <ajaxToolkit:TabContainer ID="TabContainerBuildLog" runat="server">
        <ajaxToolkit:TabPanel ID="TabPanelOverview" runat="server" HeaderText="Overview">
            <uc:BuildOverview ID="BuildOverviewControl" runat="server" />
        </ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="TabPanelDynamicLog" runat="server" HeaderText="Log">
            <div class="toolbar">
                <uc:ToolbarLinkButton ID="ToolBarButtonFull" runat="server" Text="Full Log" ImageUrl="~/Images/BuildLog.bmp" />
                <uc:ToolbarLinkButton ID="ToolBarButtonErrors" runat="server" Text="Errors" ImageUrl="~/Images/errorAction.gif" />
                <uc:ToolbarLinkButton ID="ToolbarButtonIgnoredErrors" runat="server" Text="Ignored Errors" ImageUrl="~/Images/ignoredErrorAction.gif" />
                <uc:ToolbarLinkButton ID="ToolbarButtonRunning" runat="server" Text="Running" ImageUrl="~/Images/actionRunning.gif" />
                Find <asp:TextBox ID="TextBoxKeyword" runat="server" />
                <asp:ImageButton ID="ImageButtonFind" runat="server" ImageUrl="~/Images/Filter.gif" AlternateText="Find" OnClick="ImageButtonFind_Click" />
            </div>
            <uc:DynamicBuildLog ID="DynamicLogControl" runat="server" />
        </ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="TabPanelStaticLog" runat="server" HeaderText="Static Log">
            <asp:UpdatePanel ID="UpdatePanelStaticLog" runat="server">
                <ContentTemplate>
                    <asp:Button ID="ButtonLoadStaticLog" runat="server" Text="Load Log" OnClick="ButtonLoadStaticLog_Click" />
                    <asp:HyperLink ID="HyperlinkDownload" runat="server" Text="Download" Target="_blank" />
                    <uc:StaticBuildLog ID="StaticLogControl" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdateProgress ID="UpdateProgressLoadingStatic" runat="server" AssociatedUpdatePanelID="UpdatePanelStaticLog">
                <ProgressTemplate>Loading...</ProgressTemplate>
            </asp:UpdateProgress>
        </ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="TabPanelUnitTestResults" runat="server" HeaderText="Unit Tests">
            <asp:Repeater ID="RepeaterUnitTests" runat="server">
                <HeaderTemplate><table class="projects"><tr><th>Test run</th><th>Passed</th><th>Failed</th><th>Not run</th><th>Duration</th><th></th></tr></HeaderTemplate>
                <ItemTemplate>
                    <tr>
                        <td><%# HttpUtility.HtmlEncode((string)Eval("Name")) %></td>
                        <td><%# Eval("TotalPassed") %></td>
                        <td><%# Eval("TotalFailed") %></td>
                        <td><%# Eval("TotalNotRun") %></td>
                        <td><%# GetTestDuration(Container.DataItem) %></td>
                        <td>
                            <a href="#" onclick="return LoadUnitTests('tests<%# Eval("ActionID") %>', '<%# ResolveUrl("~/Services/FinalBuilderServerAjax.asmx") + "?method=GetUnitTestResults&projectName=" + HttpUtility.UrlEncode(ProjectName) + "&buildID=" + HttpUtility.UrlEncode(BuildID) + "&actionID=" + HttpUtility.UrlEncode((string)Eval("ActionID")) %>&resultFilter=true');">Passed</a>
                            <a href="#" onclick="return LoadUnitTests('tests<%# Eval("ActionID") %>', '<%# ResolveUrl("~/Services/FinalBuilderServerAjax.asmx") + "?method=GetUnitTestResults&projectName=" + HttpUtility.UrlEncode(ProjectName) + "&buildID=" + HttpUtility.UrlEncode(BuildID) + "&actionID=" + HttpUtility.UrlEncode((string)Eval("ActionID")) %>&resultFilter=false');">Failed</a>
                        </td>
                    </tr>
                    <tr><td colspan="6"><div id="tests<%# Eval("ActionID") %>"></div></td></tr>
                </ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater>
        </ajaxToolkit:TabPanel>
    </ajaxToolkit:TabContainer>
</asp:Content>
