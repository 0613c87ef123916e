// Lanlafen client state: the values kept for each client ID, such as the "instance" of a control.
window.Lanlafen = window.Lanlafen || {};
Lanlafen.StateManager = Lanlafen.StateManager || {
  states: {},

  get: function (id, key) {
    var state = this.states[id];
    return state ? state[key] : undefined;
  },

  set: function (id, key, value) {
    var state = this.states[id] || (this.states[id] = {});
    state[key] = value;
  },

  destroy: function (id) {
    delete this.states[id];
  }
};
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
