<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Lanlafen example</title>
</head>
<body>
  <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <lf:JsManager ID="JsManager1" runat="server" />
    <lf:StateManager ID="StateManager1" runat="server" />
    <lf:UpdateManager ID="UpdateManager1" runat="server" />
    <lf:CssManager ID="CssManager1" runat="server" />
    <p>A label written by its client object: <ex:Label ID="Hello" runat="server" Text="Hello from Lanlafen" /></p>
  </form>
</body>
</html>
