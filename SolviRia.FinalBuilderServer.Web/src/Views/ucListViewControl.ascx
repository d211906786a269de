<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.Views.ucListViewControl" %>
<asp:GridView ID="GridViewProjects" runat="server" AutoGenerateColumns="false" CssClass="projects" GridLines="None"
    OnRowDataBound="GridViewProjects_RowDataBound" OnDataBound="GridViewProjects_DataBound">
    <Columns>
        <asp:TemplateField>
            <ItemTemplate><asp:Image ID="ImageStatus" runat="server" ImageUrl='<%# GetStatusImage(Container.DataItem) %>' /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Project">
            <ItemTemplate>
                <%# HttpUtility.HtmlEncode(Eval("Name")) %>
                <span id="spanTriggerError" runat="server" visible="false" style="color: Red">[Trigger error]</span>
                <span id="spanConfigError" runat="server" visible="false" style="color: Red">[Configuration error]</span>
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Status">
            <ItemTemplate>
                <asp:Label ID="LabelStatus" runat="server" Text='<%# GetStatusText(Container.DataItem) %>' ForeColor='<%# GetStatusColor(Container.DataItem) %>' />
                <asp:HyperLink ID="HyperLinkResponsibility" runat="server" Visible='<%# GetIsProjectFailure(Container.DataItem) %>' NavigateUrl='<%# GetResponsibilityLink(Container.DataItem) %>' Text='<%# GetResponsibilityText(Container.DataItem) %>' />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Started By">
            <ItemTemplate><%# HttpUtility.HtmlEncode(GetStartedBy(Container.DataItem)) %></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Last Run">
            <ItemTemplate><%# GetLastRunDate(Container.DataItem) %></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Elapsed">
            <ItemTemplate><%# GetElapsedTime(Container.DataItem) %></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="HyperLinkControl" runat="server" ImageUrl='<%# GetControlImage(Container.DataItem) %>' NavigateUrl='<%# GetControlUrl(Container.DataItem) %>' ToolTip='<%# GetControlToolTip(Container.DataItem) %>' Text='<%# GetControlToolTip(Container.DataItem) %>' />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="History">
            <ItemTemplate>
                <asp:Image ID="ImageBarSuccess" runat="server" ImageUrl="~/Images/BarSuccess.gif" Height="8" Width="0" BackColor="Green" /><asp:Image ID="ImageBarFailure" runat="server" ImageUrl="~/Images/BarFailure.gif" Height="8" Width="0" BackColor="Red" />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="HyperLinkLog" runat="server" Visible='<%# GetShowLogForAnonymous %>' ImageUrl="~/Images/View.gif" NavigateUrl='<%# GetProjectLogUrl(Container.DataItem) %>' ToolTip="View the Build Log" />
                <asp:HyperLink ID="HyperLinkHistory" runat="server" Visible='<%# GetShowLogForAnonymous %>' ImageUrl="~/Images/ProjectBuildHistory.gif" NavigateUrl='<%# GetProjectHistoryUrl(Container.DataItem) %>' ToolTip="View the Project's History" />
                <asp:HyperLink ID="HyperLinkRss" runat="server" ImageUrl="~/Images/Rss.gif" NavigateUrl='<%# GetProjectRSSUrl(Container.DataItem) %>' ToolTip="RSS feed" />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="HyperLinkEdit" runat="server" ImageUrl="~/Images/ProjectEdit.gif" NavigateUrl='<%# GetProjectEditUrl(Container.DataItem) %>' ToolTip="Edit the project" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
