<%@ Page Language="C#" MasterPageFile="~/Forms/Plugin.Master" AutoEventWireup="true" Inherits="QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms.ReportList" %>
<asp:Content ID="ContentMain" ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <asp:Label ID="Label1" runat="server" Font-Bold="true" Text="Reports" />
    <asp:TreeView ID="treeViewReports" runat="server" ShowLines="true" />
    <asp:Label ID="labelResult" runat="server" ForeColor="Red" Visible="false" />
    <p><asp:Button ID="ButtonLogOut" runat="server" Text="Log out" OnClick="ButtonLogOut_Click" /></p>
</asp:Content>
