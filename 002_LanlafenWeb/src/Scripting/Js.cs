/*
 * Builds a tree of script statements and expressions and renders it as JavaScript text. A stack of
 * scopes decides where new code goes: the constructor pushes a root block, Push, FunctionBody and
 * OptimizedBlock make another block current, and OnScopeDisposed pops back to the previous one.
 * Most factory methods create a node and register it with the current block, either as a statement
 * or as an expression. PrepareRender runs a visitor over a block with a fresh version number, and
 * Render writes the root block to a writer, a StringBuilder or a new string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Lanlafen.Web.Scripting
{
  public class Js
  {
    /// <summary>
    /// Used here by Const(object, bool) for values that match none of the built-in constant types.
    /// </summary>
    private readonly IConstantSerializer constantSerializer;
    /// <summary>
    /// Version handed to the next visitor pass in PrepareRender.
    /// </summary>
    private int visitorVersion;
    /// <summary>
    /// The scope the constructor pushes first; it sits at the bottom of scopeStack.
    /// </summary>
    private readonly JsScope rootScope;
    /// <summary>
    /// These two mirror the top of scopeStack and are changed only in Push and OnScopeDisposed.
    /// </summary>
    private JsScope currentScope;
    private Block currentBlock;
    private readonly Stack<JsScope> scopeStack = new Stack<JsScope>();
    /// <summary>
    /// Shared null constant handed out by Null, by the typed Const overloads and by JsonItem for
    /// every null value.
    /// </summary>
    private readonly ConstantNullExpression nullExpression;

    /// <summary>
    /// Gets the root scope.
    /// </summary>
    /// <value>The root.</value>
    public JsScope RootScope {
      get { return rootScope; }
    }

    /// <summary>
    /// gets the current scope.
    /// </summary>
    /// <value>The current scope.</value>
    public JsScope CurrentScope {
      get { return currentScope; }
    }

    public Block CurrentBlock {
      get { return currentBlock; }
    }

    public IConstantSerializer ConstantSerializer {
      get { return constantSerializer; }
    }

    public Js(IConstantSerializer constantSerializer)
    {
      // Pushing the root block first makes it current, so factory calls made right after
      // construction have a block to add to.
      rootScope = Push(new Block(this, false));
      nullExpression = new ConstantNullExpression(this);
      this.constantSerializer = constantSerializer;
    }

    /// <summary>
    /// Defaults to DefaultJsonSerializer for constants of other types.
    /// </summary>
    public Js()
      : this(new DefaultJsonSerializer())
    {
    }

    /// <summary>
    /// Optional close bracket cookie.
    /// </summary>
    public TryCatchCookie TryCatch()
    {
      // All three blocks start empty; the statement joins the current scope's block now, and the
      // returned cookie wraps it.
      Block tryBlock = new Block(this);
      Block catchBlock = new Block(this);
      Block finallyBlock = new Block(this);
      TryCatchStatement resultStatement = new TryCatchStatement(
        this, tryBlock, catchBlock, finallyBlock);

      CurrentScope.Block.AddStatement(resultStatement);

      return new TryCatchCookie(this, resultStatement);
    }

    public IfCookie IfNot(JsObject condition)
    {
      Block trueBlock = new Block(this);
      Block falseBlock = new Block(this);
      // The condition is wrapped as !({0}), so the parentheses negate the whole expression: a && b
      // becomes !(a && b). NativeExpression also registers this wrapper as an expression of the
      // current block.
      IfStatement resultStatement = new IfStatement(
        this, NativeExpression("!({0})", condition), trueBlock, falseBlock);

      CurrentScope.Block.AddStatement(resultStatement);

      return new IfCookie(this, resultStatement);
    }
    
    /// <summary>
    /// Optional close bracket cookie.
    /// </summary>
    public IfCookie If(JsObject condition)
    {
      Block trueBlock = new Block(this);
      Block falseBlock = new Block(this);
      IfStatement resultStatement = new IfStatement(
        this, condition, trueBlock, falseBlock);

      // As with every statement factory here, the if is added wherever the current scope points at
      // call time.
      CurrentScope.Block.AddStatement(resultStatement);

      return new IfCookie(this, resultStatement);
    }

    public IfCookie IfEquals(object value, object compareTo)
    {
      // Both operands go through Const(object): script objects pass through unchanged and plain
      // values become constants, which are then compared with the identity-equality operator.
      return If(
        new BinaryOperator(this, Const(value), Const(compareTo), BinaryOperatorType.IdentityEquality));
    }

    public IfCookie IfNotEquals(object value, object compareTo)
    {
      return If(
        new BinaryOperator(this, Const(value), Const(compareTo), BinaryOperatorType.IdentityInequality));
    }

    public JsScope FunctionBody(FunctionDeclaration func)
    {
      // Makes the function body the current block; the returned scope has to be disposed to leave
      // it.
      return Push(func.Body);
    }

    public void PrepareRender(Block block)
    {
      // The pass runs with the current version, then the counter advances: the first call uses 0,
      // the next uses 1.
      JsExpressionVisitor visitor = new JsExpressionVisitor {Version = visitorVersion};
      block.VisitBy(visitor);
      visitorVersion++;
    }

    public void PrepareRender()
    {
      PrepareRender(rootScope.Block);
    }

    public void Render(JavaScriptWriter javaScriptWriter)
    {
      // Writes the whole tree from the root block, whatever scope is current at the time.
      rootScope.Block.RenderExpression(javaScriptWriter);
    }

    public void Render(StringBuilder stringBuilder)
    {
      Render(stringBuilder, false);
    }

    public void Render(StringBuilder stringBuilder, bool ident)
    {
      // The ident flag goes to the writer unchanged; the overloads without it pass false.
      JavaScriptWriter writer = new JavaScriptWriter(stringBuilder, ident);
      Render(writer);
    }

    public string Render()
    {
      return Render(false);
    }

    public string Render(bool ident)
    {
      StringBuilder stringBuilder = new StringBuilder();
      Render(stringBuilder, ident);
      return stringBuilder.ToString();
    }

    public void Debugger()
    {
      currentBlock.AddStatement(new Debugger(this));
    }

    public JsObject NativeExpression(string format, params JsObject[] arguments)
    {
      // Without arguments the text is used verbatim as a NativeExpression; with arguments it
      // becomes a FormatExpression that substitutes them by index, as in !({0}). Either way the
      // result is registered as an expression, whereas Native registers a statement.
      if (arguments == null || arguments.Length == 0) {
        NativeExpression expression = new NativeExpression(this, format);
        currentBlock.AddExpression(expression);
        return expression;
      }
      else {
        FormatExpression expression = new FormatExpression(this, format, arguments);
        currentBlock.AddExpression(expression);
        return expression;
      }
    }

    /// <summary>
    /// Same split as NativeExpression, but the result is added to the current block as a statement.
    /// </summary>
    public JsObject Native(string format, params JsObject[] arguments)
    {
      if (arguments == null || arguments.Length == 0) {
        NativeExpression statement = new NativeExpression(this, format);
        currentBlock.AddStatement(statement);
        return statement;
      }
      else {
        FormatExpression statement = new FormatExpression(this, format, arguments);
        currentBlock.AddStatement(statement);
        return statement;
      }
    }

    public JsObject Call(string functionName, params JsObject[] arguments)
    {
      // Calls and constructor invocations are added as statements, so a call that is also used
      // inside another expression still gets its own statement entry.
      FunctionCall call = new FunctionCall(this, functionName, arguments);
      currentBlock.AddStatement(call);
      return call;
    }

    public JsObject Call(JsObject target, string functionName, params JsObject[] arguments)
    {
      FunctionCall call = new FunctionCall(this, target, functionName, arguments);
      currentBlock.AddStatement(call);
      return call;
    }

    public JsObject New(string constructorFunction, params JsObject[] arguments)
    {
      ConstructorInvocation invocation = new ConstructorInvocation(this, constructorFunction, arguments);
      currentBlock.AddStatement(invocation);
      return invocation;
    }

    /// <summary>
    /// Gets the array declaration.
    /// </summary>
    /// <param name="items">The items.</param>
    public ArrayDeclaration Array(params JsObject[] items)
    {
      // Arrays and object literals are registered as expressions, not statements.
      ArrayDeclaration resultArray = new ArrayDeclaration(this, items);
      currentBlock.AddExpression(resultArray);
      return resultArray;
    }

    public JsonDeclaration Json(params JsonItem[] items)
    {
      JsonDeclaration resultJson = new JsonDeclaration(this, items);
      currentBlock.AddExpression(resultJson);
      return resultJson;
    }

    public JsScope OptimizedBlock()
    {
      // The new block is both a statement of the current block and the new current scope, so code
      // added until that scope is disposed lands inside it.
      Block optimizedBlock = new Block(this);
      currentScope.Block.AddStatement(optimizedBlock);
      return Push(optimizedBlock);
    }

    /// <summary>
    /// Adds the return statement.
    /// </summary>
    /// <param name="expression">The expression.</param>
    public void Return(JsObject expression)
    {
      // Passes the expression as the {0} argument, so this goes through the FormatExpression path
      // of Native.
      Native("return {0}", expression);
    }

    public void Return()
    {
      // Overload resolution picks Native(string), which adds a bare return statement.
      Native("return");
    }

    /// <summary>
    /// Creates the function.
    /// </summary>
    /// <returns>
    /// A function expression.  
    /// </returns>
    public FunctionDeclaration CreateFunction(params string[] argumentNames)
    {
      // The anonymous function is registered as an expression, while Function registers a
      // statement; its body starts empty.
      FunctionDeclaration resultFunction = new FunctionDeclaration(
        this, "", new Block(this), argumentNames);
      currentBlock.AddExpression(resultFunction);
      return resultFunction;
    }

    /// <summary>
    /// Creates the function.
    /// </summary>
    /// <param name="functionName">Name of the function.</param>
    /// <param name="argumentNames">The argument names.</param>
    /// <returns>
    /// A function expression.  
    /// </returns>
    public FunctionDeclaration CreateFunction(string functionName, params string[] argumentNames)
    {
      FunctionDeclaration resultFunction = new FunctionDeclaration(
        this, functionName, new Block(this), argumentNames);
      currentBlock.AddExpression(resultFunction);
      return resultFunction;
    }

    /// <summary>
    /// Creates the function.
    /// </summary>
    /// <param name="action">The action building the function body.</param>
    /// <param name="argumentNames">The argument names.</param>
    /// <returns>
    /// A function expression.  
    /// </returns>
    public FunctionDeclaration CreateFunction(Action action, params string[] argumentNames)
    {
      FunctionDeclaration resultFunction = new FunctionDeclaration(
        this, "", new Block(this), argumentNames);
      currentBlock.AddExpression(resultFunction);
      // A null action leaves the body empty. Otherwise the body is current while action runs, and
      // the using block disposes the scope even if action throws.
      if (action != null) {
        using (FunctionBody(resultFunction)) {
          action();
        }
      }
      return resultFunction;
    }

    /// <summary>
    /// Declares a variable.
    /// </summary>
    public VariableReference Var()
    {
      // Only the declaration is added as a statement; the returned reference, which renders just
      // the variable's name, is not added to any block.
      VariableDeclaration variableDeclaration = new VariableDeclaration(this);
      currentBlock.AddStatement(variableDeclaration);
      VariableReference resultVariable = new VariableReference(this, variableDeclaration);
      return resultVariable;
    }

    /// <summary>
    /// Gets the function declaration.
    /// </summary>
    public FunctionDeclaration Function()
    {
      FunctionDeclaration resultFunction = new FunctionDeclaration(
        this, "", new Block(this));
      currentBlock.AddStatement(resultFunction);
      return resultFunction;
    }

    /// <summary>
    /// Gets the function declaration.
    /// </summary>
    public FunctionDeclaration Function(string functionName, params string[] argumentNames)
    {
      FunctionDeclaration resultFunction =
        new FunctionDeclaration(this, functionName, new Block(this), argumentNames);
      currentBlock.AddStatement(resultFunction);
      return resultFunction;
    }

    /// <summary>
    /// Gets the function declaration.
    /// </summary>
    public FunctionDeclaration Function(Action action)
    {
      FunctionDeclaration resultFunction = new FunctionDeclaration(
        this, "", new Block(this));
      currentBlock.AddStatement(resultFunction);
      // Unlike CreateFunction(Action, ...), this calls action with no null check, so action must
      // not be null.
      using (FunctionBody(resultFunction)) {
        action();
      }
      return resultFunction;
    }

    /// <summary>
    /// Ands the specified expressions.
    /// </summary>
    /// <param name="expressions">The expressions.</param>
    public JsObject And(params JsObject[] expressions)
    {
      // Folds from the left: And(a, b, c) builds (a && b) && c. A single expression is returned
      // unchanged and is not added to the block again.
      if (expressions == null) {
        throw new ArgumentNullException("expressions");
      }
      // An empty array never enters the loop, so null comes back. For And(a, b, c), only the outer
      // operator built on the last pass is added to the current block here.
      JsObject resultExpression = null;
      for (int i = 0; i < expressions.Length; i++) {
        JsObject expression = expressions[i];
        resultExpression = (resultExpression == null)
          ? expression
          : new BinaryOperator(this, resultExpression, expression, BinaryOperatorType.BooleanAnd);
      }
      if (expressions.Length > 1)
        currentBlock.AddExpression(resultExpression);
      return resultExpression;
    }

    /// <summary>
    /// Gets the assign operator.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    public Assign Assign(JsObject left, JsObject right)
    {
      Assign resultStatement = new Assign(this, left, right);
      currentBlock.AddStatement(resultStatement);
      return resultStatement;
    }

    /// <summary>
    /// Gets the native script.
    /// </summary>
    /// <param name="nativeScript">The native script.</param>
    public NativeExpression Native(string nativeScript)
    {
      NativeExpression resultStatement = new NativeExpression(this, nativeScript);
      currentBlock.AddStatement(resultStatement);
      return resultStatement;
    }

    /// <summary>
    /// These helpers build items without adding anything to the current block, and the JsonItem
    /// constructors pick the constant type; for example, JsonItem("n", 5) wraps a
    /// ConstantIntExpression.
    /// </summary>
    public JsonItem JsonItem(string name, JsObject value)
    {
      return new JsonItem(this, name, value);
    }
    
    public JsonItem JsonItem(string name, int? value)
    {
      return new JsonItem(this, name, value);
    }

    public JsonItem JsonItem(string name, double? value)
    {
      return new JsonItem(this, name, value);
    }

    public JsonItem JsonItem(string name, string value)
    {
      return new JsonItem(this, name, value);
    }

    public JsonItem JsonItem(string name, DateTime? value)
    {
      return new JsonItem(this, name, value);
    }

    public JsObject Const(DateTime? value)
    {
      // A value creates a constant through the two-argument constructor and registers it as an
      // expression, while null returns the shared null object and registers nothing. The other
      // typed overloads below follow the same pattern.
      if (value.HasValue) {
        ConstantDateExpression resultConstant = new ConstantDateExpression(this, value.Value);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      return nullExpression;
    }
    
    public JsObject Const(bool? value)
    {
      if (value.HasValue) {
        ConstantBoolExpression resultConstant = new ConstantBoolExpression(this, value.Value);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      return nullExpression;
    }
    
    public JsObject Const(string value)
    {
      if (value != null) {
        ConstantStringExpression resultConstant = new ConstantStringExpression(this, value);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      return nullExpression;
    }
    
    public JsObject Const(int? value)
    {
      if (value.HasValue) {
        ConstantIntExpression resultConstant = new ConstantIntExpression(this, value.Value);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      return nullExpression;
    }

    /// <summary>
    /// Gets the object representing a constant value.
    /// </summary>
    /// <param name="object">The constant value.</param>
    public JsObject Const(object @object)
    {
      return Const(@object, false);
    }

    public JsObject Const(object @object, bool useOptimization)
    {
      // Checks run in order: null, then script objects, then bool, string, int and DateTime, each
      // built with true as the last argument; only the serialized fallback receives
      // useOptimization. A double such as 3.5 matches none of these, so it goes through
      // ConstantSerializer.
      if (@object == null) {
        return Null();
      }
      if (@object is JsObject) {
        // A script object is returned as it is and is not registered again.
        return (JsObject)@object;
      }
      if (@object is bool) {
        ConstantBoolExpression resultConstant = new ConstantBoolExpression(this, (bool)@object, true);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      if (@object is string) {
        ConstantStringExpression resultConstant = new ConstantStringExpression(this, (string)@object, true);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      if (@object is int) {
        ConstantIntExpression resultConstant = new ConstantIntExpression(this, (int)@object, true);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      if (@object is DateTime) {
        ConstantDateExpression resultConstant = new ConstantDateExpression(this, (DateTime)@object, true);
        currentBlock.AddExpression(resultConstant);
        return resultConstant;
      }
      ConstantExpression serializedConstant = new ConstantExpression(this, @object, ConstantSerializer, useOptimization);
      currentBlock.AddExpression(serializedConstant);
      return serializedConstant;
    }

    /// <summary>
    /// Gets the null constant object. Use this object instead of using the <see cref="Const"/> method.
    /// </summary>
    public JsObject Null()
    {
      return nullExpression;
    }

    internal void OnScopeDisposed(JsScope scope)
    {
      // Only the current scope may close, so scopes must be disposed innermost first; closing an
      // outer scope while an inner one is open throws.
      if (currentScope != scope) {
        throw new InvalidOperationException("Disposed scope should be current for Js.");
      }
      scopeStack.Pop();
      // If the root scope itself is closed, the stack is empty and Peek throws
      // InvalidOperationException.
      currentScope = scopeStack.Peek();
      currentBlock = currentScope.Block;
    }

    public JsScope Push(Block block)
    {
      // The previous scope stays on the stack below the new one and becomes current again once
      // this one is closed through OnScopeDisposed.
      JsScope scope = new JsScope(this, block);
      scopeStack.Push(scope);
      currentBlock = block;
      currentScope = scope;
      return scope;
    }
  }
}
