/*
 * Carries server method calls posted by the client and runs them against controls on the page.
 * OnInit registers the instance in Page.Items, names the hidden command field and hooks
 * LoadComplete. CreateChildControls adds that field plus a hidden button that triggers an async
 * postback. On a full page render, OnPreRender tells the client-side request manager which field
 * and button to use. On a postback, GetRequests decodes the JSON list posted in the field once and
 * caches it, and Page_LoadComplete passes each request targeted at "control" to
 * ProcessMethodInvocationRequest. CreateControlMethodRequest and BuildUpMethodInvocationRequest
 * build the matching client request, using the same argument names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lanlafen.Utilities;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  ///<summary>
  /// A controller object for a single web page.
  ///</summary>
  public class RequestManager : Control
  {
    private Js js;
    private JsManager jsManager;
    private string commandFieldName;
    private UpdatePanel updatePanel;
    private System.Web.UI.WebControls.Button updateButton;
    /// <summary>
    /// The parsed posted requests: null until the first GetRequests call, then reused for the rest
    /// of the request.
    /// </summary>
    private Request[] requests;

    /// <summary>
    /// Gets js <see cref="RequestManager"/> instance.
    /// </summary>
    /// <returns>Js <see cref="RequestManager"/> instance</returns>
    public JsRequestManager GetJsInstance()
    {
      // Wraps the client singleton expression; each call returns a new wrapper.
      return new JsRequestManager(Js.NativeExpression("Lanlafen.RequestManager.Instance"));
    }

    /// <summary>
    /// Gets the <see cref="JsManager"/> this instance is associated with.
    /// </summary>
    public JsManager JsManager
    {
      get { return jsManager ?? (jsManager = Lanlafen.Web.Controls.JsManager.GetCurrent(Page)); }
    }

    /// <summary>
    /// Gets the <see cref="Scripting.Js"/> object of <see cref="JsManager"/> this instance is associated with.
    /// </summary>
    public Js Js
    {
      get { return js ?? (js = JsManager.Js); }
    }

    protected override void CreateChildControls()
    {
      updatePanel = new UpdatePanel();
      updatePanel.ID = ClientID + "UPDPANEL";
      Controls.Add(updatePanel);
      updateButton = new System.Web.UI.WebControls.Button();
      updateButton.ID = "UPDATEBUTTON";
      // Hidden from view. It serves as the panel's async trigger and is registered below as an
      // async postback control, so clicking it posts back asynchronously.
      updateButton.Attributes["style"] = "display:none";
      Controls.Add(updateButton);
      var trigger = new AsyncPostBackTrigger();
      trigger.EventName = "click";
      trigger.ControlID = updateButton.ID;
      updatePanel.Triggers.Add(trigger);
      // Written as raw markup with id and name both set to commandFieldName, so GetRequests finds
      // its posted value under that key. It depends on OnInit having set the name first.
      var commandField = new LiteralControl(string.Format("<input type='hidden' id='{0}' name='{0}'/>", commandFieldName));
      Controls.Add(commandField);
      JsManager.ScriptManager.RegisterAsyncPostBackControl(updateButton);
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // Makes the instance findable through GetCurrent. Page.Items.Add throws if a second
      // RequestManager registers on the same page.
      Page.Items.Add(typeof (RequestManager), this);
      // Built from ClientID, so the name is specific to this control and the same in
      // CreateChildControls and GetRequests.
      commandFieldName = ClientID + "-Command";
      Page.LoadComplete += Page_LoadComplete;
    }

    /// <summary>
    /// Runs after the page's load and postback events. A request whose UniqueID matches no control
    /// throws, and the requests after it are not run.
    /// </summary>
    private void Page_LoadComplete(object sender, EventArgs e)
    {
      var requests = GetRequests("control");
      foreach (var request in requests)
      {
        var controlId = request.Params.Get<string>("UniqueID");
        var control = Page.FindControl(controlId);
        if (control != null)
        {
          ProcessMethodInvocationRequest(control, request);
        }
        else {
          throw new InvalidOperationException(string.Format("Request processing failed : Control '{0}' is not found ", controlId)); 
        }
      }
    }

    /// <summary>
    /// Creates the control method request.
    /// </summary>
    /// <param name="target">The target control.</param>
    /// <param name="methodName">Name of the method.</param>
    /// <param name="args">The method invocation arguments.</param>
    /// <returns>Control method request.</returns>
    public JsRequest CreateControlMethodRequest(Control target, string methodName, params JsObject[] args)
    {
      // Builds client code that creates a request aimed at the "control" target. The request
      // carries the control's UniqueID, which Page_LoadComplete later resolves with
      // Page.FindControl.
      var requestManager = GetJsInstance();
      var request = requestManager.CreateRequest();
      request.SetTarget("control");
      request.Params["UniqueID"] = request.Js.Const(target.UniqueID, true);
      BuildUpMethodInvocationRequest(request, target, methodName, args);
      return request;
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      // The client setup script is emitted only on full page renders, not on async postbacks.
      if (System.Web.UI.ScriptManager.GetCurrent(Page).IsInAsyncPostBack) {
        return;
      }
      var block = new Block(Js);
      // Statements produced inside the using scope are collected into block, which is then queued
      // in the startup section.
      using (Js.Push(block)) {
        var methodInvoker = GetJsInstance();
        methodInvoker["argumentHiddenFieldID"] = Js.Const(commandFieldName);
        methodInvoker["postbackControlID"] = Js.Const(updateButton.ClientID, true);
      }
      JsManager.ScriptSections.StartupSection.Add(block);
    }

    /// <summary>
    /// Gets the current instance for the specified page.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <returns>Instance of <see cref="RequestManager" />.</returns>
    /// <exception cref="ArgumentNullException">If <paramref name="page"/> is <see langword="null"/>.</exception>
    public static RequestManager GetCurrent(Page page)
    {
      if (page == null)
        throw new ArgumentNullException("page");
      // Null when no RequestManager has run OnInit on this page.
      return page.Items[typeof (RequestManager)] as RequestManager;
    }

    /// <summary>
    /// Gets client requests, which are targeted for the specified <paramref name="target"/>.
    /// </summary>
    /// <returns>The request.</returns>
    public IEnumerable<Request> GetRequests(string target)
    {
      if (requests==null) {
        // HttpRequest's indexer looks up the name in the query string, form, cookies and server
        // variables.
        var requestsData = System.Web.HttpContext.Current.Request[commandFieldName];
        if (!string.IsNullOrEmpty(requestsData))
        {
          // The value is HTML-decoded and then parsed as a JSON array of string-to-string objects,
          // one object per request.
          requestsData = HttpUtility.HtmlDecode(requestsData);
          var requestDictionaries = JsManager.JsonSerializer.
            Deserialize<List<Dictionary<string, string>>>(requestsData);
          requests = new Request[requestDictionaries.Count];
          for (int i = 0, count = requestDictionaries.Count; i < count; i++)
          {
            var dictionary = requestDictionaries[i];
            var paramDictionary = new RequestParamDictionary(JsManager.JsonSerializer, dictionary);
            var requestTarget = paramDictionary.Get<string>("target");
            var requestID = paramDictionary.Get<string>("requestID");
            requests[i] = new Request(this) {Params = paramDictionary, Target = requestTarget, RequestID = requestID};
          }
        }
        else
          requests = new Request[] { };
      }
      // A lazy filter over the cached array. Example: posted targets "control", "x", "control"
      // give the first and third requests for GetRequests("control").
      return requests.Where(request => request.Target==target);
    }

    public void ProcessMethodInvocationRequest(object target, Request request)
    {
      var methodName = request.Params.Get<string>("MethodName");
      // GetMethod throws AmbiguousMatchException when the name is overloaded, so each invocable
      // method name must be unique on the target type.
      var method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      // Only methods marked ClientVisible may be invoked by a posted request.
      if (method==null || !method.IsDefined(typeof (ClientVisibleAttribute), true))
        throw ExceptionUtility.InvalidOperationException("Method {0} is not found at {1} or is not marked ClientVisible.", methodName, target.GetType());
      // Arguments are matched by kind. A Request parameter receives the current request. JsObject
      // parameters read Argument0, Argument1… from the client request's Options. Other parameters
      // read their own Argument0, Argument1… from Params, converted to the parameter type.
      // Example: M(string a, JsObject b, Request r, int c) takes a from Params Argument0, b from
      // Options Argument0, r as the request and c from Params Argument1.
      var parameterTypes = new List<Type>(method.GetParameters().Select(pi => pi.ParameterType));
      int simpleArgumentIndex = 0;
      int complexArgumentIndex = 0;
      var realParams = new object[parameterTypes.Count];
      for (int j = 0, count = parameterTypes.Count; j < count; j++) {
        Type parameterType = parameterTypes[j];
        if (typeof (Request).IsAssignableFrom(parameterType)) {
          realParams[j] = request;
        }
        else {
          bool isJsObject = typeof (JsObject).IsAssignableFrom(parameterType);
          string argName;
          if (isJsObject) {
            argName = "Argument" + (complexArgumentIndex ++);
            var clientRequest = request.GetRequest();
            realParams[j] = clientRequest.Options[argName];
          }
          else {
            argName = "Argument" + (simpleArgumentIndex++);
            // A missing simple argument leaves null in realParams, and reflection passes the
            // type's default for a value-type parameter.
            if (request.Params.ContainsKey(argName))
              realParams[j] = request.Params.Get(argName, parameterType);
          }
        }
      }
      try {
        var result = method.Invoke(target, realParams);
        var clientRequest = request.GetRequest();
        // The client callback stored under methodCallback (Proxy sets it). The emitted script
        // calls it only when it is truthy on the client.
        var callback = clientRequest.Options["methodCallback"];
        Js.If(callback).Then(() => {
          // A JsObject result is passed to the callback as script. Any other result, including
          // null from a void method, is written as a constant.
          var jsResult = result as JsObject;
          if (jsResult!=null)
            Js.Native("{0}({1})", callback, jsResult);
          else
            Js.Native("{0}({1})", callback, Js.Const(result));
        });
      }
      catch (TargetInvocationException e) {
        // Unwraps reflection's wrapper so callers see the invoked method's own exception.
        throw e.InnerException;
      }
    }

    /// <summary>
    /// The reverse of ProcessMethodInvocationRequest: it records the method name and puts each
    /// supplied arg under the same Argument names. No ClientVisible check is made here; that check
    /// is made when the posted request is processed.
    /// </summary>
    public JsRequest BuildUpMethodInvocationRequest(JsRequest request, object target, string methodName, JsObject[] args)
    {
      var targetType = target.GetType();
      // Uses the same binding flags as at processing time, so the recorded name resolves to the
      // same method there.
      var method = targetType.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (method==null)
        throw ExceptionUtility.InvalidOperationException("Method {0} is not found at {1}.", methodName, target.GetType());

      request.Params["MethodName"] = request.Js.Const(method.Name);
      var parameterTypes = new List<Type>(method.GetParameters().Select(pi => pi.ParameterType));
      int simpleArgumentIndex = 0;
      int complexArgumentIndex = 0;

      for (int count = parameterTypes.Count, j = 0; j < count; j++) {
        Type parameterType = parameterTypes[j];
        if (typeof (Request).IsAssignableFrom(parameterType)) {
          continue;
        }
        bool isJsObject = typeof (JsObject).IsAssignableFrom(parameterType);
        // Request parameters take no argument, so args are counted apart from parameter positions.
        var arg = args[simpleArgumentIndex + complexArgumentIndex];
        string argName;
        // JsObject-typed parameters go to Options, which ProcessMethodInvocationRequest reads back
        // through GetRequest. Other parameters go to Params.
        if (isJsObject) {
          argName = "Argument" + (complexArgumentIndex++);
          request.Options[argName] = arg;
        }
        else {
          argName = "Argument" + (simpleArgumentIndex++);
          request.Params[argName] = arg;
        }
      }
      return request;
    }
  }
}
