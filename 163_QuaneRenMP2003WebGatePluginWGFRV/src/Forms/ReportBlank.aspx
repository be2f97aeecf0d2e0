<%@ Page Language="C#" MasterPageFile="~/Forms/Plugin.Master" AutoEventWireup="true" Inherits="QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms.ReportBlank" %>
<asp:Content ID="ContentMain" ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <p><asp:Label ID="labelCaption" runat="server" Font-Bold="true" /></p>
    <%-- No text between the panel's controls: the parameter controls Page_Load adds in their place get back, by index,
         the view state those had, and a text literal in between would be handed a control's state on the postback. --%>
    <asp:Panel ID="PanelParams" runat="server"><asp:Label ID="labelTemp10" runat="server" /><asp:TextBox ID="textBoxTemp10" runat="server" Visible="false" /><asp:Button ID="buttonTemp10" runat="server" Visible="false" /><asp:Label ID="labelTemp11" runat="server" /><asp:TextBox ID="textBoxTemp11" runat="server" Visible="false" /></asp:Panel>
    <p>
        <asp:Button ID="ButtonBack" runat="server" Text="Back" OnClick="ButtonBack_Click" />
        <asp:Button ID="ButtonGetReport" runat="server" Text="Get report" OnClick="ButtonGetReport_Click" />
    </p>
    <asp:Label ID="labelResult" runat="server" ForeColor="Red" Visible="false" />
</asp:Content>
