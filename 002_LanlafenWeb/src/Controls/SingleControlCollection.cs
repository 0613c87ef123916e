/*
 * Holds one child control for its owner: Add and the Value setter clear existing children before
 * adding, so Value reads the child at index 0.
 */
using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Holds at most one control; adding another replaces it.
  /// </summary>
  public class SingleControlCollection<TControl> : ControlCollection
    where TControl : Control
  {
    public TControl Value
    {
      get { return Count > 0 ? (TControl) this[0] : null; }
      set {
        // Clearing before the null check lets setting null empty the collection.
        Clear();
        if (value != null)
          Add(value);
      }
    }

    public override void Add(Control child)
    {
      Clear();
      base.Add(child);
    }

    public SingleControlCollection(Control owner)
      : base(owner)
    {
    }
  }
}
