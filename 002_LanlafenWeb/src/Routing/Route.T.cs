namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Route which target type is known at compile time.
  /// </summary>
  /// <typeparam name="TTarget">The type of the target.</typeparam>
  public class Route<TTarget> : RouteBase
  {
    /// <summary>
    /// Both configurations stay null until set; the factory visitor then uses reflection defaults
    /// for every accessor.
    /// </summary>
    private TargetFactoryConfiguration<TTarget> targetFactoryConfiguration;

    private UrlFactoryConfiguration<TTarget> urlFactoryConfiguration;

    public TargetFactoryConfiguration<TTarget> TargetFactoryConfiguration {
      get { return targetFactoryConfiguration; }
      set { targetFactoryConfiguration = value; }
    }

    public UrlFactoryConfiguration<TTarget> UrlFactoryConfiguration {
      get { return urlFactoryConfiguration; }
      set { urlFactoryConfiguration = value; }
    }

    /// <summary>
    /// Sealed so that typed routes always reach the visitor's generic overload, which knows
    /// TTarget.
    /// </summary>
    protected internal sealed override void VisitBy(RouteVisitor visitor)
    {
      visitor.Visit(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Route{TTarget}"/> class.
    /// </summary>
    public Route()
    {
      // TargetType is fixed from the type argument, so the visitor's null check never fails for
      // typed routes.
      TargetType = typeof (TTarget);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Route{TTarget}"/> class.
    /// </summary>
    /// <param name="format">The format.</param>
    public Route(string format)
      : this()
    {
      // A null format makes the visitor use the TTarget type name.
      Format = format;
    }

  }
}
