/*
 * Holds a control that is either set directly or found lazily by ID. On the first read of Control
 * with an ID set and nothing cached, the getter asks the finder delegate for a naming container,
 * searches from it, caches the result and throws if nothing matches. A cached control is returned
 * as is, even if ControlID changes later.
 */
using System;

namespace Lanlafen.Web.Controls
{
  public class ControlReference<TControl>
  {
    private TControl control;
    private string controlID;
    private Func<System.Web.UI.Control> namingContainerFinder;

    /// <summary>
    /// Gets the naming container.
    /// </summary>
    /// <value>The naming container.</value>
    public Func<System.Web.UI.Control> NamingContainerFinder {
      get {
        return namingContainerFinder;
      }
      set {
        namingContainerFinder = value;
      }
    }

    /// <summary>
    /// Gets or sets the control ID.
    /// </summary>
    /// <value>The control ID.</value>
    public string ControlID {
      get {
        return controlID;
      }
      set {
        controlID = value;
      }
    }

    /// <summary>
    /// Gets or sets the referenced control.
    /// </summary>
    /// <value>The referenced control.</value>
    [System.ComponentModel.Browsable(false)]
    public TControl Control {
      get {
        if (control == null && ControlID != null) {
          // The finder must already be set here, since the parameterless constructor leaves it
          // null. The cast goes through object because TControl has no constraint.
          control = (TControl)(object)
            Lanlafen.Utilities.WebUtility.FindControl<System.Web.UI.Control>(
            namingContainerFinder(), controlID);
          if (control == null) {
            throw new InvalidOperationException(
              string.Format("Control with ID {0} not found.", ControlID));
          }
        }
        return control;
      }
      set { control = value; }
    }

    public ControlReference(System.Web.UI.Control owner)
    {
      // The owner's naming container is read at each lookup, not when the reference is built.
      namingContainerFinder = () => owner.NamingContainer;
    }

    public ControlReference(Func<System.Web.UI.Control> namingContainerFinder)
    {
      this.namingContainerFinder = namingContainerFinder;
    }

    public ControlReference()
    {
    }
  }
}
