// Lanlafen client requests: requests sent in one turn are written as JSON into the hidden field
// of the RequestManager and posted through its hidden button; the response script finds each
// request again by its ID.
window.Lanlafen = window.Lanlafen || {};
if (!Lanlafen.RequestManager) {
  Lanlafen.Request = function (manager) {
    this.manager = manager;
    this.target = null;
    this.requestID = null;
    this.params = {};
    this.options = {};
  };
  Lanlafen.Request.prototype = {
    setTarget: function (target) {
      this.target = target;
    },
    send: function () {
      this.manager.send(this);
    }
  };

  Lanlafen.RequestManager = function () {
    this.argumentHiddenFieldID = null;
    this.postbackControlID = null;
    this.requests = {};
    this.pending = [];
    this.lastID = 0;
  };
  Lanlafen.RequestManager.prototype = {
    createRequest: function () {
      return new Lanlafen.Request(this);
    },
    getRequest: function (requestID) {
      return this.requests[requestID];
    },
    send: function (request) {
      request.requestID = "r" + (++this.lastID);
      this.requests[request.requestID] = request;
      // Each value is posted as JSON text.
      var data = {target: JSON.stringify(request.target), requestID: JSON.stringify(request.requestID)};
      for (var name in request.params)
        data[name] = JSON.stringify(request.params[name]);
      this.pending.push(data);
      var manager = this;
      if (this.pending.length === 1)
        setTimeout(function () { manager.post(); }, 0);
    },
    post: function () {
      var field = document.getElementById(this.argumentHiddenFieldID);
      // Encoded as HTML, so that request validation lets it pass; the server decodes it.
      field.value = JSON.stringify(this.pending).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;");
      this.pending = [];
      document.getElementById(this.postbackControlID).click();
      field.value = "";
    }
  };
  Lanlafen.RequestManager.Instance = new Lanlafen.RequestManager();
}
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
