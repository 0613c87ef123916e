/*
 * Attribute that gives an enum field the value written to JSON in place of the field's own value.
 */
using System;

namespace Lanlafen.Web.Controls
{
  public class JsonValueAttribute: Attribute
  {
    private object value;

    public object Value
    {
      get { return value; }
      set { this.value = value; }
    }

    public JsonValueAttribute(object value)
    {
      this.Value = value;
    }

    public JsonValueAttribute()
    {
    }
  }
}
