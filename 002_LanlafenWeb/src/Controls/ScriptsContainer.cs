using System;
using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Use this control as a container for page scripts.
  /// </summary>
  public class ScriptsContainer: Control
  {
    /// <inheritdoc/>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // The container registers under its type key. Items.Add throws if a second container on the
      // same page registers.
      Page.Items.Add(typeof(ScriptsContainer), this);
    }

    /// <summary>
    /// Gets the current <see cref="ScriptsContainer"/> from <see cref="Page.Items">dictionary</see>; returns <see langword="null"/> if it doesn't exist.
    /// </summary>
    /// <param name="page">The page to look in.</param>
    /// <returns>Current <see cref="ScriptsContainer"/>.</returns>
    public static ScriptsContainer GetCurrent(Page page)
    {
      if (page == null)
        throw new ArgumentNullException("page");
      // Null before the container's OnInit runs, or when the page has none.
      return page.Items[typeof(ScriptsContainer)] as ScriptsContainer;
    }
  }
}
