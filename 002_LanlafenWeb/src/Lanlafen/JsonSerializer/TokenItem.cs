namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// A named member of a JSON object token. It cannot be changed after it is created.
  /// </summary>
  public class TokenItem
  {
    /// <summary>
    /// Gets or sets the name of TokenItem.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Gets or sets the JSON-token.
    /// </summary>
    public JsonToken Token { get; private set; }

    public TokenItem(string name, JsonToken token)
    {
      Name = name;
      Token = token;
    }
  }
}
