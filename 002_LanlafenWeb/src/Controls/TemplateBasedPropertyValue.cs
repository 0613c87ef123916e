using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A value built from a template, instantiated into its container and rendered as HTML.
  /// </summary>
  public class TemplateBasedPropertyValue
  {
    private readonly Control templateContentContainer;

    public Control TemplateContentContainer
    {
      get { return templateContentContainer; }
    }

    public void Render(HtmlTextWriter writer)
    {
      templateContentContainer.RenderControl(writer);
    }

    public TemplateBasedPropertyValue(ITemplate template)
    {
      if (template != null) {
        templateContentContainer = new Control();
        template.InstantiateIn(templateContentContainer);
      }
    }
  }
}
