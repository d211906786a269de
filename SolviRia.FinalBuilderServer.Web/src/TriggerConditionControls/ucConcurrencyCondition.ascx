<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerConditionControls.ucConcurrencyCondition" %>
<asp:Label ID="LabelProjects" runat="server" Text="The build waits while these projects run:" />
<asp:Panel ID="PanelProjects" runat="server">
    <input type="radio" id="RadioButtonAllProjects" runat="server" name="Projects" checked="true" /> <asp:Label ID="LabelRadioButtonAllProjects" runat="server" Text="Any project" /><br />
    <input type="radio" id="RadioButtonSelectedProjects" runat="server" name="Projects" /> <asp:Label ID="LabelRadioButtonSelectedProjects" runat="server" Text="These projects:" />
    <div id="DivProjects" runat="server" style="display: none">
        <asp:ListBox ID="ListBoxProjects" runat="server" SelectionMode="Multiple" DataTextField="Name" DataValueField="ProjectID" />
        <asp:Label ID="LabelProjectHint" runat="server" CssClass="hint" Text="Hold Ctrl to choose several." />
    </div>
</asp:Panel>
