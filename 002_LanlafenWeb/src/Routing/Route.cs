using System;
using Lanlafen.Utilities;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Represents the base definition for a route.
  /// </summary>
  public class Route : RouteBase
  {
    /// <summary>
    /// Both configurations are optional and stay null until assigned.
    /// </summary>
    private TargetFactoryConfiguration targetFactoryConfiguration;
    private UrlFactoryConfiguration urlFactoryConfiguration;

    /// <summary>
    /// Gets or sets the <see cref="TargetFactoryConfiguration"/> associated with the <see cref="Route"/>.
    /// </summary>
    public TargetFactoryConfiguration TargetFactoryConfiguration
    {
      get { return targetFactoryConfiguration; }
      set { targetFactoryConfiguration = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="UrlFactoryConfiguration"/> associated with the <see cref="Route"/>.
    /// </summary>
    public UrlFactoryConfiguration UrlFactoryConfiguration
    {
      get { return urlFactoryConfiguration; }
      set { urlFactoryConfiguration = value; }
    }

    /// <inheritdoc/>
    protected internal sealed override void VisitBy(RouteVisitor visitor)
    {
      // Sealed double dispatch: visitors always receive this instance as a Route, never as a
      // subclass.
      visitor.Visit(this);
    }

    /// <summary>
    /// Creates new instance of the <see cref="Route"/> class.
    /// </summary>
    public Route()
    {
    }

    /// <summary>
    /// Creates new instance of the <see cref="Route"/> class.
    /// </summary>
    /// <param name="format">The route format.</param>
    /// <param name="targetType">The target type for the constructibility.</param>
    public Route(string format, Type targetType)
    {
      // Format and TargetType are inherited members set through RouteBase; the parameterless
      // constructor leaves both unset.
      Format = format;
      TargetType = targetType;
    }
  }
}
