/*
 * Keeps a collection of child configs in step with a parent config: each added item is also added
 * to the parent's Controls and gets the parent as its ParentConfig.
 */
using Lanlafen.Utilities;

namespace Lanlafen.Web.Controls
{
  public class CustomConfigCollection : Collection<Config>
  {
    private readonly Config parent;

    protected override void OnAdd(Config item)
    {
      base.OnAdd(item);
      parent.Controls.Add(item);
      item.ParentConfig = parent;
    }

    public CustomConfigCollection(Config parent)
    {
      this.parent = parent;
    }
  }
}
