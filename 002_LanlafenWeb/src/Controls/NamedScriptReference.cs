namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A text based script reference that can be resolved into URL.
  /// </summary>
  public class NamedScriptReference : JScriptReference
  {
    private readonly INamedScriptUrlResolver urlResolver;
    private readonly string name;

    /// <summary>
    /// Gets the textual presentation of this script reference.
    /// </summary>
    public string Name
    {
      get { return name; }
    }

    /// <summary>
    /// Gets the resolver that is responsible for converting text into URL.
    /// </summary>
    public INamedScriptUrlResolver UrlResolver
    {
      get { return urlResolver; }
    }

    /// <inheritdoc />
    public override string GetUrl(JsManager jsManager)
    {
      // The URL is resolved on every call from the name and the current manager; nothing is cached
      // here.
      return urlResolver.GetUrl(Name, jsManager);
    }

    /// <summary>
    /// Initializes new instance of <see cref="NamedScriptReference"/> class.
    /// </summary>
    /// <param name="name">The textual presentation of this script reference.</param>
    /// <param name="urlResolver">The resolver that is responsible for converting text into URL.</param>
    public NamedScriptReference(string name, INamedScriptUrlResolver urlResolver)
    {
      // Name and resolver are fixed at construction.
      this.urlResolver = urlResolver;
      this.name = name;
    }
  }
}
