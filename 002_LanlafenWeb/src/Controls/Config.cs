/*
 * Keeps a control's configuration as property/value pairs and turns them into a JSON object
 * declaration for the client-side control. Values live in two stores: a dictionary keyed by
 * property for lookup, and a list that keeps the order in which properties were first stored, for
 * rendering. Each entry is a struct that carries its own list index, so every change is written
 * back to both stores. Once a parent config is assigned, this config's values are merged into the
 * parent, and later Get and Set calls go to the parent. CreateJsInstance, GetInstance and AddTo
 * all render this config's own list and skip null values.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Lanlafen.Web.Scripting;
using Lanlafen.Utilities;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Abstract config, which can be applied as <see cref="ControlBase.Config"/> on javascript control side.
  /// </summary>
  [ParseChildren(true)]
  [System.ComponentModel.ToolboxItem(false)]
  public class Config : Control, IJsObjectAccessor
  {
    /// <summary>
    /// Lookup by property. The stored struct is a copy, so changing a fetched entry alone would not
    /// change the matching list entry.
    /// </summary>
    private readonly Dictionary<IProperty, PropertyValuePair> propertyValueIndex = new Dictionary<IProperty, PropertyValuePair>();
    /// <summary>
    /// Render order: entries appear in the order their property was first stored, and each entry's
    /// Index is its slot in this list.
    /// </summary>
    private readonly List<PropertyValuePair> propertyValueList = new List<PropertyValuePair>();
    
    private Config parentConfig;
    private JsManager jsManager;
    private Js js;
    private ConfigurableControl owner;

    /// <summary>
    /// Gets owner configurable control of <see cref="ConfigurableControl.Config">its config</see>.
    /// </summary>
    public ConfigurableControl Owner
    {
      get { return owner; }
      set { owner = value; }
    }

    /// <summary>
    /// Gets the <see cref="Scripting.Js"/> object of <see cref="JsManager"/> this instance is associated with.
    /// </summary>
    public Js Js
    {
      get
      {
        // Resolved lazily through JsManager and cached, so this only works once the control sits
        // on a page that has a JsManager.
        return js ?? (js = JsManager.Js);
      }
    }

    /// <summary>
    /// Gets the <see cref="JsManager"/> this instance is associated with.
    /// </summary>
    public JsManager JsManager
    {
      get
      {
        // Looks up the page's JsManager on first access and caches it, so Page must already be
        // set.
        return jsManager ?? (jsManager = Lanlafen.Web.Controls.JsManager.GetCurrent(Page));
      }
    }
    
    /// <summary>
    /// Overrides default <see cref="GetInstance()"/> method which returns instantiated <see cref="JsObject"/>.
    /// </summary>
    public JsObject GetInstance()
    {
      return CreateJsInstance();
    }

    /// <summary>
    /// Add a new <see cref="JsonValue"/> which defines this configuration instance to the specified array.
    /// </summary>
    public void AddTo(ArrayDeclaration array)
    {
      array.Add(CreateJsInstance());
    }

    /// <summary>
    /// Sets a new value for the specified property.
    /// </summary>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <param name="property">Property to set a value of.</param>
    /// <param name="value">New value.</param>
    public void Set<TValue>(Property<TValue> property, TValue value)
    {
      // With a parent assigned, the value is written to the parent and this instance's own stores
      // are left as they are.
      if (parentConfig!=null)
        parentConfig.Set(property, value);
      else {
        PropertyValuePair valuePair;
        // An existing entry is overwritten even with null; a null entry keeps its place and is
        // skipped when rendering. A new property with a null value is not stored at all.
        // Equals(value, null) is false for a boxed value type, so 0 or false is stored.
        if (propertyValueIndex.TryGetValue(property, out valuePair)) {
          valuePair.Value = value;
          // Both stores hold copies of the struct, so the changed copy is written back to each,
          // and the unchanged Index keeps the slot. Example: setting A, then B, then A again
          // leaves the list as [A, B], with A updated at slot 0.
          propertyValueIndex[valuePair.Property] = valuePair;
          propertyValueList[valuePair.Index] = valuePair;
        } else if(!Equals(value, null))
          AddValue(property, value);
      }
    }
    
    /// <summary>
    /// Gets the corresponding value for the specifed property.
    /// </summary>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <param name="property">The property.</param>
    public TValue Get<TValue>(Property<TValue> property)
    {
      if (parentConfig!=null)
        return parentConfig.Get(property);
      PropertyValuePair valuePair;
      // A missing property and a stored null both give default(TValue); otherwise the stored
      // object is cast back to TValue.
      return propertyValueIndex.TryGetValue(property, out valuePair) ? (valuePair.Value!=null ? (TValue) valuePair.Value : default(TValue)) : default(TValue);
    }


    /// <summary>
    /// Returns null when the property is absent or cleared. Otherwise it returns a new collection
    /// that wraps each stored value in an ArrayItem, so edits to it are kept only after it is
    /// passed back to SetArray.
    /// </summary>
    public Utilities.Collection<ArrayItem<TValue>> GetArray<TValue>(ArrayProperty<TValue> property)
    {
      if (parentConfig!=null)
        return parentConfig.GetArray<TValue>(property);
      PropertyValuePair valuePair;
      Utilities.Collection<ArrayItem<TValue>> result = null;
      if ((propertyValueIndex.TryGetValue(property, out valuePair))
        && (valuePair.Value!=null)) {
        result = new Utilities.Collection<ArrayItem<TValue>>();
        // SetArray and AddArrayValue store array values as a List<TValue> of unwrapped items, not
        // as the ArrayItem collection.
        var values = (List<TValue>) valuePair.Value;
        for (int i=0; i < values.Count; i++)
          result.Add(new ArrayItem<TValue>() {Value = values[i]});
      }
      return result;
    }

    public void SetArray<TValue>(ArrayProperty<TValue> property, Utilities.Collection<ArrayItem<TValue>> value)
    {
      if (parentConfig!=null)
        parentConfig.SetArray(property, value);
      else {
        PropertyValuePair valuePair;
        if (propertyValueIndex.TryGetValue(property, out valuePair)) {
          // A null value clears the array.
          var values = value == null ? null : new List<TValue>();
          // Items are unwrapped and copied, so later edits to the caller's collection do not reach
          // the stored list.
          for (int i=0; value != null && i < value.Count; i++)
            values.Add(value[i].Value);
          valuePair.Value = values;
          propertyValueIndex[valuePair.Property] = valuePair;
          propertyValueList[valuePair.Index] = valuePair;
        } else if(value!=null)
          AddArrayValue(property, value);
      }
    }

    /// <summary>
    /// Gets the parent config.
    /// </summary>
    public Config ParentConfig
    {
      get { return parentConfig; }
      set {
        // The parent can be assigned only once; a second assignment throws.
        if(parentConfig!=null)
          throw new InvalidOperationException("Parent property is already set.");
        parentConfig = value;
        // Pushes this config's non-null values up to the parent. If the parent already holds the
        // property, the property's Merge combines the two, with this config's value passed first.
        // Otherwise the value is appended to the parent's list. This config's own list is left as
        // it was.
        for (int i = 0, count = propertyValueList.Count; i < count; i++) {
          PropertyValuePair pair = propertyValueList[i];
          if (pair.Value==null)
            continue;
          IProperty property = pair.Property;
          PropertyValuePair parentPair;
          if (parentConfig.propertyValueIndex.TryGetValue(property, out parentPair)) {
            parentPair.Value = property.Merge(pair.Value, parentPair.Value);
            parentConfig.propertyValueIndex[property] = parentPair;
            parentConfig.propertyValueList[parentPair.Index] = parentPair;
          } else
            parentConfig.AddValue(property, pair.Value);
        }
      }
    }

    /// <summary>
    /// Renders each non-null entry into a new JSON declaration in list order. It is virtual so
    /// derived configs can change the output.
    /// </summary>
    public virtual JsonDeclaration CreateJsInstance()
    {
      var written = Js.Json();
      for (int i = 0, count = propertyValueList.Count; i < count; i++) {
        PropertyValuePair p = propertyValueList[i];
        if (p.Value != null)
          p.Property.Render(Js, p.Value, written);
      }
      return written;
    }

    private void AddValue(IProperty property, object value)
    {
      // The count is read before Add, so it equals the new entry's slot in the list.
      int j = propertyValueList.Count;
      var p = new PropertyValuePair {Index = j, Property = property, Value = value};
      propertyValueList.Add(p);
      propertyValueIndex[property] = p;
    }

    private void AddArrayValue<TValue>(IProperty property, Utilities.Collection<ArrayItem<TValue>> value)
    {
      // Copies the unwrapped items, so the stored list does not depend on the caller's collection.
      var values = new List<TValue>();
      for (int i=0; i < value.Count; i++)
        values.Add(value[i].Value);
      int j = propertyValueList.Count;
      var p = new PropertyValuePair {Index = j, Property = property, Value = values};
      propertyValueList.Add(p);
      propertyValueIndex[property] = p;
    }

    /// <summary>
    /// Merges another config's entries into this instance's own stores and does not forward to a
    /// parent. A matching property goes through Merge with the imported value first; a new property
    /// is appended. Unlike the ParentConfig setter, null imported values are not skipped: they are
    /// stored and then skipped when rendering.
    /// </summary>
    public void ImportValues(Config config)
    {
      for (int i = 0, count = config.propertyValueList.Count; i < count; i++) {
        PropertyValuePair importedPair = config.propertyValueList[i];
        PropertyValuePair ownPair;
        if (propertyValueIndex.TryGetValue(importedPair.Property, out ownPair)) {
          ownPair.Value = ownPair.Property.Merge(importedPair.Value, ownPair.Value);
          propertyValueIndex[ownPair.Property] = ownPair;
          propertyValueList[ownPair.Index] = ownPair;
        } else
          AddValue(importedPair.Property, importedPair.Value);
      }
    }

    public Config()
    {
      // Values live only in the in-memory stores, not in view state, so they must be set again on
      // each request.
      EnableViewState = false;
      EnableTheming = false;
    }

    #region Nested type: PropertyValuePair

    /// <summary>
    /// A value type: TryGetValue and list indexing return copies, which is why every update writes
    /// the struct back to both stores.
    /// </summary>
    private struct PropertyValuePair
    {
      public IProperty Property;
      public object Value;
      public int Index;
    }

    #endregion
  }
}
