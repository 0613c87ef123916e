/*
 * Creates one section of each of the five kinds for a JsManager and exposes them through read-only
 * properties. Every section gets the same manager, and none of them can be replaced after
 * construction.
 */
namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// The script sections of a <see cref="JsManager"/>, rendered in the order startup, destruction,
  /// creation, init and run.
  /// </summary>
  public class JavaScriptSectionCollection
  {
    private readonly JsStartupSection startupSection;
    private readonly JsDestructionSection destructionSection;
    private readonly JsCreationSection creationSection;
    private readonly JsInitSection initSection;
    private readonly JsRunSection runSection;

    public JsStartupSection StartupSection
    {
      get { return startupSection; }
    }

    public JsDestructionSection DestructionSection
    {
      get { return destructionSection; }
    }

    public JsCreationSection CreationSection
    {
      get { return creationSection; }
    }

    public JsInitSection InitSection
    {
      get { return initSection; }
    }

    public JsRunSection RunSection
    {
      get { return runSection; }
    }

    public JavaScriptSectionCollection(JsManager manager)
    {
      // The fields are readonly, so this is the only place the sections are set; they are built in
      // the order the summary lists them.
      startupSection = new JsStartupSection(manager);
      destructionSection = new JsDestructionSection(manager);
      creationSection = new JsCreationSection(manager);
      initSection = new JsInitSection(manager);
      runSection = new JsRunSection(manager);
    }
  }
}
