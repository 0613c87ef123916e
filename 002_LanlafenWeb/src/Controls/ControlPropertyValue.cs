namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A value of a control property.
  /// </summary>
  public class ControlPropertyValue<TControl>
    where TControl: System.Web.UI.Control
  {
    private SingleControlCollection<TControl> controlContainer;
    private readonly Config config;
    /// <summary>
    /// Kept apart from Control; nothing in this class looks the ID up.
    /// </summary>
    private string controlID;
    
    /// <summary>
    /// Gets the <see cref="Config"/> this instance is associtaed with.
    /// </summary>
    public Config Config
    {
      get { return config; }
    }

    /// <summary>
    /// Gets or sets property value.
    /// </summary>
    public TControl Control
    {
      // Reading does not create the container, so this gives default until a control is assigned.
      get { return controlContainer!=null ? controlContainer.Value : default(TControl); }
      set { ControlContainer.Value = value; }
    }

    /// <summary>
    /// Gets the <see cref="SingleControlCollection{TControl}"/> corresponding to the property value.
    /// </summary>
    public SingleControlCollection<TControl> ControlContainer
    {
      // Created on first use, with the owning Config as the collection's owner.
      get { return controlContainer ?? (controlContainer = new SingleControlCollection<TControl>(Config)); }
    }

    /// <summary>
    /// Gets or sets the name of the control assigned as property target.
    /// </summary>
    public string ControlID
    {
      get { return controlID; }
      set { controlID = value; }
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    /// <param name="config">config this instance is associated with</param>
    public ControlPropertyValue(Config config)
    {
      this.config = config;
    }
  }
}
