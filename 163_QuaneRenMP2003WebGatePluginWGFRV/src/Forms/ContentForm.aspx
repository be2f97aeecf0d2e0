<%@ Page Language="C#" AutoEventWireup="true" Inherits="QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms.ContentForm" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>FingRep</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
