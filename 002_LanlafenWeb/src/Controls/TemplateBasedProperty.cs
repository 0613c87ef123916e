using System.IO;
using System.Web;
using System.Web.UI;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Represents an <see cref="Property{T}"/> that accepts one or more templates as a value.
  /// </summary>
  public abstract class TemplateBasedProperty : Property<TemplateBasedPropertyValue>
  {
    /// <summary>
    /// Renders a specified value into a string.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <returns>rendered value</returns>
    public string RenderValue(TemplateBasedPropertyValue value)
    {
      // Returns null when there is no value or no template container. Otherwise returns the HTML
      // the value renders.
      if (value != null && value.TemplateContentContainer != null) {
        StringWriter stringWriter = new StringWriter();
        HtmlTextWriter writer = new HtmlTextWriter(stringWriter);
        value.Render(writer);
        return stringWriter.ToString();
      }
      return null;
    }

    /// <summary>
    /// The own value always wins; the container value is ignored, even when the own value is null.
    /// </summary>
    public override TemplateBasedPropertyValue Merge(TemplateBasedPropertyValue ownValue, TemplateBasedPropertyValue containerValue)
    {
      return ownValue;
    }
  }

}
