using System;
using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Keeps the client state of the page's controls; its client part is
  /// <see cref="JScriptReferences.StateManager"/>. One instance is stored per page in Page.Items.
  /// </summary>
  public class StateManager : Control
  {
    public ClientState CreateClientState(string clientID)
    {
      return new ClientState(JsManager.GetCurrent(Page).Js, clientID);
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      Page.Items.Add(typeof (StateManager), this);
    }

    public static StateManager GetCurrent(Page page)
    {
      if (page == null)
        throw new ArgumentNullException("page");
      return page.Items[typeof (StateManager)] as StateManager;
    }
  }
}
