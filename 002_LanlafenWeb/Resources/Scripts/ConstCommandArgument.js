// A command argument that gives the constant it was configured with.
window.Lanlafen = window.Lanlafen || {};
if (!Lanlafen.ConstCommandArgument) {
  Lanlafen.ConstCommandArgument = function (config) {
    this.value = config ? config.value : undefined;
  };
  Lanlafen.ConstCommandArgument.prototype.getValue = function () {
    return this.value;
  };
}
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
