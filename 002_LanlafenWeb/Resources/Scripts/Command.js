// Lanlafen client commands: execute() gathers the values of the command's arguments and hands them
// to its handler.
window.Lanlafen = window.Lanlafen || {};
if (!Lanlafen.Command) {
  Lanlafen.Command = function (config, handler) {
    this.config = config || {};
    this.arguments = this.config.arguments || [];
    this.handler = handler || null;
  };
  Lanlafen.Command.prototype = {
    execute: function () {
      var values = [];
      for (var i = 0; i < this.arguments.length; i++)
        values.push(this.arguments[i].getValue());
      return this.handler ? this.handler.apply(this, values) : undefined;
    }
  };
}
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
