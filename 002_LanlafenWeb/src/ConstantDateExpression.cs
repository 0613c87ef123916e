using System;
using Lanlafen.JsonSerializer;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web
{
  /// <summary>
  /// Renders the date as <c>new Date(ms)</c>, with the milliseconds since the Unix epoch in UTC.
  /// </summary>
  public class ConstantDateExpression : ConstantExpressionBase
  {
    private readonly DateTime value;

    public DateTime Value {
      get { return value; }
    }

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("new Date(");
      writer.Write((double) ((value.ToUniversalTime().Ticks - JsonSerializerConfiguration.DatetimeMinTimeTicks) / TimeSpan.TicksPerMillisecond));
      writer.Write(')');
    }

    public ConstantDateExpression(Js js, DateTime value, bool optimized) : base(optimized, js)
    {
      this.value = value;
    }

    internal ConstantDateExpression(Js js, DateTime value) : base(false, js)
    {
      this.value = value;
    }
  }
}
