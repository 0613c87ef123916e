using System.Linq;
using System.Reflection;
using Lanlafen.Utilities;
using Lanlafen.Web.Controls;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web
{
  ///<summary>
  /// <see cref="System.Web.UI.Control"/> class wrapped for remote invocation. Methods, which should remain visible on client should be
  /// marked with <see cref="ClientVisibleAttribute"/>. Pass this control as a parameter of other control method for
  /// remote invocation from client.
  ///</summary>
  ///<example>
  /// <code lang="C#"> <![CDATA[
  /// public class MethodType1
  /// {
  ///   [ClientVisible]
  ///   public void ClientVisibleMethod() {}
  ///   public void ClientNotVisibleMethod() {}
  /// }
  /// ]]></code>
  ///</example>
  ///<example>
  /// <code lang="C#"> <![CDATA[
  /// public class Control1: ControlBase, IControl
  /// {
  ///   public void OnRender(JsCreationSection section)
  ///   {
  ///     base.OnRender(section)
  ///     var proxy1 = new Proxy {Target = new MethodType1()};
  ///     // will enable invocation ClientVisibleMethod from client
  ///     var proxy2 = new Proxy {Target = this};
  ///     // available for invocation methods are: 
  ///     // * methods marked with ClientVisibleAttribute
  ///     // * methods which accepts Proxy as a parameter 
  ///     //   (e.g. without restrinction, since these methods themselves should check it for a propertied state)
  ///     ClientState["proxy1"] = proxy1;
  ///     ClientState["proxy2"] = proxy2;
  ///   }
  /// }
  /// ]]></code>
  ///</example>
  public class Proxy: ControlBase
  {
    private System.Web.UI.Control target;

    /// <summary>
    /// Gets or sets control.
    /// </summary>
    public System.Web.UI.Control Target
    {
      get { return target; }
      set { target = value; }
    }

    public override void OnRender(JsCreationSection section)
    {
      base.OnRender(section);
      // Emits nothing unless this control is rendering.
      if (!IsRendering)
        return;
      if (Target==null)
        throw ExceptionUtility.PropertyNotInitialized(this, "Target");
      var instance = Js.Json();
      // Only public methods are listed, so only public ClientVisible methods become client
      // functions.
      var methods = Target.GetType().GetMethods();
      for (int i = 0; i < methods.Length; i++) {
        MethodInfo method = methods[i];
        object[] attributes = method.GetCustomAttributes(typeof (ClientVisibleAttribute), true);
        if (attributes.Length==0)
          continue;
        ParameterInfo[] parameters = method.GetParameters();
        // Each client function reads JavaScript's arguments object: parameter values first, then
        // the callback.
        var function = Js.Function("");
        using (Js.FunctionBody(function)) {
          var arguments = Js.Native("arguments");
          var jsArguments = new JsObject[parameters.Length];
          for (int j = 0; j < parameters.Length; j++)
            jsArguments[j] = arguments[j];
          var request = RequestManager.GetCurrent(Page).CreateControlMethodRequest(Target, method.Name, jsArguments);
          // The callback follows the client's arguments, and Request parameters take none.
          var callback = arguments[parameters.Count(p => !typeof (Request).IsAssignableFrom(p.ParameterType))];
          request.Options["methodCallback"] = callback;
          request.Send();
        }
        // Keyed by name, so overloads overwrite one another.
        instance[method.Name] = function;
      }
      ClientState["instance"] = instance;
      // Exposed as a window global named after ClientID; it is deleted in the destruction section.
      Js.Native("window.{0}={1}", Js.NativeExpression(ClientID), instance);
    }

    public override void OnRender(JsDestructionSection section)
    {
      base.OnRender(section);
      // Deleted only when this proxy itself is being destroyed.
      if (UpdateManager.IsDestroying(this))
        Js.Native("delete window.{0}", Js.NativeExpression(ClientID));
    }
  }
}
