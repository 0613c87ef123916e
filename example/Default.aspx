<%@ Page Language="C#" %>
<script runat="server">
  void Page_Init(object sender, EventArgs e)
  {
    CalculatorProxy.Target = Calculator;
  }

  void Refresh_Click(object sender, EventArgs e)
  {
    int count = (int) (ViewState["count"] ?? 0) + 1;
    ViewState["count"] = count;
    Counter.Text = "Refreshed " + count + " times";
  }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Lanlafen example</title>
</head>
<body>
  <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="Top"><lf:ScriptsContainer ID="Scripts" runat="server" /></div>
    <lf:JsManager ID="JsManager1" runat="server" RenderMode="Reference" />
    <lf:StateManager ID="StateManager1" runat="server" />
    <lf:UpdateManager ID="UpdateManager1" runat="server" />
    <lf:CssManager ID="CssManager1" runat="server" />
    <lf:RequestManager ID="RequestManager1" runat="server" />
    <p>A label written by its client object: <ex:Label ID="Hello" runat="server" Text="Hello from Lanlafen" /></p>
    <p>A command run with its constant arguments: <span id="CommandOutput"></span></p>
    <ex:ShowCommand ID="Show" runat="server">
      <CommandConfig>
        <Arguments>
          <lf:ConstCommandArgument ID="First" runat="server"><ConstCommandArgumentConfig Value="one" /></lf:ConstCommandArgument>
          <lf:ConstCommandArgument ID="Second" runat="server"><ConstCommandArgumentConfig Value="two" /></lf:ConstCommandArgument>
        </Arguments>
      </CommandConfig>
    </ex:ShowCommand>
    <p>A server method called from the client through a Proxy:
      <button type="button" id="AddButton" onclick="window.CalculatorProxy.Add(2, 3, function (sum) { document.getElementById('Sum').innerHTML = '2 + 3 = ' + sum; })">Add 2 and 3</button>
      <span id="Sum"></span></p>
    <ex:Calculator ID="Calculator" runat="server" />
    <lf:Proxy ID="CalculatorProxy" runat="server" />
    <lf:UpdatePanel ID="Panel" runat="server">
      <ContentTemplate>
        <p>A partial update: <ex:Label ID="Counter" runat="server" Text="Not refreshed" />
          <asp:Button ID="Refresh" runat="server" Text="Refresh" OnClick="Refresh_Click" /></p>
      </ContentTemplate>
    </lf:UpdatePanel>
  </form>
</body>
</html>
