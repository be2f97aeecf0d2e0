<%@ Page Language="C#" MasterPageFile="~/Forms/Plugin.Master" AutoEventWireup="true" Inherits="QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms.AuthorizationForm" %>
<asp:Content ID="ContentMain" ContentPlaceHolderID="ContentPlaceHolderMain" runat="server">
    <table>
        <tr>
            <td><asp:Label ID="UserNameLabel" runat="server" AssociatedControlID="textBoxUserName" Text="User name:" /></td>
            <td><asp:TextBox ID="textBoxUserName" runat="server" Width="180px" />
                <asp:Label ID="labelLoginReq" runat="server" ForeColor="Red" Text="*" Visible="false" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="PasswordLabel" runat="server" AssociatedControlID="textBoxPassword" Text="Password:" /></td>
            <td><asp:TextBox ID="textBoxPassword" runat="server" TextMode="Password" Width="180px" />
                <asp:Label ID="labelPasswordReq" runat="server" ForeColor="Red" Text="*" Visible="false" /></td>
        </tr>
        <tr>
            <td colspan="2" style="color: Red;"><asp:Literal ID="labelFailureText" runat="server" EnableViewState="false" /></td>
        </tr>
        <tr>
            <td colspan="2" align="right"><asp:Button ID="buttonLogin" runat="server" Text="Log in" OnClick="LoginButton_Click" /></td>
        </tr>
    </table>
    <div style="color: Red;"><asp:Literal ID="literalServerError" runat="server" EnableViewState="false" /></div>
</asp:Content>
