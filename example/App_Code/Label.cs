/*
 * Exposes a Text value stored in the control's Config, builds an Example.Label client object from
 * the client ID and that config, registers the example script and stylesheet, and writes an empty
 * span carrying the client ID.
 */
using System;
using System.Web.UI;
using Lanlafen.Web.Controls;
using Lanlafen.Web.Scripting;

namespace Example
{
  /// <summary>
  /// A configurable control whose client object writes its text into the page.
  /// </summary>
  public class Label : ConfigurableControl
  {
    private static readonly ConstProperty<string> textProperty = new ConstProperty<string> {PropertyName = "text"};

    public string Text
    {
      get { return Config.Get(textProperty); }
      set { Config.Set(textProperty, value); }
    }

    protected override JsObject CreateJsObject()
    {
      return Js.New("Example.Label", Js.Const(ClientID), Config.CreateJsInstance());
    }

    public override void OnRender(JsInitSection section)
    {
      // During the init section, emits a call to the show method of the client instance.
      GetJsInstance().Call("show");
    }

    protected override void RegisterResourceReferences(EventArgs e)
    {
      JsManager.RegisterScriptReference("~/Example.js");
      CssManager.RegisterCssReference("~/Example.css");
    }

    protected override void Render(HtmlTextWriter writer)
    {
      writer.Write("<span class='example-label' id='{0}'></span>", ClientID);
    }
  }
}
