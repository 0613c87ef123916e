namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// By default it descends through bracket groups and sequences, and does nothing at leaves.
  /// Overrides call base to keep descending.
  /// </summary>
  internal class ParsedRouteFormatVisitor
  {
    #region Public methods

    /// <summary>
    /// Visits the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    public virtual void Visit(RouteFormatQueryParameter node)
    {
    }

    /// <summary>
    /// Visits the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    public virtual void Visit(RouteFormatBracketsNode node)
    {
      node.InnerNode.VisitBy(this);
    }

    /// <summary>
    /// Visits the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    public virtual void Visit(RouteFormatNodeSequence node)
    {
      // The count is read once, so nodes added during the visit are not visited.
      for (int i = 0, count = node.Nodes.Count; i < count; i++)
        node.Nodes[i].VisitBy(this);
    }

    /// <summary>
    /// Visits the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    public virtual void Visit(RouteFormatParameterNode node)
    {
    }

    /// <summary>
    /// Visits the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    public virtual void Visit(RouteFormatPlainTextNode node)
    {
    }
    #endregion
  }
}
