/*
 * Builds URLs from objects. Create turns router items into a tree of renderer nodes, one per
 * target type, and a visitor fills each node's path renderers from its parsed route format.
 * GetAllTargets collects the chain of objects around a target: ancestors come from parent getters
 * or parent constructors, then the target itself and its descendants come from child getters.
 * GetUrl writes each object's path segments in that order, joined by '/', and then appends every
 * node's query parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lanlafen.Utilities;

namespace Lanlafen.Web.Routing
{
  internal class UrlRenderer
  {
    /// <summary>
    /// Gets the node index.
    /// </summary>
    public Dictionary<Type, UrlRendererNode> NodeIndex = new Dictionary<Type, UrlRendererNode>();

    /// <summary>
    /// Gets the root nodes array.
    /// </summary>
    public List<UrlRendererNode> Nodes = new List<UrlRendererNode>();

    /// <summary>
    /// Creates a new instance of <see cref="UrlRenderer"/> class.
    /// </summary>
    /// <param name="routerNodes">The router root nodes.</param>
    public static UrlRenderer Create(List<RouterItem> routerItems)
    {
      UrlRenderer result = new UrlRenderer();
      for (int i = 0, count = routerItems.Count; i<count; i++)
        result.CreateNode(routerItems[i]);
      result.CreateRenderers();
      return result;
    }

    private UrlRendererNode CreateNode(RouterItem routerItem)
    {
      // Items that only map URLs to objects get no node. Their child items are skipped too,
      // because the recursion below never runs for them.
      if (routerItem.SourceRoute.Direction == RouteDirection.UrlToObject)
        return null;

      UrlRendererNode node = new UrlRendererNode
        {
          Route = routerItem,
          ParsedRouteFormat = routerItem.RouteFormat
        };

      // Resolve constructor
      // A type without a usable constructor is not an error. Constructor stays null, so the parent
      // walk in GetAllTargets cannot pass this node unless a GetParentTarget is given.
      try {
        node.Constructor = routerItem.TargetType.CreateConstructor();
        }
      catch {}

      // Attach the node to index
      Nodes.Add(node);
      // NodeIndex keeps one node per target type. A later item with the same type replaces the
      // index entry, while both nodes stay in Nodes.
      NodeIndex[node.Route.TargetType] = node;

      // Resolving children
      for (int i = 0, count = routerItem.Items.Count; i<count; i++) {
        UrlRendererNode childNode = CreateNode(routerItem.Items[i]);
        if (childNode!=null)
          childNode.Parent = node;
      }
      return node;
    }

    /// <summary>
    /// Creates renderers for all nodes.
    /// </summary>
    public void CreateRenderers()
    {
      // A single visitor is reused for all nodes. Target and Node are reset before each visit, so
      // segment renderers go into the node being visited.
      UrlRendererFactoryVisitor targetVisitor = new UrlRendererFactoryVisitor();
      for (int i = 0, count = Nodes.Count; i<count; i++) {
        UrlRendererNode node = Nodes[i];
        targetVisitor.Target = node.PathRenderers;
        targetVisitor.Node = node;
        node.ParsedRouteFormat.VisitBy(targetVisitor);
      }
    }

    /// <summary>
    /// Gets all targets.
    /// </summary>
    public TargetNodePair[] GetAllTargets(object rootTarget)
    {
      List<TargetNodePair> childTargetNodes = null;
      List<TargetNodePair> parentTargets = null;

      // Resolving children
      object nextChild = rootTarget;
      // The root itself is the first entry. The walk stops at a null child, at a node without
      // GetChildTarget, or at an object whose exact runtime type is not indexed, so subclasses do
      // not match.
      while (nextChild!=null) {
        UrlRendererNode node;
        if (NodeIndex.TryGetValue(nextChild.GetType(), out node)) {
          if (childTargetNodes==null)
            childTargetNodes = new List<TargetNodePair>();
          childTargetNodes.Add(new TargetNodePair {Node = node, Target = nextChild});
          RouteChildTargetGetter getChild = node.Route.UrlFactoryConfiguration.GetChildTarget;
          if (getChild!=null)
            nextChild = getChild(nextChild);
          else
            nextChild = null;
        }
        else {
          break;
        }
      }

      // Resolving parent
      object nextParent = rootTarget;
      while (nextParent!=null) {
        UrlRendererNode node;
        if (NodeIndex.TryGetValue(nextParent.GetType(), out node)) {
          // The child walk already added the root, so it is skipped here to avoid listing it
          // twice.
          if (nextParent!=rootTarget) {
            if (parentTargets==null)
              parentTargets = new List<TargetNodePair>();
            parentTargets.Add(new TargetNodePair {Node = node, Target = nextParent});
          }
          // A parent getter is used first. Without one, the parent node's constructor makes a
          // fresh instance to continue the walk from. With neither, the walk ends.
          RouteParentTargetGetter getParent = node.Route.UrlFactoryConfiguration.GetParentTarget;
          if (getParent!=null)
            nextParent = getParent(nextParent);
          else if (node.Parent!=null && node.Parent.Constructor!=null)
            nextParent = node.Parent.Constructor();
          else
            nextParent = null;
        }
        else {
          break;
        }
      }

      // If the root's type is not indexed, both lists stay null and the result is empty, so GetUrl
      // returns an empty string.
      int totalCountOfNodes = (childTargetNodes==null ? 0 : childTargetNodes.Count) +
        (parentTargets==null ? 0 : parentTargets.Count);

      int countOfParentNodes = parentTargets==null ? 0 : parentTargets.Count;
      // Merging list of descendants and ancestors 
      TargetNodePair[] result = new TargetNodePair[totalCountOfNodes];
      // Ancestors were collected nearest first, so they are copied in reverse. Example: for root C
      // with parents [B, A] and children [C, D], the result is [A, B, C, D].
      for (int i = 0; i<countOfParentNodes; i++)
        result[i] = parentTargets[countOfParentNodes - i - 1];
      for (int i = 0; i<totalCountOfNodes - countOfParentNodes; i++)
        result[countOfParentNodes + i] = childTargetNodes[i];
      return result;
    }

    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>Url</returns>
    public string GetUrl(object target)
    {
      if (target==null)
        return null;

      UrlRenderingContext context = new UrlRenderingContext {Writer = new StringBuilder()};
      TargetNodePair[] targets = GetAllTargets(target);
      for (int i = 0, count = targets.Length; i<count; i++) {
        TargetNodePair pair = targets[i];
        // A node with an empty path adds neither a segment nor a separator, but its query
        // parameters are still rendered in the second pass.
        if (!pair.Node.ParsedRouteFormat.Path.IsEmpty) {
          int position = context.Writer.Length;
          // A '/' goes only between segments, never at the start, and is not added when the
          // previous text already ends with one.
          if (position != 0) {
            char lastChar = context.Writer[position - 1];
            if (lastChar != '/')
              context.Writer.Append('/');
          }
          List<UrlSegmentRenderer> renderers = pair.Node.PathRenderers;
          context.CurrentObject = pair.Target;
          for (int j = 0, renderersCount = renderers.Count; j<renderersCount; j++) {
            renderers[j].Render(context);
          }
        }
      }
      // Query renderers run in a second pass so they all follow the complete path, in the same
      // ancestor-to-descendant order.
      for (int i = 0, count = targets.Length; i<count; i++) {
        TargetNodePair pair = targets[i];
        List<QueryParameterRenderer> renderers = pair.Node.QueryRenderers;
        context.CurrentObject = pair.Target;
        for (int j = 0, renderersCount = renderers.Count; j<renderersCount; j++) {
          renderers[j].Render(context);
        }
      }
      return context.Writer.ToString();
    }

    /// <summary>
    /// Pair of <see cref="UrlRendererNode"/> and target.
    /// </summary>
    public struct TargetNodePair
    {
      /// <summary>
      /// Gets the node.
      /// </summary>
      public UrlRendererNode Node;

      /// <summary>
      /// Gets the target.
      /// </summary>
      public object Target;
    }
  }
}
