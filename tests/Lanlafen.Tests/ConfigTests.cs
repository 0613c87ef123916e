/*
 * Tests the configuration layer through rendered pages and through Config used directly. Three
 * tests serve a page and look for the expected startup script text, one of them covering how
 * CustomConfiguration merges command arguments; a fourth test links and imports Config objects
 * with no page at all. Gadget and Alert are control types of the test's own, whose client objects
 * make the expected script easy to predict.
 */
using System.Collections.Generic;
using System.Web.UI;
using Lanlafen.Utilities;
using Lanlafen.Web.Controls;
using Lanlafen.Web.Scripting;
using Xunit;

namespace Lanlafen.Tests
{
  /// <summary>
  /// A configurable control of the test's own with a property of each kind.
  /// </summary>
  public class Gadget : ConfigurableControl
  {
    public enum Modes
    {
      /// <summary>
      /// Wide renders as "wide" through its JsonValue; Narrow has none and, as the first test
      /// expects, renders through Sys.Serialization.JavaScriptSerializer.deserialize("1"), its
      /// numeric value.
      /// </summary>
      [JsonValue("wide")] Wide,
      Narrow
    }

    /// <summary>
    /// Each property's PropertyName is the key it renders under in the client config object.
    /// </summary>
    public static readonly ConstProperty<string> Title = new ConstProperty<string> {PropertyName = "title"};
    public static readonly ConstProperty<Modes> Mode = new ConstProperty<Modes> {PropertyName = "mode"};
    public static readonly ControlProperty<Gadget> Partner = new ControlProperty<Gadget> {PropertyName = "partner"};
    public static readonly ConfigProperty<Config> Extra = new ConfigProperty<Config> {PropertyName = "extra"};
    public static readonly ControlCollectionProperty Items = new ControlCollectionProperty {PropertyName = "items"};
    public static readonly ArrayProperty<int> Sizes = new ArrayProperty<int> {PropertyName = "sizes"};

    protected override JsObject CreateJsObject()
    {
      // The client object is new Gadget(config), which is the form the expected strings match.
      return Js.New("Gadget", Config.CreateJsInstance());
    }
  }

  /// <summary>
  /// A command of the test's own: its client object is a Lanlafen.Command with a handler.
  /// </summary>
  public class Alert : Command
  {
    protected override JsObject CreateJsObject()
    {
      // The handler renders as the bare identifier alert, after the config argument.
      return Js.New("Lanlafen.Command", Config.CreateJsInstance(), Js.NativeExpression("alert"));
    }
  }

  public class ConfigTests
  {
    [Fact]
    public void ConfigRendersEachKindOfProperty()
    {
      // Page_Load fills A's config with one value of each property kind and points partner at
      // control B by its ID.
      string page = AspNetHost.Page("<t:Gadget ID='A' runat='server' /><t:Gadget ID='B' runat='server' />", @"
void Page_Load(object sender, EventArgs e)
{
  var config = A.Config;
  config.Set(Gadget.Title, ""a \""title\"""");
  config.Set(Gadget.Mode, Gadget.Modes.Wide);
  Gadget.Partner.SetControlIDValue(config, ""B"");
  var extra = new Config();
  extra.Set(Gadget.Mode, Gadget.Modes.Narrow);
  config.Set(Gadget.Extra, new ControlPropertyValue<Config>(config) {Control = extra});
  var item = new Config();
  item.Set(Gadget.Title, ""item"");
  config.Set(Gadget.Items, new ControlCollection(config) {item, new LiteralControl(""skipped"")});
  config.SetArray(Gadget.Sizes, new Lanlafen.Utilities.Collection<ArrayItem<int>> {
    new ArrayItem<int> {Value = 1}, new ArrayItem<int> {Value = 2}});
}
");
      string html = AspNetHost.Create(null, "Default.aspx", page).Get("Default.aspx");
      // B, whose config is empty, is expected before A, which refers to it through
      // StateManager.get; extra renders as a plain object, the quotes in the title are escaped,
      // and the LiteralControl leaves no entry in items.
      Assert.Contains("{Lanlafen.StateManager.set(\"B\",\"instance\",new Gadget({}));" +
        "Lanlafen.StateManager.set(\"A\",\"instance\",new Gadget({title:\"a \\\"title\\\"\",mode:\"wide\"," +
        "partner:Lanlafen.StateManager.get(\"B\",\"instance\"),extra:{mode:Sys.Serialization.JavaScriptSerializer.deserialize(\"1\")},items:[{title:\"item\"}],sizes:[1,2]}));};", html);
    }

    [Fact]
    public void CommandRendersItsConstArgumentsFromMarkup()
    {
      string page = AspNetHost.Page(@"<t:Alert ID='Cmd' runat='server'><CommandConfig><Arguments>
<lf:ConstCommandArgument ID='First' runat='server'><ConstCommandArgumentConfig Value='one' /></lf:ConstCommandArgument>
<lf:ConstCommandArgument ID='Second' runat='server'><ConstCommandArgumentConfig Value='two' /></lf:ConstCommandArgument>
</Arguments></CommandConfig></t:Alert>");
      string html = AspNetHost.Create(null, "Default.aspx", page).Get("Default.aspx");
      // Each argument's instance is expected before the command that reads it, and the arguments
      // keep their markup order.
      Assert.Contains("{Lanlafen.StateManager.set(\"First\",\"instance\",new Lanlafen.ConstCommandArgument({value:\"one\"}));" +
        "Lanlafen.StateManager.set(\"Second\",\"instance\",new Lanlafen.ConstCommandArgument({value:\"two\"}));" +
        "Lanlafen.StateManager.set(\"Cmd\",\"instance\",new Lanlafen.Command({arguments:[" +
        "Lanlafen.StateManager.get(\"First\",\"instance\"),Lanlafen.StateManager.get(\"Second\",\"instance\")]},alert));};", html);
    }

    [Fact]
    public void CustomConfigurationMergesArgumentsAndIsNoArgument()
    {
      // Merged's custom configuration is another CommandConfig, whose Third argument comes before
      // First and Second; Extra's custom configuration is a ConstCommandArgumentConfig, which is
      // not added as an argument.
      string page = AspNetHost.Page(@"<t:Alert ID='Merged' runat='server'><CommandConfig><Arguments>
<lf:ConstCommandArgument ID='First' runat='server'><ConstCommandArgumentConfig Value='one' /></lf:ConstCommandArgument>
<lf:ConstCommandArgument ID='Second' runat='server'><ConstCommandArgumentConfig Value='two' /></lf:ConstCommandArgument>
</Arguments></CommandConfig><CustomConfiguration><lf:CommandConfig runat='server'><Arguments>
<lf:ConstCommandArgument ID='Third' runat='server'><ConstCommandArgumentConfig Value='three' /></lf:ConstCommandArgument>
</Arguments></lf:CommandConfig></CustomConfiguration></t:Alert>
<t:Alert ID='Extra' runat='server'><CommandConfig><Arguments>
<lf:ConstCommandArgument ID='Fourth' runat='server'><ConstCommandArgumentConfig Value='four' /></lf:ConstCommandArgument>
<lf:ConstCommandArgument ID='Fifth' runat='server'><ConstCommandArgumentConfig Value='five' /></lf:ConstCommandArgument>
</Arguments></CommandConfig><CustomConfiguration><lf:ConstCommandArgumentConfig Value='extra' runat='server' /></CustomConfiguration></t:Alert>");
      string html = AspNetHost.Create(null, "Default.aspx", page).Get("Default.aspx");
      Assert.Contains("Lanlafen.StateManager.set(\"Third\",\"instance\",new Lanlafen.ConstCommandArgument({value:\"three\"}));", html);
      Assert.Contains("Lanlafen.StateManager.set(\"Merged\",\"instance\",new Lanlafen.Command({arguments:[" +
        "Lanlafen.StateManager.get(\"Third\",\"instance\"),Lanlafen.StateManager.get(\"First\",\"instance\")," +
        "Lanlafen.StateManager.get(\"Second\",\"instance\")]},alert));", html);
      // The expected text ends at Fifth's reference and the closing bracket, so Extra gains no
      // third argument.
      Assert.Contains("Lanlafen.StateManager.set(\"Extra\",\"instance\",new Lanlafen.Command({arguments:[" +
        "Lanlafen.StateManager.get(\"Fourth\",\"instance\"),Lanlafen.StateManager.get(\"Fifth\",\"instance\")]", html);
    }

    /// <summary>
    /// Wraps each integer in an ArrayItem, the form SetArray takes.
    /// </summary>
    private static Collection<ArrayItem<int>> Array(params int[] values)
    {
      var result = new Collection<ArrayItem<int>>();
      foreach (int value in values)
        result.Add(new ArrayItem<int> {Value = value});
      return result;
    }

    /// <summary>
    /// Unwraps the items into plain integers so they can be compared with Assert.Equal.
    /// </summary>
    private static List<int> Values(Collection<ArrayItem<int>> items)
    {
      var result = new List<int>();
      foreach (var item in items)
        result.Add(item.Value);
      return result;
    }

    [Fact]
    public void ParentMergeAndImportKeepEachPropertysRule()
    {
      var child = new Config();
      child.Set(Gadget.Title, "child");
      child.SetArray(Gadget.Sizes, Array(1));
      var childItem = new Control();
      var secondChildItem = new Control();
      var holder = new Control();
      holder.Controls.Add(childItem);
      holder.Controls.Add(secondChildItem);
      child.Set(Gadget.Items, holder.Controls);
      var parent = new Config();
      parent.Set(Gadget.Title, "parent");
      parent.Set(Gadget.Mode, Gadget.Modes.Narrow);
      parent.SetArray(Gadget.Sizes, Array(2));
      var parentItem = new Control();
      parent.Set(Gadget.Items, new ControlCollection(parent) {parentItem});

      // After linking, per the assertions: the child's title wins, the parent's mode shows
      // through, arrays join child first ([1] and [2] give [1,2]), and control collections list
      // the child's two controls before the parent's one.
      child.ParentConfig = parent;
      Assert.Equal("child", parent.Get(Gadget.Title));
      Assert.Equal(Gadget.Modes.Narrow, child.Get(Gadget.Mode));
      Assert.Equal(new[] {1, 2}, Values(child.GetArray(Gadget.Sizes)));
      var items = parent.Get(Gadget.Items);
      Assert.Equal(3, items.Count);
      Assert.Same(childItem, items[0]);
      Assert.Same(secondChildItem, items[1]);
      Assert.Same(parentItem, items[2]);
      // A value set through the child is what reading the parent returns.
      child.Set(Gadget.Title, "set through the child");
      Assert.Equal("set through the child", parent.Get(Gadget.Title));
      // Assigning a second parent throws InvalidOperationException.
      Assert.Throws<System.InvalidOperationException>(() => child.ParentConfig = new Config());

      var target = new Config();
      target.Set(Gadget.Title, "target");
      target.SetArray(Gadget.Sizes, Array(3));
      // Importing replaces target's title, puts the imported sizes [1,2] before target's [3], and
      // copies mode.
      target.ImportValues(parent);
      Assert.Equal("set through the child", target.Get(Gadget.Title));
      Assert.Equal(new[] {1, 2, 3}, Values(target.GetArray(Gadget.Sizes)));
      Assert.Equal(Gadget.Modes.Narrow, target.Get(Gadget.Mode));
      // Setting an array to null clears it, so reading it back gives null.
      target.SetArray(Gadget.Sizes, null);
      Assert.Null(target.GetArray(Gadget.Sizes));
    }
  }
}
