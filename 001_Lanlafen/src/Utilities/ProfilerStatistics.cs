/*
 * Writes a tree of profiler nodes as tab-indented text, one line per node with its elapsed
 * milliseconds, or "?" when the node is not closed.
 */
using System.Collections.Generic;
using System.IO;

namespace Lanlafen.Utilities
{
  public class ProfilerStatistics
  {
    private List<ProfilerStatisticsNode> nodes = new List<ProfilerStatisticsNode>();

    public List<ProfilerStatisticsNode> Nodes
    {
      get { return nodes; }
    }

    public void Render(TextWriter writer)
    {
      for (int i = 0; i < nodes.Count; i++) {
        RenderNode(writer, nodes[i], 0);
      }
      writer.WriteLine("-----------");
    }

    private void RenderNode(TextWriter writer, ProfilerStatisticsNode node, int indent)
    {
      // A node titled "root" prints only a separator line and renders its children at the same
      // indent, so it adds no nesting level.
      if (node.Title == "root") {
        writer.WriteLine("-----------");
        for (int i = 0; i < node.childNodes.Count; i++) {
          RenderNode(writer, node.childNodes[i], indent);
        }
        return;
      }
      for (int i = 0; i < indent; i++)
        writer.Write('\t');
      if (node.closed)
        writer.Write("{0} : {1} ms\n", node.Title, node.Summary.TotalMilliseconds);
      else
        writer.Write("{0} : ? ms\n", node.Title);
      for (int i = 0; i < node.childNodes.Count; i++) {
        RenderNode(writer, node.childNodes[i], indent + 1);
      }
    }
  }
}
