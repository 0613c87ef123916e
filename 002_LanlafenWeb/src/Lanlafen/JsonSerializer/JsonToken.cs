/*
 * A mutable data holder for one JSON token, where each property simply reads and writes its
 * private field with no checks, so null or any other value is kept as given. Because List holds
 * further JsonToken instances, tokens can nest into a tree, while Value and ValueType describe the
 * token's own content.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Lanlafen.JsonSerializer
{
  public class JsonToken
  {
    private string type;

    public string Type
    {
      get { return type; }
      set { type = value; }
    }

    private List<JsonToken> list;

    public List<JsonToken> List
    {
      get { return list; }
      set { list = value; }
    }

    private string value;

    public string Value
    {
      get { return this.value; }
      // The this qualifier picks the field, because the setter's implicit parameter is also named
      // value.
      set { this.value = value; }
    }

    private JsonTokenValueType valueType;

    public JsonTokenValueType ValueType
    {
      get { return valueType; }
      set { valueType = value; }
    }

    private List<TokenItem> tokenItems;

    public List<TokenItem> TokenItems
    {
      get { return tokenItems; }
      set { tokenItems = value; }
    }

  }
}
