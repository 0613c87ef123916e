// The client side of the example's controls.
window.Example = window.Example || {};
Example.Label = function (id, config) {
  this.id = id;
  this.text = config.text;
};
Example.Label.prototype.show = function () {
  document.getElementById(this.id).innerHTML = this.text;
};
Example.show = function () {
  document.getElementById("CommandOutput").innerHTML = Array.prototype.join.call(arguments, " + ");
};
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
