using System.ComponentModel.Design;
using System.Web.UI;
using Lanlafen.Core;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Base class for controls that have the expressive configuration options.
  /// </summary>
  [ParseChildren(true)]
  public abstract class ConfigurableControl : ControlBase,
  IJsObjectAccessor
  {
    private Config config;
    private CustomConfigCollection customConfiguration;

    /// <summary>
    /// Creates the JS object that represents an instance of the client control.
    /// </summary>
    /// <returns>The created JS object.</returns>
    protected abstract JsObject CreateJsObject();

    /// <summary>
    /// Gets the configuration object.
    /// </summary>
    public Config ConfigBase
    {
      get {
        // Created once through the virtual CreateConfig and added to Controls, so the config joins
        // the control tree with this control as owner.
        if (config==null) {
          config = CreateConfig();
          config.Owner = this;
          Controls.Add(config);
        }
        return config;
      }
    }

    /// <summary>
    /// The configuration object.
    /// </summary>
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public Config Config
    {
      get { return ConfigBase; }
    }

    /// <summary>
    /// Gets the custom configuration collection.
    /// </summary>
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public CustomConfigCollection CustomConfiguration
    {
      get {
        // Wraps Config, so reading this also creates the config.
        if (customConfiguration==null)
          customConfiguration = new CustomConfigCollection(Config);
        return customConfiguration;
      }
    }

    /// <summary>
    /// Gets the JS object that represents an instance of the client control.
    /// </summary>
    /// <returns>The JS object of the client control.</returns>
    public JsObject GetJsInstance()
    {
      return GetJsObjectBase();
    }

    /// <summary>
    /// Gets the core JS object that represents an instance of JS object.
    /// </summary>
    /// <returns>The JS object of the client control.</returns>
    protected JsObject GetJsObjectBase()
    {
      // While rendering, the creation script is emitted first so the returned reference follows it
      // in the output; otherwise the reference is returned without creation code.
      if (isRendering)
        JsManager.ScriptSections.CreationSection.EnsureCreated(creationSectionCookie);
      return ClientState["instance"];
    }

    /// <summary>
    /// Creates config instance
    /// </summary>
    protected virtual Config CreateConfig()
    {
      return new Config();
    }

    /// <inheritdoc/>
    public override void OnRender(JsCreationSection section)
    {
      base.OnRender(section);
      // Stores the new object under 'instance', the key GetJsObjectBase reads back.
      ClientState["instance"] = CreateJsObject();
    }

    JsObject IJsObjectAccessor.GetInstance()
    {
      return GetJsInstance();
    }

    void IJsObjectAccessor.AddTo(ArrayDeclaration array)
    {
      array.Add(GetJsInstance());
    }
  }
}
