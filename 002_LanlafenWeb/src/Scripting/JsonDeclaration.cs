using System.Collections.Generic;
using Lanlafen.Utilities;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// JavaScript object literal built from ordered name/value items. Items are rendered in the order
  /// they were added.
  /// </summary>
  public class JsonDeclaration : JsObject
  {
    private readonly List<JsonItem> items;

    /// <summary>
    /// Add the specified member and value to this json declaration.
    /// </summary>
    /// <param name="memberName">The <see cref="JsonItem.MemberName"/></param>
    /// <param name="value">The <see cref="JsonItem.Value"/>.</param>
    public void Add(string memberName, double? value)
    {
      items.Add(new JsonItem(js, memberName, value));
    }
    /// <summary>
    /// Add the specified member and value to this json declaration.
    /// </summary>
    /// <param name="memberName">The <see cref="JsonItem.MemberName"/></param>
    /// <param name="value">The <see cref="JsonItem.Value"/>.</param>
    public void Add(string memberName, int? value)
    {
      items.Add(new JsonItem(js, memberName, value));
    }
    /// <summary>
    /// Add the specified member and value to this json declaration.
    /// </summary>
    /// <param name="memberName">The <see cref="JsonItem.MemberName"/></param>
    /// <param name="value">The <see cref="JsonItem.Value"/>.</param>
    public void Add(string memberName, bool? value)
    {
      items.Add(new JsonItem(js, memberName, value));
    }
    /// <summary>
    /// Add the specified member and value to this json declaration.
    /// </summary>
    /// <param name="memberName">The <see cref="JsonItem.MemberName"/></param>
    /// <param name="value">The <see cref="JsonItem.Value"/>.</param>
    public void Add(string memberName, string value)
    {
      items.Add(new JsonItem(js, memberName, value));
    }
    /// <summary>
    /// Add the specified member and value to this json declaration.
    /// </summary>
    /// <param name="memberName">The <see cref="JsonItem.MemberName"/></param>
    /// <param name="value">The <see cref="JsonItem.Value"/>.</param>
    public void Add(string memberName, JsObject value)
    {
      items.Add(new JsonItem(js, memberName, value));
    }

    /// <summary>
    /// Adds the specified <paramref name="item"/> to this json declaration.
    /// </summary>
    public void Add(JsonItem item)
    {
      items.Add(item);
    }

    /// <summary>
    /// Add the specified <paramref name="items"/> to this json declaration.
    /// </summary>
    public void Add(params JsonItem[] items)
    {
      // The array is copied into the list. Later changes to the array are not reflected.
      this.items.AddRange(items);
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      for (int i = 0, count = items.Count; i < count; i++) {
        JsonItem item = items[i];
        // Static constants have no child expressions, so the visitor skips them.
        if (item.IsNotStaticConstant)
          item.Value.VisitBy(visitor);
      }
    }

    #region Private \ internal methods

    private static void Render(JavaScriptWriter writer, JsonItem jsonItem)
    {
      // A name is left unquoted when OmitQuotes is set or when it is a valid identifier. Otherwise
      // it is written as an escaped string in double quotes.
      if (jsonItem.OmitQuotes || !JsonItem.QuotesAreRequiredForFieldName(jsonItem.MemberName)) {
        writer.Write(jsonItem.MemberName);
      }
      else {
        writer.WriteEscapedString(jsonItem.MemberName);
      }
      writer.Write(':');
      jsonItem.Value.RenderExpression(writer);
    }

    #endregion

    // Overrides

    protected override void Render(JavaScriptWriter writer)
    {
      writer.NewLine();
      writer.WriteOpenFigureBracket();
      writer.IncreaseIdent();
      var count = items.Count;
      // An empty declaration still renders as an opening and closing brace on separate lines.
      if (count > 0) {
        writer.NewLine();
        Render(writer, items[0]);
        // Commas go before every item except the first, so there is no trailing comma.
        for (int i = 1; i < count; i++) {
          writer.WriteComma();
          writer.NewLine();
          Render(writer, items[i]);
        }
      }
      writer.DecreaseIdent();
      writer.NewLine();
      writer.WriteCloseFigureBracket();
    }

    // Constructors

    public JsonDeclaration(Js js) : base(js)
    {
      items = new List<JsonItem>();
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="JsonDeclaration"/> class.
    /// </summary>
    /// <param name="items">The <see cref="JsonItem"/>s to initialize from.</param>
    internal JsonDeclaration(Js js, params JsonItem[] items):base(js)
    {
      this.items = new List<JsonItem>(items.Length);
      for (int i = 0; i < items.Length; i++)
        this.items.Add(items[i]);
    }
  }
}
