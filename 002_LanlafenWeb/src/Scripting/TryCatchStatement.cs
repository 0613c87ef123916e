/*
 * Script node for a try/catch/finally statement holding three blocks. Rendering writes each clause
 * on a new line, and visiting walks the blocks in the same order.
 */
namespace Lanlafen.Web.Scripting
{
  public class TryCatchStatement : JsObject
  {
    public Block TryBlock;
    public Block CatchBlock;
    public Block FinallyBlock;

    protected override void Render(JavaScriptWriter writer)
    {
      writer.NewLine();
      writer.Write("try");
      TryBlock.RenderExpression(writer);
      writer.NewLine();
      // The caught exception is always bound to the script name e.
      writer.Write("catch (e)");
      CatchBlock.RenderExpression(writer);
      // Try and catch are always written, so both blocks must be non-null. Finally is written only
      // when its block exists and is not empty.
      if (FinallyBlock != null && !FinallyBlock.IsEmpty) {
        writer.NewLine();
        writer.Write("finally");
        FinallyBlock.RenderExpression(writer);
      }
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      TryBlock.VisitBy(visitor);
      CatchBlock.VisitBy(visitor);
      // A null finally block is skipped, but an empty one is still visited.
      if (FinallyBlock != null)
        FinallyBlock.VisitBy(visitor);
    }

    public TryCatchStatement(Js js, Block tryBlock, Block catchBlock, Block finallyBlock)
      : base(js)
    {
      TryBlock = tryBlock;
      CatchBlock = catchBlock;
      FinallyBlock = finallyBlock;
    }

    internal TryCatchStatement(Js js, Block tryBlock, Block catchBlock)
      : this(js, tryBlock, catchBlock, null)
    {
    }
  }
}
