<%@ Page Language="C#" MasterPageFile="~/Forms/Plugin.Master" AutoEventWireup="true" Inherits="QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms.LicenseDenyForm" %>
<asp:Content ID="ContentMain" ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <div style="color: Red; font-weight: bold;"><asp:Literal ID="labelCaption" runat="server" /></div>
</asp:Content>
