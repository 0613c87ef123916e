using System;
using System.Text;
using Lanlafen.Core;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Base class for all javascript code generator objects.
  /// </summary>
  public abstract class JsObject
  {
    /// <summary>
    /// Mask applied when a new visitor pass first reaches an object not promoted to a variable: it
    /// keeps the IsStatement and IsStatic flags and clears the visit flags.
    /// </summary>
    private static readonly JsExpressionMarker notVisited = JsExpressionMarker.IsStatement | JsExpressionMarker.IsStatic;

    /// <summary>
    /// When set, this object is a wrapper: visiting and rendering go to the inner expression, so
    /// the marker state lives on the inner object.
    /// </summary>
    private readonly JsObject innerExpression;
    /// <summary>
    /// Receiver of indexers and Call: this object itself, or the inner expression for wrappers.
    /// </summary>
    private readonly JsObject target;
    

    /// <summary>
    /// Script generator of javascript object.
    /// </summary>
    internal readonly Js js;
    /// <summary>
    /// Preassigned id for generated code if generator requires to declare variable to store
    /// object value.
    /// </summary>
    internal int generatedId;
    /// <summary>
    /// Visitor iteration. Used to determine counter iteration. Semantics of marker value
    /// depends on iteration id. 
    /// </summary>
    internal int visitorVersion;
    /// <summary>
    /// Object generation state.
    /// </summary>
    internal JsExpressionMarker marker;
    /// <summary>
    /// Statement index of child object. -1 if not defined.
    /// </summary>
    internal int statementIndex;

    /// <summary>
    /// Gets the script generator instance.
    /// </summary>
    public Js Js
    {
      get { return js; }
    }

    /// <summary>
    /// Gets or sets the specified property of the object.
    /// </summary>
    public JsObject this[string propertyName]
    {
      // Each read creates a new property reference and registers it with the current block.
      get {
        PropertyReference reference = new PropertyReference(js, target, propertyName);
        js.CurrentBlock.AddExpression(reference);
        return reference;
      }
      set {
        // The assignment is appended as a statement to whichever block is current at the time of
        // the set.
        js.CurrentBlock.AddStatement(
          new Assign(js, 
            new PropertyReference(js, target, propertyName),
            value));
      }
    }
    /// <summary>
    /// Gets or sets the object indexed by the specified expression.
    /// </summary>
    public JsObject this[JsObject index]
    {
      get {
        Indexer indexer = new Indexer(js, target, index);
        js.CurrentBlock.AddExpression(indexer);
        return indexer;
      }
      set
      {
        js.CurrentBlock.AddStatement(
          new Assign(js, 
            new Indexer(js, target, index),
            value));
      }
    }
    /// <summary>
    /// Gets or sets the object indexed by the index.
    /// </summary>
    public JsObject this[int index]
    {
      get {
        Indexer indexer = new Indexer(js, target, new ConstantIntExpression(js, index));
        js.CurrentBlock.AddExpression(indexer);
        return indexer;
      }
      set
      {
        js.CurrentBlock.AddStatement(
          new Assign(js,
            new Indexer(js, target, new ConstantIntExpression(js, index)),
            value));
      }
    }

    /// <summary>
    /// Generates a call to the specified function with supplied arguments.
    /// </summary>
    /// <param name="functionName"><see cref="string"/> name of function to call.</param>
    /// <param name="args">Arguments of function.</param>
    public JsObject Call(string functionName, params JsObject[] args)
    {
      return js.Call(target, functionName, args);
    }

    /// <summary>
    /// Visits the children of this object.
    /// </summary>
    /// <param name="visitor"><see cref="JsExpressionVisitor"/> to use.</param>
    internal virtual void VisitChildren(JsExpressionVisitor visitor)
    {
    }

    /// <summary>
    /// Visits this object and its children.
    /// </summary>
    /// <param name="visitor"><see cref="JsExpressionVisitor"/> to use.</param>
    internal void VisitBy(JsExpressionVisitor visitor)
    {
      if (innerExpression!=null) {
        innerExpression.VisitBy(visitor);
        return;
      }

      if ((marker & JsExpressionMarker.IsStatic)==JsExpressionMarker.IsStatic)
        return;

      // First visit in a new pass resets the per-pass flags but keeps an earlier variable
      // promotion.
      if (visitorVersion!=visitor.Version) {
        visitorVersion = visitor.Version;
        if ((marker & JsExpressionMarker.VariableDeclarationRequired)!=JsExpressionMarker.VariableDeclarationRequired)
          marker &= notVisited;
      }

      // An object already held in a variable is not walked again, so its children are visited only
      // once.
      if ((marker & JsExpressionMarker.VariableDeclarationRequired)==JsExpressionMarker.VariableDeclarationRequired)
        return;

      if ((marker & JsExpressionMarker.IsStatement)==JsExpressionMarker.IsStatement) 
      {
        if ((marker & JsExpressionMarker.Visited)==JsExpressionMarker.Visited) {
          // A statement may be reused inline once, from the same or the next statement. Example:
          // first seen at statement 3, a reference from 4 sets ReferersExist; one from 5, or a
          // second one from 4, promotes it to a variable.
          if (visitor.CurrentStatementIndex > statementIndex + 1 
            || (marker & JsExpressionMarker.ReferersExist)==JsExpressionMarker.ReferersExist)
          {
            marker |= JsExpressionMarker.VariableDeclarationRequired;
            // Ids are handed out in discovery order, giving the names v0, v1 and so on.
            generatedId = visitor.IdGenerator++;
          }
          else
            marker |= JsExpressionMarker.ReferersExist;
        }
        else {
          marker |= JsExpressionMarker.Visited;
          statementIndex = visitor.CurrentStatementIndex;
          VisitChildren(visitor);
        }
      }
      else {
        // A non-statement expression reached twice in one pass is always promoted to a variable.
        if ((marker & JsExpressionMarker.Visited)==JsExpressionMarker.Visited) {
          marker |= JsExpressionMarker.VariableDeclarationRequired;
          generatedId = visitor.IdGenerator++;
        }
        else {
          marker |= JsExpressionMarker.Visited;
          VisitChildren(visitor);
        }
      }
    }

    /// <summary>
    /// Renders the variable declaration.
    /// </summary>
    /// <param name="writer"><see cref="JavaScriptWriter"/> to use.</param>
    internal void RenderVariableDeclaration(JavaScriptWriter writer)
    {
      if (innerExpression!=null) {
        innerExpression.RenderVariableDeclaration(writer);
        return;
      }

      // Writes 'vN=' followed by the full expression, unlike RenderExpression, which writes just
      // 'vN' once promoted.
      writer.Write('v');
      writer.Write(generatedId);
      writer.WriteEquals();
      Render(writer);
    }

    /// <summary>
    /// Renders the expression.
    /// </summary>
    /// <param name="writer"><see cref="JavaScriptWriter"/> to use.</param>
    public void RenderExpression(JavaScriptWriter writer)
    {
      if (innerExpression!=null) {
        innerExpression.RenderExpression(writer);
        return;
      }

      if ((marker & JsExpressionMarker.VariableDeclarationRequired)==JsExpressionMarker.VariableDeclarationRequired) {
        writer.Write('v');
        writer.Write(generatedId);
        return;
      }

      Render(writer);    
    }
    
    /// <summary>
    /// Renders the expression.
    /// </summary>
    /// <param name="writer"><see cref="JavaScriptWriter"/> to use.</param>
    protected virtual void Render(JavaScriptWriter writer)
    {
      // A JsObject without an inner expression renders nothing unless a subclass overrides this.
      if (innerExpression!=null)
        innerExpression.Render(writer);
    }
    
    /// <inheritdoc/>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      JavaScriptWriter writer = new JavaScriptWriter(sb);
      // Calls Render directly, so the full expression text is shown even when the object has been
      // promoted to a variable.
      Render(writer);
      return sb.ToString();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="JsObject"/> class.
    /// </summary>
    /// <param name="js">The script generator.</param>
    internal JsObject(Js js)
    {
      this.js = js;
      target = this;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="JsObject"/> class.
    /// </summary>
    /// <param name="innerExpression"><see cref="JsObject"/> that represents the expression
    /// derived from this object. This object is reference to all methods of the derived object.</param>
    protected JsObject(JsObject innerExpression)
    {
      // The wrapper shares the generator of its inner expression.
      js = innerExpression.js;
      this.innerExpression = innerExpression;
      target = innerExpression;
    }
  }
}
