using Lanlafen.Web.Controls;

namespace Lanlafen.Web.Forms.UI
{
  /// <summary>
  /// The config of a constant command argument: the constant, written as <c>value</c>.
  /// </summary>
  public class ConstCommandArgumentConfig : CommandArgumentConfig
  {
    private static readonly ConstProperty<object> valueProperty = new ConstProperty<object> {PropertyName = "value"};

    public object Value
    {
      get { return Get(valueProperty); }
      set { Set(valueProperty, value); }
    }
  }
}
