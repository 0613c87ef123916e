/*
 * Base for constant script expressions: stores an optimize flag, set once at construction, next to
 * the owning Js context.
 */
namespace Lanlafen.Web
{
  public abstract class ConstantExpressionBase : Lanlafen.Web.Scripting.JsObject
  {
    private bool optimize;

    public bool Optimize {
      get { return optimize; }
    }

    internal ConstantExpressionBase(bool optimize, Lanlafen.Web.Scripting.Js js) : base(js)
    {
      this.optimize = optimize;
    }
  }
}
