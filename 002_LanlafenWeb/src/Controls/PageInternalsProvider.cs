/*
 * Reads non-public members of ASP.NET's ScriptManager and UpdatePanel through reflection to find
 * out which update panels an async postback will render. The static constructor builds three
 * delegates once. It first tries to reach the data through the ScriptManager's PageRequestManager
 * object; if that yields no panel-list delegate, it tries fields held on ScriptManager itself.
 * Reflection failures are swallowed, so a delegate can stay null, and GetUpdatePanels then throws.
 * GetUpdatedUpdatePanels combines all three delegates with a walk up the control tree, keeping
 * only the outermost panels that need an update.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lanlafen.Utilities;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Since ScriptManager and UpdatePanel are well sealed, we need a few hacks to deal with it. 
  /// </summary>
  public class PageInternalsProvider
  {
    /// <summary>
    /// Set by the static constructor. Any of these can stay null when the member it needs is not
    /// found.
    /// </summary>
    private static readonly Func<System.Web.UI.ScriptManager, List<System.Web.UI.UpdatePanel>> allUpdatePanelsGetter;
    private static readonly Func<System.Web.UI.ScriptManager, string> getUpdatePanelRequiringUpdate;
    private static readonly Func<System.Web.UI.UpdatePanel, bool> updatePanelRequiresUpdateGetter;

    /// <summary>
    /// Gets all update panels in a valid render order -- e.g. parents go first.
    /// </summary>
    public static List<System.Web.UI.UpdatePanel> GetUpdatePanels(System.Web.UI.ScriptManager scriptManager)
    {
      // Only this delegate is checked; null means neither reflection attempt produced the
      // panel-list getter.
      if (allUpdatePanelsGetter==null)
        throw new InvalidOperationException("Error collecting update panels.");
      // On the PageRequestManager path, the result is null when the ScriptManager's
      // PageRequestManager is null.
      return allUpdatePanelsGetter.Invoke(scriptManager);
    }

    /// <summary>
    /// Gets a collection of update panels that will actually be updated and rendered.
    /// </summary>
    public static List<System.Web.UI.UpdatePanel> GetUpdatedUpdatePanels(System.Web.UI.ScriptManager scriptManager)
    {
      // Relies on the parent-first order, so each panel's ancestor panels are classified before
      // the panel itself.
      var allUpdatePanels = GetUpdatePanels(scriptManager);
      var result = new List<System.Web.UI.UpdatePanel>(allUpdatePanels.Count);
      var excluded = new List<System.Web.UI.UpdatePanel>(allUpdatePanels.Count);
      HtmlForm form = scriptManager.Page.Form;
      for (int i = 0; i < allUpdatePanels.Count; i++) {
        System.Web.UI.UpdatePanel panel = allUpdatePanels[i];
        // The UniqueID of a panel explicitly targeted by the postback, compared ordinally with
        // each panel's UniqueID.
        var explicitelyPostbackedPanelID = getUpdatePanelRequiringUpdate.Invoke(scriptManager);
        bool requiresUpdate = string.Equals(panel.UniqueID, explicitelyPostbackedPanelID, StringComparison.Ordinal)
                              || updatePanelRequiresUpdateGetter.Invoke(panel);
        // Walks up to the page form. An ancestor panel that is already kept or excluded covers
        // this panel, so this panel is dropped and recorded as excluded, which in turn covers its
        // own descendants. Example: outer P1 and inner P2 both need an update, and P3 sits inside
        // P2. P1 is kept, P2 finds P1 and is excluded, and P3 finds P2 among the excluded and is
        // excluded too.
        Control ancestor = panel.Parent;
        while (ancestor!=form) {
          var ancestorUpdatePanel = ancestor as System.Web.UI.UpdatePanel;
          if (ancestorUpdatePanel!=null && (result.Contains(ancestorUpdatePanel) || excluded.Contains(ancestorUpdatePanel))) {
            requiresUpdate = false;
            excluded.Add(panel);
            break;
          }
          ancestor = ancestor.Parent;
          // Reaching the top of the tree without passing the form drops the panel. This covers a
          // panel outside the form, or any panel when the page has no form.
          if (ancestor==null) {
            requiresUpdate = false;
            break;
          }
        }
        if (requiresUpdate) {
          result.Add(panel);
        }
      }
      return result;
    }

    /// <summary>
    /// Exceptions from both attempts are caught, so unresolved delegates just stay null.
    /// </summary>
    static PageInternalsProvider()
    {
      try {
        // Non-public members are searched too. If the property is missing, a later step in this
        // block throws and the catch ends this attempt.
        PropertyInfo pageRequestManagerProperty = typeof (System.Web.UI.ScriptManager).GetProperty("PageRequestManager",
          BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        Func<object, object> pageRequestManagerGetter = ReflectionUtility.CreatePropertyGetter(pageRequestManagerProperty);
        FieldInfo allPanels = pageRequestManagerProperty.PropertyType.GetField("_allUpdatePanels",
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        Func<object, object> allPanelsFieldGetter = ReflectionUtility.CreateFieldGetter(allPanels);
        // Fetches the PageRequestManager object on every call and gives null if it is null or the
        // field does not hold a List<UpdatePanel>.
        allUpdatePanelsGetter = arg => {
          var pageRequestManager = pageRequestManagerGetter.Invoke(arg);
          if (pageRequestManager!=null)
            return allPanelsFieldGetter.Invoke(pageRequestManager) as List<System.Web.UI.UpdatePanel>;
          return null;
        };
        FieldInfo updatePanelRequiresUpdateField = pageRequestManagerProperty.PropertyType.GetField("_updatePanelRequiresUpdate",
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        Func<object, object> updatePanelRequiresUpdateFieldGetter = ReflectionUtility.CreateFieldGetter(updatePanelRequiresUpdateField);
        getUpdatePanelRequiringUpdate = arg => {
          var pageRequestManager = pageRequestManagerGetter.Invoke(arg);
          if (pageRequestManager!=null)
            return updatePanelRequiresUpdateFieldGetter.Invoke(pageRequestManager) as string;
          return null;
        };
        var updatePanelRequiresUpdateProperty = typeof (System.Web.UI.UpdatePanel).GetProperty("RequiresUpdate",
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // A typed getter for the non-public RequiresUpdate flag, read once per panel.
        updatePanelRequiresUpdateGetter = ReflectionUtility.CreatePropertyGetter<System.Web.UI.UpdatePanel, bool>(updatePanelRequiresUpdateProperty);
      }
      catch {
      }
      // Mono's ScriptManager has no PageRequestManager; it keeps the same facts in fields of its own.
      if (allUpdatePanelsGetter==null) {
        // Tried only when the first attempt left the panel-list delegate null; it replaces all
        // three delegates.
        try {
          const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
          Func<object, object> updatePanelsGetter = ReflectionUtility.CreateFieldGetter(typeof (System.Web.UI.ScriptManager).GetField("_updatePanels", flags));
          Func<object, object> panelToRefreshGetter = ReflectionUtility.CreateFieldGetter(typeof (System.Web.UI.ScriptManager).GetField("_panelToRefreshID", flags));
          allUpdatePanelsGetter = arg => updatePanelsGetter.Invoke(arg) as List<System.Web.UI.UpdatePanel>;
          getUpdatePanelRequiringUpdate = arg => panelToRefreshGetter.Invoke(arg) as string;
          updatePanelRequiresUpdateGetter = ReflectionUtility.CreatePropertyGetter<System.Web.UI.UpdatePanel, bool>(
            typeof (System.Web.UI.UpdatePanel).GetProperty("RequiresUpdate", flags));
        }
        catch {
        }
      }
    }
  }
}
