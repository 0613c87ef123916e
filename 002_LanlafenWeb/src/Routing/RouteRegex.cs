/*
 * Compiles a tree of router items into one anchored regular expression and resolves a URL path
 * against it. Create mirrors the router tree as RouteRegexNode objects, collects parameters, names
 * a regex group for each node, and then renders the pattern, in that order because rendering uses
 * the group names. Resolve matches the path, finds the deepest matched node, and builds the chain
 * of targets from the root down to that node.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Gets <see cref="Regex"/>, matching route tree by ObjectToUrl direction items.
  /// </summary>
  internal class RouteRegex
  {
    public RouteRegexNode Node;
    public Regex Regex;

    public static RouteRegex Create(RouterItem routerItem)
    {
      RouteRegexNode routeRegexNode = CreateNode(routerItem);
      if (routeRegexNode==null)
        return null;
      var result = new RouteRegex {Node = routeRegexNode};
      result.CollectParameters();
      result.BuildRegexGroupNames();
      result.RenderRegularExpression();
      return result;
    }

    private static RouteRegexNode CreateNode(RouterItem routerItem)
    {
      // Returning null here also drops the item's whole subtree, because its children are never
      // visited.
      if (routerItem.SourceRoute.Direction==RouteDirection.ObjectToUrl)
        return null; // No regex for ObjectToUrl route items
      var node = new RouteRegexNode() {
        RouterItem = routerItem,
        ParsedRouteFormat = routerItem.RouteFormat,
      };
      // Child nodes keep the order of the router items, which sets both their group-name suffix
      // and the order of the regex alternatives.
      for (int i = 0, count = routerItem.Items.Count; i < count; i++) {
        var childRouteRegexNode = CreateNode(routerItem.Items[i]);
        if (childRouteRegexNode!=null) {
          node.ChildNodes.Add(childRouteRegexNode);
          childRouteRegexNode.Parent = node;
        }
      }
      return node;
    }

    public void CollectParameters()
    {
      var collector = new RouteRegexParameterCollector();
      CollectParameters(collector, Node);
    }

    /// <summary>
    /// One collector is reused for the whole tree; its Node is reset before each node's body is
    /// visited, in depth-first order.
    /// </summary>
    private static void CollectParameters(RouteRegexParameterCollector collector, RouteRegexNode node)
    {
      collector.Node = node;
      node.ParsedRouteFormat.Path.Body.VisitBy(collector);
      for (int i = 0, count = node.ChildNodes.Count; i < count; i++) {
        var item = node.ChildNodes[i];
        CollectParameters(collector, item);
      }
    }

    public void BuildRegexGroupNames()
    {
      // Group names encode the path of child indexes: the root is n0, its second child is n0_n1,
      // and that child's first child is n0_n1_n0.
      BuildRegexGroupNames(Node, "n0"); // n = node
    }

    public void BuildRegexGroupNames(RouteRegexNode node, string nodeGroupName)
    {
      node.RegexGroupName = nodeGroupName;
      for (int i = 0, count = node.ChildNodes.Count; i < count; i++) {
        var item = node.ChildNodes[i];
        BuildRegexGroupNames(item, nodeGroupName + "_n" + i);
      }
    }

    public void RenderRegularExpression()
    {
      var sb = new StringBuilder();
      sb.Append("^");
      var renderVisitor = new RouteRegexRenderVisitor {
        Writer = sb,
      };
      RenderRegularExpression(renderVisitor, Node);
      renderVisitor.Writer.Append("$");
      // ExplicitCapture leaves only the named node groups capturing, and matching ignores case.
      Regex = new Regex(sb.ToString(), RegexOptions.IgnoreCase|RegexOptions.ExplicitCapture|RegexOptions.Compiled);
    }

    /// <summary>
    /// Writes a node as a named group around its body, followed by a group of alternatives for its
    /// children. For example, a complete root with body a and one incomplete, childless child with
    /// body b gives (?&lt;n0&gt;a)((((?&lt;=\/)|\/|^)(?&lt;n0_n0&gt;b)())|$).
    /// </summary>
    public void RenderRegularExpression(RouteRegexRenderVisitor renderVisitor, RouteRegexNode regexNode)
    {
      renderVisitor.CurrentNode = regexNode;
      renderVisitor.Writer.Append("(?<");
      renderVisitor.Writer.Append(regexNode.RegexGroupName);
      renderVisitor.Writer.Append(">");
      regexNode.ParsedRouteFormat.Path.Body.VisitBy(renderVisitor);
      renderVisitor.Writer.Append(")(");
      int childNodesCount = regexNode.ChildNodes.Count;
      for (int i = 0; i < childNodesCount; i++) {
        if (i!=0)
          renderVisitor.Writer.Append("|");
        var childItem = regexNode.ChildNodes[i];
        renderVisitor.Writer.Append("(");
        // Children with an empty path get no separator. Any other child must follow a slash, start
        // with one, or start the string.
        if (!childItem.RouterItem.RouteFormat.Path.IsEmpty)
            renderVisitor.Writer.Append(@"((?<=\/)|\/|^)");
        RenderRegularExpression(renderVisitor, childItem);
        renderVisitor.Writer.Append(")");
      }
      // A complete node may also end the path here, and with no children ending is its only
      // option. An incomplete node with children must be followed by one of them.
      if (regexNode.RouterItem.Complete)
        renderVisitor.Writer.Append(childNodesCount > 0 ? "|$)" : "$)");
      else
        renderVisitor.Writer.Append(")");
    }

    public ResolvedRoute Resolve(ParsedUrl url)
    {
      Match match = Regex.Match(url.Path);
      if (!match.Success)
        return null;
      return ResolveRecursive(match, Node, url);
    }

    /// <summary>
    /// Depth-first: the first child, in order, that yields a route wins, so the deepest matched
    /// descendant is preferred over the node itself.
    /// </summary>
    public ResolvedRoute ResolveRecursive(Match match, RouteRegexNode node, ParsedUrl url)
    {
      Group parentRegexMatchGroup = match.Groups[node.RegexGroupName];
      if (parentRegexMatchGroup.Success) {
        for (int i = 0, count = node.ChildNodes.Count; i < count; i++) {
          ResolvedRoute resolvedItem = ResolveRecursive(match, node.ChildNodes[i], url);
          if (resolvedItem!=null)
            return resolvedItem;
        }
        return BuildResolvedRoute(match, node, url);
      }
      return null;
    }

    public ResolvedRoute BuildResolvedRoute(Match match, RouteRegexNode node, ParsedUrl url)
    {
      // Building resolves route sequence
      int resolvedItemsCount = 1;
      var currentNode = node;
      while (currentNode.Parent!=null) {
        currentNode = currentNode.Parent;
        resolvedItemsCount++;
      }
      // The array runs from the root at index 0 to the matched node at the end, so a node three
      // levels deep gives three items.
      var resolvedItems = new ResolvedRouteItem[resolvedItemsCount];
      currentNode = node;
      int currentResolvedItemIndex = resolvedItemsCount-1;
      var args = new RouteTargetFactoryArgs() {
        Url = url
      };
      // Targets are created from the matched node upward, so CreateTarget runs leaf first; the
      // same args object is reused, with Node changed each time.
      while (currentNode!=null) {
        args.RouteExpressionMatch = match;
        args.Node = currentNode;
        resolvedItems[currentResolvedItemIndex] = new ResolvedRouteItem() {
          Target = currentNode.RouterItem.TargetFactoryConfiguration.CreateTarget(args),
          Route = currentNode.RouterItem.SourceRoute,
        };
        currentNode = currentNode.Parent;
        currentResolvedItemIndex--;
      }
      // A second pass links neighbours once all targets exist. Each node but the last gets its
      // child's target, and each node but the root gets its parent's target, through optional
      // delegates on the node's own configuration.
      currentResolvedItemIndex = resolvedItemsCount - 1;
      currentNode = node;
      while (currentNode!=null) {
        if (currentResolvedItemIndex!=resolvedItemsCount-1) {
          var setChildTarget = currentNode.RouterItem.TargetFactoryConfiguration.SetChildTarget;
          if (setChildTarget!=null)
            setChildTarget(resolvedItems[currentResolvedItemIndex].Target, resolvedItems[currentResolvedItemIndex + 1].Target);
        }
        if (currentResolvedItemIndex!=0) {
          var setParentTarget = currentNode.RouterItem.TargetFactoryConfiguration.SetParentTarget;
          if (setParentTarget!=null)
            setParentTarget(resolvedItems[currentResolvedItemIndex].Target, resolvedItems[currentResolvedItemIndex - 1].Target);
        }
        currentNode = currentNode.Parent;
        currentResolvedItemIndex--;
      }
      return new ResolvedRoute(resolvedItems);
    }
  }
}
