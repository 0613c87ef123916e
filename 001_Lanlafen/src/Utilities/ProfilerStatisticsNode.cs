using System;
using System.Collections.Generic;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// One timed node of a profiler tree, rendered by <see cref="ProfilerStatistics"/>.
  /// </summary>
  public class ProfilerStatisticsNode
  {
    internal readonly List<ProfilerStatisticsNode> childNodes = new List<ProfilerStatisticsNode>();
    internal bool closed;
    private TimeSpan summary;

    public string Title { get; private set; }

    /// <summary>
    /// Gets the elapsed time the node was closed with.
    /// </summary>
    public TimeSpan Summary
    {
      get { return summary; }
    }

    public void AddChild(ProfilerStatisticsNode node)
    {
      childNodes.Add(node);
    }

    /// <summary>
    /// Closes the node with its elapsed time.
    /// </summary>
    public void Close(TimeSpan elapsed)
    {
      summary = elapsed;
      closed = true;
    }

    public ProfilerStatisticsNode(string title)
    {
      Title = title;
    }
  }
}
