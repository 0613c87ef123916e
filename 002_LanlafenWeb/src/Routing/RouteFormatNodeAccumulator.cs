namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Collects the sibling nodes of one parse level.
  /// </summary>
  internal class RouteFormatNodeAccumulator
  {
    private readonly RouteFormatNodeSequence sequence = new RouteFormatNodeSequence();

    public void Add(RouteFormatNode node)
    {
      sequence.Nodes.Add(node);
    }

    /// <summary>
    /// Gets <see langword="null"/> when nothing was added, the node itself when there is one, and
    /// a sequence otherwise.
    /// </summary>
    public RouteFormatNode GetNode()
    {
      if (sequence.Nodes.Count == 0)
        return null;
      return sequence.Nodes.Count == 1 ? sequence.Nodes[0] : sequence;
    }
  }
}
