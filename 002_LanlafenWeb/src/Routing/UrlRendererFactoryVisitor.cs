/*
 * Walks a parsed route format and turns its nodes into URL renderers for Node's route. Plain text
 * and parameters go into the current Target list, query parameters go into Node's query renderers,
 * and repeated bracket groups go into a nested array renderer. Getters are looked up by parameter
 * name in the route's URL factory configuration, taking the first match.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lanlafen.Web.Routing
{
  internal class UrlRendererFactoryVisitor: ParsedRouteFormatVisitor
  {
    public List<UrlSegmentRenderer> Target;
    public ParamArrayUrlRenderer CurrentArrayRenderer;
    public UrlRendererNode Node;

    public override void Visit(RouteFormatQueryParameter queryParameter)
    {
      var getter = Node.Route.UrlFactoryConfiguration.ParameterGetters
        .Where(p => p.ParameterName == queryParameter.ParameterName)
        .FirstOrDefault();
      // A query parameter with no matching getter, or with no single-value getter, produces no
      // renderer.
      if (getter!=null && getter.GetValue != null)
        Node.QueryRenderers.Add(new QueryParameterRenderer() {
          GetValue = getter.GetValue,
          QueryParameterName = queryParameter.QueryParameterName
        });
    }

    public override void Visit(RouteFormatBracketsNode node)
    {
      // Only repeating brackets open a nested renderer; other bracket options render their
      // contents inline in the current list.
      if (node.Option==RouteFormatBracketsOption.OneOrMore
        || node.Option==RouteFormatBracketsOption.ZeroOrMore) {
        // The outer target and array renderer are saved and restored, so that nested repeating
        // groups each fill their own Formatters list.
        var parentArrayRenderer = CurrentArrayRenderer;
        var parentTarget = Target;
        var arrayRenderer = new ParamArrayUrlRenderer() {
          Formatters = new List<UrlSegmentRenderer>()
        };
        Target.Add(arrayRenderer);
        CurrentArrayRenderer = arrayRenderer;
        Target = arrayRenderer.Formatters;
        base.Visit(node);
        CurrentArrayRenderer = parentArrayRenderer;
        Target = parentTarget;
      }
      else
        base.Visit(node);
    }

    public override void Visit(RouteFormatParameterNode node)
    {
      if (CurrentArrayRenderer!=null) {
        var getter = Node.Route.UrlFactoryConfiguration.ParameterGetters
          .Where(p => p.ParameterName == node.ParameterName)
          .FirstOrDefault();
        // Inside a repeating group, each parameter with a multi-value getter sets the array
        // renderer's GetValues, so the last one visited wins. An item renderer is added even when
        // there is no getter.
        if (getter != null && getter.GetValues != null)
          CurrentArrayRenderer.GetValues = getter.GetValues;
        Target.Add(new ParamArrayItemUrlRenderer());
      }
      else {
        var getter = Node.Route.UrlFactoryConfiguration.ParameterGetters
          .Where(p => p.ParameterName == node.ParameterName)
          .FirstOrDefault();
        // Outside a group, a parameter with no single-value getter is left out of the URL.
        if (getter != null && getter.GetValue != null)
          Target.Add(new ParamUrlRenderer() {GetValue = getter.GetValue});
      }
    }

    public override void Visit(RouteFormatPlainTextNode node)
    {
      Target.Add(new PlainTextUrlRenderer {Text = node.Text});
    }
  }
}
