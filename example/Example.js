// The client side of the example's controls.
window.Example = window.Example || {};
Example.Label = function (id, config) {
  this.id = id;
  this.text = config.text;
};
Example.Label.prototype.show = function () {
  document.getElementById(this.id).innerHTML = this.text;
};
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
