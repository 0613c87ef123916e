/*
 * Builds a tree of router items from a tree of route definitions. As a route visitor, each Visit
 * creates an item and attaches it under the current item, or on the router at the top level. The
 * new item stays current while the base visit runs. For each item the route format is parsed. Each
 * target factory and URL factory delegate is then taken from the route's own configuration or
 * derived by reflection from the target type's public properties, which are matched by the
 * format's parameter names. A required property or getter that is missing throws
 * InvalidOperationException while the item is being built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using Lanlafen.Utilities;

namespace Lanlafen.Web.Routing
{
  internal class RouterItemFactoryVisitor : RouteVisitor
  {
    /// <summary>
    /// Receives the top-level items, so it must be set before a route is visited while
    /// CurrentRouterItem is null.
    /// </summary>
    public Router Router;

    /// <summary>
    /// The item that new items are added under; null means the top level.
    /// </summary>
    public RouterItem CurrentRouterItem;

    public override void Visit<TTarget>(Route<TTarget> route) 
    {
      var routerItem = CreateRouterItem(route);
      // Attaching before descending keeps children in visit order under their parent.
      if (CurrentRouterItem != null)
        CurrentRouterItem.Items.Add(routerItem);
      else
        Router.Items.Add(routerItem);
      // Any Visit call made during base.Visit sees this item as current and nests under it. The
      // finally block restores the parent even when a nested build throws, so later siblings are
      // not attached under a failed item.
      var parentRouterItem = CurrentRouterItem;
      CurrentRouterItem = routerItem;
      try {
        base.Visit(route);
      }
      finally {
        CurrentRouterItem = parentRouterItem;
      }
    }

    /// <summary>
    /// Same flow as the generic overload, for routes whose target type is known only at run time.
    /// </summary>
    public override void Visit(Route route)
    {
      var routerItem = CreateRouterItem(route);
      if (CurrentRouterItem != null)
        CurrentRouterItem.Items.Add(routerItem);
      else
        Router.Items.Add(routerItem);
      var parentRouterItem = CurrentRouterItem;
      CurrentRouterItem = routerItem;
      try {
        base.Visit(route);
      }
      finally {
        CurrentRouterItem = parentRouterItem;
      }
    }

    public RouterItem CreateRouterItem(Route route)
    {
      // Every later reflection step needs the target type, so the route is rejected before
      // anything is built.
      if (route.TargetType == null) {
        throw new InvalidOperationException(string.Format("Route '{0}' target type is undefined", route.Format));
      }
      var routerItem = new RouterItem {
        TargetType = route.TargetType,
        SourceRoute = route,
      };
      // Without an explicit format, the type name becomes the format. For a target type named
      // ProductPage, the format is "ProductPage".
      var format = route.Format ??  route.TargetType.Name;
      routerItem.RouteFormat = RouteFormatParser.Parse(format);
      routerItem.Complete = route.Complete;
      routerItem.TargetFactoryConfiguration = new TargetFactoryConfiguration();
      var targetFactoryConfig = route.TargetFactoryConfiguration;

      // Each Build step either copies the route's delegate into the fresh configuration or builds
      // one from the parsed format. RouteFormat must therefore be assigned before these calls.
      BuildCreateTarget(routerItem, targetFactoryConfig);
      BuildSetParentTarget(routerItem, targetFactoryConfig);
      BuildSetChildTarget(routerItem, targetFactoryConfig);

      var urlFactoryConfig = route.UrlFactoryConfiguration;

      routerItem.UrlFactoryConfiguration = new UrlFactoryConfiguration();

      BuildGetChildTarget(routerItem, urlFactoryConfig);
      BuildGetParentTarget(routerItem, urlFactoryConfig);

      // Runs last because it reads RouteFormat again and fills the new URL factory configuration;
      // a null URL configuration simply means no known getters.
      routerItem.UrlFactoryConfiguration.ParameterGetters = BuildParamGetters(routerItem, urlFactoryConfig == null
        ? null
        : urlFactoryConfig.ParameterGetters);

      return routerItem;
    }

    /// <summary>
    /// Differs from the untyped overload only in that the format falls back to the name of TTarget
    /// and the typed configurations are passed on.
    /// </summary>
    public RouterItem CreateRouterItem<TTarget>(Route<TTarget> route)
    {
      if (route.TargetType == null) {
        throw new InvalidOperationException(string.Format("Route '{0}' target type is undefined", route.Format));
      }
      var routerItem = new RouterItem {
        TargetType = route.TargetType,
        SourceRoute = route,
      };
      var format = route.Format ?? typeof (TTarget).Name;
      routerItem.RouteFormat = RouteFormatParser.Parse(format);
      routerItem.Complete = route.Complete;
      routerItem.TargetFactoryConfiguration = new TargetFactoryConfiguration();
      var targetFactoryConfig = route.TargetFactoryConfiguration;

      BuildCreateTarget(routerItem, targetFactoryConfig);
      BuildSetParentTarget(routerItem, targetFactoryConfig);
      BuildSetChildTarget(routerItem, targetFactoryConfig);

      var urlFactoryConfig = route.UrlFactoryConfiguration;

      routerItem.UrlFactoryConfiguration = new UrlFactoryConfiguration();

      BuildGetChildTarget(routerItem, urlFactoryConfig);
      BuildGetParentTarget(routerItem, urlFactoryConfig);

      routerItem.UrlFactoryConfiguration.ParameterGetters = BuildParamGetters(routerItem, urlFactoryConfig == null
        ? null
        : urlFactoryConfig.ParameterGetters);

      return routerItem;
    }

    /// <summary>
    /// Produces one getter per format parameter, in the order the collector lists them. A getter
    /// supplied by the route wins; otherwise one is built from the target property of the same
    /// name. For an array parameter only GetValues is required, and for a scalar parameter only
    /// GetValue.
    /// </summary>
    public RouteUrlParameterGetter[] BuildParamGetters(RouterItem routerItem, RouteUrlParameterGetter[] knownParams)
    {
      var parametersCollector = new RouteFormatParameterCollector();
      routerItem.RouteFormat.VisitBy(parametersCollector);

      var result = new RouteUrlParameterGetter[parametersCollector.Parameters.Count];
      for (int i = 0, l = result.Length; i < l; i++) {
        var paramInfo = parametersCollector.Parameters[i];
        var paramGetter = new RouteUrlParameterGetter {ParameterName = paramInfo.ParameterName};
        result[i] = paramGetter;

        // A known getter can contribute both delegates, but only the one matching InArray is
        // checked. For example, a known getter with only GetValue on an array parameter still
        // falls back to reflection for GetValues.
        var knownParameter = FindKnownParameter(knownParams, paramInfo.ParameterName);
        if (knownParameter != null) {
          if (knownParameter.GetValue != null)
            paramGetter.GetValue = knownParameter.GetValue;
          if (knownParameter.GetValues != null)
            paramGetter.GetValues = knownParameter.GetValues;
        }

        if (paramInfo.InArray) {
          if (paramGetter.GetValues == null)
            paramGetter.GetValues = BuildArrayParameterGetter(routerItem, paramInfo.ParameterName);
          // A null here means the property is missing or, for arrays, not enumerable, so the build
          // fails instead of leaving a getter that cannot be used.
          if (paramGetter.GetValues == null)
            throw new InvalidOperationException(string.Format("Error creating parameter '{0}' getter.", paramInfo.ParameterName));
        }
        else {
          if (paramGetter.GetValue == null)
            paramGetter.GetValue = BuildParameterGetter(routerItem, paramInfo.ParameterName);
          if (paramGetter.GetValue == null)
            throw new InvalidOperationException(string.Format("Error creating parameter '{0}' getter.", paramInfo.ParameterName));
        }
      }

      return result;
    }

    /// <summary>
    /// Typed counterpart of the method above. Known typed getters are wrapped in lambdas that cast
    /// the object target to TTarget, so a target of another type fails with InvalidCastException
    /// when a URL is built.
    /// </summary>
    public RouteUrlParameterGetter[] BuildParamGetters<TTarget>(RouterItem routerItem, RouteUrlParameterGetter<TTarget>[] knownParams)
    {
      var parametersCollector = new RouteFormatParameterCollector();
      routerItem.RouteFormat.VisitBy(parametersCollector);

      var result = new RouteUrlParameterGetter[parametersCollector.Parameters.Count];
      for (int i = 0, l = result.Length; i < l; i++) {
        var paramInfo = parametersCollector.Parameters[i];
        var paramGetter = new RouteUrlParameterGetter {ParameterName = paramInfo.ParameterName};
        result[i] = paramGetter;
        var knownParameter = FindKnownParameter(knownParams, paramInfo.ParameterName);
        if (knownParameter != null) {
          if (knownParameter.GetValue != null)
            paramGetter.GetValue = target => knownParameter.GetValue((TTarget) target);
          if (knownParameter.GetValues != null)
            paramGetter.GetValues = target => knownParameter.GetValues((TTarget)target);
        }

        if (paramInfo.InArray) {
          if (paramGetter.GetValues == null)
            paramGetter.GetValues = BuildArrayParameterGetter(routerItem, paramInfo.ParameterName);
          if (paramGetter.GetValues == null)
            throw new InvalidOperationException(string.Format("Error creating parameter '{0}' getter.", paramInfo.ParameterName));
        }
        else {
          if (paramGetter.GetValue == null)
            paramGetter.GetValue = BuildParameterGetter(routerItem, paramInfo.ParameterName);
          if (paramGetter.GetValue == null)
            throw new InvalidOperationException(string.Format("Error creating parameter '{0}' getter.", paramInfo.ParameterName));
        }
      }

      return result;
    }

    /// <summary>
    /// Lazy sequence of each item's ToString(); a null enumerable yields an empty sequence.
    /// </summary>
    private static IEnumerable<string> GetStringEnumerable(IEnumerable enumerable)
    {
      if (enumerable != null) {
        foreach (var item in enumerable)
          yield return item.ToString();
      }
    }

    /// <summary>
    /// Returns null when the property is missing or not IEnumerable, which the callers turn into an
    /// exception.
    /// </summary>
    private static Func<object, IEnumerable<string>> BuildArrayParameterGetter(RouterItem routerItem, string parameterName)
    {
      var property = routerItem.TargetType.GetProperty(parameterName);
      if (property != null) {
        if (typeof (IEnumerable).IsAssignableFrom(property.PropertyType)) {
          var getter = property.CreatePropertyGetter();
          return target => {
            var enumerable = (IEnumerable)getter(target);
            // A value that already implements IEnumerable<string> is passed through unchanged. Any
            // other enumerable is converted item by item; a string property, for example, passes
            // the IEnumerable check and is then yielded one character per item.
            return enumerable as IEnumerable<string> ?? GetStringEnumerable(enumerable);
          };
        }
      }
      return null;
    }

    /// <summary>
    /// Returns null only when no property has the parameter's name. A null property value yields a
    /// null string rather than an exception.
    /// </summary>
    private static Func<object, string> BuildParameterGetter(RouterItem routerItem, string parameterName)
    {
      
      var property = routerItem.TargetType.GetProperty(parameterName);
      if (property != null) {
        var getter = property.CreatePropertyGetter();
        return target => {
          var value = getter(target);
          return value == null ? null : value.ToString();
        };
      }
      return null;
    }

    /// <summary>
    /// Linear search with ordinal, case-sensitive name comparison. With duplicate names the first
    /// match wins, and a null array means nothing is known.
    /// </summary>
    private static RouteUrlParameterGetter FindKnownParameter(RouteUrlParameterGetter[] knownParams, string parameterName)
    {
      if (knownParams != null) {
        for (int j = 0, k = knownParams.Length; j < k; j++) {
          if (knownParams[j].ParameterName == parameterName)
            return knownParams[j];
        }
      }
      return null;
    }

    private static RouteUrlParameterGetter<TTarget> FindKnownParameter<TTarget>(RouteUrlParameterGetter<TTarget>[] knownParams, string parameterName)
    {
      if (knownParams != null) {
        for (int j = 0, k = knownParams.Length; j < k; j++) {
          if (knownParams[j].ParameterName == parameterName)
            return knownParams[j];
        }
      }
      return null;
    }

    /// <summary>
    /// A typed delegate is adapted by casting the target. Without one, the getter comes from the
    /// format's parent parameter, which may be null when the format names no parent.
    /// </summary>
    private void BuildGetParentTarget<TTarget>(RouterItem routerItem, UrlFactoryConfiguration<TTarget> urlFactoryConfig)
    {
      var getParentTarget = urlFactoryConfig == null ? null : urlFactoryConfig.GetParentTarget;
      if (getParentTarget != null)
        routerItem.UrlFactoryConfiguration.GetParentTarget = target => getParentTarget((TTarget) target);
      else
        routerItem.UrlFactoryConfiguration.GetParentTarget = BuildGetParent(routerItem);
    }

    private void BuildGetParentTarget(RouterItem routerItem, UrlFactoryConfiguration urlFactoryConfig)
    {
      var getParentTarget = urlFactoryConfig == null ? null : urlFactoryConfig.GetParentTarget;
      routerItem.UrlFactoryConfiguration.GetParentTarget = getParentTarget ?? BuildGetParent(routerItem);
    }

    /// <summary>
    /// A configured factory is used as is; otherwise BuildCreateTarget(routerItem) writes a
    /// reflection-based factory straight into the item's configuration.
    /// </summary>
    private void BuildCreateTarget(RouterItem routerItem, TargetFactoryConfiguration targetFactoryConfig)
    {
      var createTarget = targetFactoryConfig == null ? null : targetFactoryConfig.CreateTarget;
      if (createTarget != null)
        routerItem.TargetFactoryConfiguration.CreateTarget = createTarget;
      else
        BuildCreateTarget(routerItem);
    }

    private void BuildCreateTarget<TTarget>(RouterItem routerItem, TargetFactoryConfiguration<TTarget> targetFactoryConfig)
    {
      // The lambda adapts the typed delegate to the untyped configuration's delegate type.
      var createTarget = targetFactoryConfig == null ? null : targetFactoryConfig.CreateTarget;
      if (createTarget != null)
        routerItem.TargetFactoryConfiguration.CreateTarget = args => createTarget(args);
      else
        BuildCreateTarget(routerItem);
    }

    /// <summary>
    /// The cast to TTarget makes the typed setter fail with InvalidCastException if the router
    /// passes a target of another type.
    /// </summary>
    private void BuildSetParentTarget<TTarget>(RouterItem routerItem, TargetFactoryConfiguration<TTarget> targetFactoryConfig)
    {
      var setParentTarget = targetFactoryConfig == null ? null : targetFactoryConfig.SetParentTarget;
      if (setParentTarget != null)
        routerItem.TargetFactoryConfiguration.SetParentTarget = (target, parent) => setParentTarget((TTarget) target, parent);
      else
        routerItem.TargetFactoryConfiguration.SetParentTarget = BuildSetParent(routerItem);
    }

    private void BuildSetParentTarget(RouterItem routerItem, TargetFactoryConfiguration targetFactoryConfig)
    {
      var setParentTarget = targetFactoryConfig == null ? null : targetFactoryConfig.SetParentTarget;
      routerItem.TargetFactoryConfiguration.SetParentTarget = setParentTarget ?? BuildSetParent(routerItem);
    }

    private void BuildSetChildTarget<TTarget>(RouterItem routerItem, TargetFactoryConfiguration<TTarget> targetFactoryConfig)
    {
      var setChildTarget = targetFactoryConfig == null ? null : targetFactoryConfig.SetChildTarget;
      if (setChildTarget != null)
        routerItem.TargetFactoryConfiguration.SetChildTarget = (target, child) => setChildTarget((TTarget) target, child);
      else
        routerItem.TargetFactoryConfiguration.SetChildTarget = BuildSetChild(routerItem);
    }

    private void BuildSetChildTarget(RouterItem routerItem, TargetFactoryConfiguration targetFactoryConfig)
    {
      var setChildTarget = targetFactoryConfig == null ? null : targetFactoryConfig.SetChildTarget;
      routerItem.TargetFactoryConfiguration.SetChildTarget = setChildTarget ?? BuildSetChild(routerItem);
    }

    private void BuildGetChildTarget<TTarget>(RouterItem routerItem, UrlFactoryConfiguration<TTarget> urlFactoryConfig)
    {
      var getChildTarget = urlFactoryConfig == null ? null : urlFactoryConfig.GetChildTarget;
      if (getChildTarget != null)
        routerItem.UrlFactoryConfiguration.GetChildTarget = target => getChildTarget((TTarget) target);
      else
        routerItem.UrlFactoryConfiguration.GetChildTarget = BuildGetChild(routerItem);
    }

    private void BuildGetChildTarget(RouterItem routerItem, UrlFactoryConfiguration urlFactoryConfig)
    {
      var getChildTarget = urlFactoryConfig == null ? null : urlFactoryConfig.GetChildTarget;
      routerItem.UrlFactoryConfiguration.GetChildTarget = getChildTarget ?? BuildGetChild(routerItem);
    }

    /// <summary>
    /// Returns null when the format's path has no parent parameter. If the format names one that
    /// the target type lacks, it throws instead.
    /// </summary>
    public RouteParentTargetGetter BuildGetParent(RouterItem routerItem)
    {
      var parent = routerItem.RouteFormat.Path.ParentRouteParameter;
      if (parent != null) {
        var property = routerItem.TargetType.GetProperty(parent);
        if (property != null) {
          var getter = property.CreatePropertyGetter();
          // The getter is created once here; each call only invokes it.
          return target => getter(target);
        }
        throw new InvalidOperationException(string.Format("Can not create parent getter for '{0}' parameter.", parent));
      }
      return null;
    }

    /// <summary>
    /// Mirrors BuildGetParent, using the child parameter of the format's path.
    /// </summary>
    public RouteChildTargetGetter BuildGetChild(RouterItem routerItem)
    {
      var child = routerItem.RouteFormat.Path.ChildRouteParameter;
      if (child != null) {
        var property = routerItem.TargetType.GetProperty(child);
        if (property != null) {
          var getter = property.CreatePropertyGetter();
          return target => getter(target);
        }
        throw new InvalidOperationException(string.Format("Can not create child getter for '{0}' parameter.", child));
      }
      return null;
    }

    /// <summary>
    /// The setter stores the child target into the property named by the format's child parameter.
    /// A null return means there is no child parameter.
    /// </summary>
    public RouteTargetChildSetter BuildSetChild(RouterItem routerItem)
    {
      var child = routerItem.RouteFormat.Path.ChildRouteParameter;
      if (child != null) {
        var property = routerItem.TargetType.GetProperty(child);
        if (property != null) {
          var setter = property.CreatePropertySetter();
          return (target, childTarget) => setter(target, childTarget);
        }
        throw new InvalidOperationException(string.Format("Can not create child setter for '{0}' parameter.", child));
      }
      return null;
    }

    /// <summary>
    /// Like BuildSetChild, but for the parent parameter.
    /// </summary>
    public RouteTargetParentSetter BuildSetParent(RouterItem routerItem)
    {
      var parent = routerItem.RouteFormat.Path.ParentRouteParameter;
      if (parent != null) {
        var property = routerItem.TargetType.GetProperty(parent);
        if (property != null) {
          var setter = property.CreatePropertySetter();
          return (target, parentTarget) => setter(target, parentTarget);
        }
        throw new InvalidOperationException(string.Format("Can not create parent setter for '{0}' parameter.", parent));
      }
      return null;
    }

    /// <summary>
    /// Every format parameter must match a writable, or for collections readable, property of the
    /// target type; otherwise building fails. The constructor and all setters are resolved once
    /// here, so each call to CreateTarget only invokes delegates.
    /// </summary>
    public void BuildCreateTarget(RouterItem routerItem)
    {
      var type = routerItem.TargetType;
      var parametersCollector = new RouteFormatParameterCollector();
      routerItem.RouteFormat.VisitBy(parametersCollector);

      var constructor = type.CreateConstructor();
      var propertySetters = new List<Action<object, RouteTargetFactoryArgs>>();
      for (int i = 0, l = parametersCollector.Parameters.Count; i < l; i++) {
        var paramInfo = parametersCollector.Parameters[i];
        var property = type.GetProperty(paramInfo.ParameterName);
        if (property != null) {
          try {
            Action<object, RouteTargetFactoryArgs> propertySetter;
            if (paramInfo.InArray)
              propertySetter = CreateArrayPropertySetter(property, paramInfo.ParameterName);
            else
              propertySetter = CreatePropertySetter(property, paramInfo.ParameterName);
            if (propertySetter != null)
              propertySetters.Add(propertySetter);
            else
              throw new InvalidOperationException(string.Format("Can not create route target property setter for '{0}' parameter.", paramInfo.ParameterName));
          }
          catch (Exception ex) {
            // Any failure from a setter builder, including type checks, is rethrown with the
            // parameter name and the original exception as inner exception.
            throw new InvalidOperationException(string.Format("Can not create route target property setter for '{0}' parameter.", paramInfo.ParameterName), ex);
          }
        }
        else
          throw new InvalidOperationException(string.Format("Can not create route target constructor. Property '{0}' not found.", paramInfo.ParameterName));
      }
      // Builds the instance, then applies the setters in the order of the format's parameters. A
      // later setter therefore sees values set by earlier ones.
      routerItem.TargetFactoryConfiguration.CreateTarget = (RouteTargetFactoryArgs arg) => {
        var result = constructor();
        for (int i = 0, l = propertySetters.Count; i < l; i++) {
          propertySetters[i](result, arg);
        }
        return result;
      };
    }

    /// <summary>
    /// A string property receives the raw parameter value, null included. Any other type is
    /// converted with Convert to the property type. A read-only property yields null, which
    /// BuildCreateTarget turns into an exception.
    /// </summary>
    public Action<object, RouteTargetFactoryArgs> CreatePropertySetter(PropertyInfo property, string parameterName)
    {
      if (property.PropertyType == typeof (string)) {
        if (property.CanWrite) {
          var setter = property.CreatePropertySetter();
          return (target, args) => setter(target, args.GetParameterValue(parameterName));

        }
        return null;
      }

      if (property.CanWrite) {
        var setter = property.CreatePropertySetter();
        return (target, args) => {
          var stringValue = args.GetParameterValue(parameterName);
          // An absent value is skipped, so the property keeps whatever the constructor gave it
          // instead of being given a converted null.
          if (stringValue != null)
            setter(target, stringValue.Convert(property.PropertyType));
        };
      }
      return null;
    }

    /// <summary>
    /// A string[] property is assigned the values array directly. Collection properties are filled
    /// in place instead, so the constructed target must already hold a collection instance for the
    /// getter to return.
    /// </summary>
    public Action<object, RouteTargetFactoryArgs> CreateArrayPropertySetter(PropertyInfo property, string parameterName)
    {
      if (property.PropertyType == typeof (string[])) {
        if (property.CanWrite) {
          var setter = property.CreatePropertySetter();
          return (target, args) => setter(target, args.GetParameterValues(parameterName));
        }
        return null;
      }

      // The check passes for ICollection<string> and for the types that implement it, such as
      // List<string>, so the getter's value can be cast to ICollection<string>.
      if (typeof (ICollection<string>).IsAssignableFrom(property.PropertyType)) {
        if (property.CanRead) {
          var getter = property.CreatePropertyGetter();
          return (target, args) => {
            var collection = (ICollection<string>) getter(target);
            var values = args.GetParameterValues(parameterName);
            // A null values array leaves the collection as the constructor left it; values are
            // appended, not replacing earlier contents.
            if (values != null) {
              for (int i = 0, l = values.Length; i < l; i++)
                collection.Add(values[i]);
            }
          };
        }
        return null;
      }

      // StringCollection does not implement ICollection<string>, so it needs its own branch; the
      // filling rules are the same.
      if (typeof (StringCollection).IsAssignableFrom(property.PropertyType)) {
        if (property.CanRead) {
          var getter = property.CreatePropertyGetter();
          return (target, args) => {
            var collection = (StringCollection) getter(target);
            var values = args.GetParameterValues(parameterName);
            if (values != null) {
              for (int i = 0, l = values.Length; i < l; i++)
                collection.Add(values[i]);
            }
          };
        }
        return null;
      }

      // Any other property type, such as List<int>, has no setter, and BuildCreateTarget reports
      // the parameter as unsupported.
      return null;
    }
  }
}
