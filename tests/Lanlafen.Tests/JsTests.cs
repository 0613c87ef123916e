/*
 * Tests the script builder by rendering Js trees and either comparing the text exactly or running
 * it in Node and comparing what it prints. Rendered runs PrepareRender and then Render; some tests
 * call Render again afterwards to check that a repeated, indented or extended render comes out as
 * expected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Lanlafen.Web.Scripting;
using Xunit;

namespace Lanlafen.Tests
{
  public class JsTests
  {
    private static string RunInNode(string script)
    {
      // The "-" argument makes node read its script from standard input; both output streams are
      // redirected so the test can read them.
      var start = new ProcessStartInfo("node", "-") {
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        UseShellExecute = false
      };
      using (var node = Process.Start(start)) {
        node.StandardInput.Write(script);
        // Closing standard input ends the script, which node waits for before it runs.
        node.StandardInput.Close();
        string output = node.StandardOutput.ReadToEnd();
        string error = node.StandardError.ReadToEnd();
        node.WaitForExit();
        // A non-zero exit fails the test, with node's error output and the script in the message.
        Assert.True(node.ExitCode == 0, error + "\n" + script);
        return output.Trim();
      }
    }

    private static string Rendered(Js js, bool ident = false)
    {
      js.PrepareRender();
      return js.Render(ident);
    }

    [Fact]
    public void BuiltScriptRunsInNode()
    {
      var js = new Js();
      var compute = js.Function("compute", "input");
      using (js.FunctionBody(compute)) {
        var result = js.Var();
        // The DateTime becomes a script Date: getUTCFullYear is later called on it, and
        // JSON.stringify prints its ISO form.
        js.Assign(result, js.Json(
          js.JsonItem("list", js.Array(js.Const(1), js.Const(2.5), js.Const("two \"quoted\""))),
          js.JsonItem("when", new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc)),
          js.JsonItem("nothing", js.Null()),
          js.JsonItem("flag", js.Const(true)),
          js.JsonItem("data", js.Const(new Dictionary<string, object> {{"n", 10L}, {"tags", new[] {"a", "b"}}}))));
        var input = js.NativeExpression("input");
        // compute(5): 5>3 holds, so the If sets size to "large" and the IfNot sets nothing.
        js.IfNot(js.NativeExpression("{0}>{1}", input, js.Const(3))).Then(() => result["size"] = js.Const("small"));
        js.If(js.NativeExpression("{0}>{1}", input, js.Const(3))).Then(() => result["size"] = js.Const("large"));
        // compute("5") prints false, so IfEquals compares strictly: "5" does not equal 5.
        js.IfEquals(input, 5).Then(() => result["five"] = js.Const(true));
        js.IfNotEquals(input, 5).Then(() => result["five"] = js.Const(false));
        // The catch block sees the error as e; finally reads the year from result.when, giving
        // 2020.
        js.TryCatch()
          .Try(() => js.Native("throw new Error({0})", js.Const("boom")))
          .Catch(() => result["error"] = js.NativeExpression("e.message"))
          .Finally(() => result["year"] = js.Call(result["when"], "getUTCFullYear"));
        result["second"] = result["list"][1];
        result["tag"] = result["data"]["tags"][js.Const(1)];
        var square = js.CreateFunction(() => js.Return(js.NativeExpression("x*x")), "x");
        result["square"] = js.NativeExpression("({0})(3)", square);
        result["made"] = js.New("Array", js.Const(2));
        // Changing the operator turns the And node into an assignment, result.assigned=7.
        var assign = (BinaryOperator) js.And(result["assigned"], js.Const(7));
        assign.Operator = BinaryOperatorType.Assign;
        js.Native("{0}", assign);
        js.Return(result);
      }
      string script = Rendered(js);
      // new Array(2) holds two empty slots, which JSON.stringify prints as [null,null].
      Assert.Equal(
        "{\"list\":[1,2.5,\"two \\\"quoted\\\"\"],\"when\":\"2020-01-02T03:04:05.000Z\",\"nothing\":null,\"flag\":true," +
        "\"data\":{\"n\":10,\"tags\":[\"a\",\"b\"]},\"size\":\"large\",\"five\":true,\"error\":\"boom\",\"year\":2020," +
        "\"second\":2.5,\"tag\":\"b\",\"square\":9,\"made\":[null,null],\"assigned\":7}\nfalse",
        RunInNode(script + "\nconsole.log(JSON.stringify(compute(5)));console.log(compute(\"5\").five);"));
    }

    [Fact]
    public void ValueUsedByTwoLaterStatementsIsComputedOnce()
    {
      var js = new Js();
      var once = js.Call("once");
      js.Call("use", once);
      var value = js.Call("value");
      js.Call("first", value);
      js.Call("second", value);
      var item = js.NativeExpression("list")[js.Const(0)];
      js.Call("show", item, item);
      string script = Rendered(js);
      // once() has one user and is written inside use(...); value() has two users and becomes v0;
      // the indexed item is used twice in one call and becomes v1.
      Assert.Equal("use(once());var v0=value();first(v0);second(v0);var v1=list[0];show(v1,v1);", script);
      // A second render of the same tree gives the same text.
      Assert.Equal(script, Rendered(js));
    }

    [Fact]
    public void EachValueIsDeclaredOnceInItsOwnBlock()
    {
      var js = new Js();
      var half = js.Const(2.5);
      js.Call("log", js.Json(js.JsonItem("say \"hi\"", half), js.JsonItem("twice", half)));
      js.If(js.And(js.Call("count"))).Then(() => js.Call("log", js.Const("once")));
      JsObject skipped = null;
      js.If(js.NativeExpression("false")).Then(() => { skipped = js.Call("count"); });
      js.Call("log", skipped);
      js.Call("log", js.NativeExpression("calls"));
      // Node prints count's result as 1: the call in the first condition runs once, and the call
      // in the false branch never runs, so skipped logs undefined.
      Assert.Equal("{\"say \\\"hi\\\"\":2.5,\"twice\":2.5}\n\"once\"\nundefined\n1", RunInNode(
        "var calls=0;function count(){return ++calls;}function log(x){console.log(JSON.stringify(x));}\n" + Rendered(js)));
    }

    [Fact]
    public void FormatTakesSeveralArguments()
    {
      var js = new Js();
      js.Native("f({1},{0},'{x}',{2})", js.Const(1), js.Const("a"), js.Null());
      js.Native("plain {0}");
      // Argument indexes may come in any order, {x} stays text, and with no arguments given, {0}
      // is written as it stands.
      Assert.Equal("f(\"a\",1,'{x}',null);plain {0};", Rendered(js));
    }

    [Fact]
    public void IfRendersElseOnlyWhenItHasStatements()
    {
      var js = new Js();
      var statement = new IfStatement(js, js.NativeExpression("a"), new Block(js), new Block(js));
      js.CurrentBlock.AddStatement(statement);
      var blocks = new IfBlockProvider(js, statement);
      using (blocks.TrueBlock())
        js.Call("yes");
      js.If(js.NativeExpression("b")).Then(() => js.Call("only"));
      // The false block is still empty, so no else is written.
      Assert.Equal("if(a){yes();};if(b){only();};", Rendered(js));
      using (blocks.FalseBlock())
        js.Call("no");
      // A fresh Js renders as an empty string; rendering again after statements are added to the
      // false block now writes the else.
      Assert.Equal("if(a){yes();}else{no();};if(b){only();};", new Js().Render() + js.Render());
    }

    [Fact]
    public void IndentationOnAndOff()
    {
      var js = new Js();
      using (js.FunctionBody(js.Function("f"))) {
        js.Call("g", js.Json(js.JsonItem("a", 1), js.JsonItem("b-c", "x")));
      }
      Assert.Equal("function f(){g({a:1,\"b-c\":\"x\"});};", Rendered(js));
      // With indentation on, each line starts with two spaces for each level of nesting.
      Assert.Equal("\nfunction f(){\n  g(\n  {\n    a:1,\n    \"b-c\":\"x\"\n  });\n};", js.Render(true));
    }
  }
}
