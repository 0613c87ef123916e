// Lanlafen client utilities: the startup and ready hooks of the page script, and the loaders that
// partial updates use.
window.Lanlafen = window.Lanlafen || {};
Lanlafen.Utils = Lanlafen.Utils || {
  emptyImageUrl: null,

  // Runs the startup section at once.
  OnStart: function (f) {
    f();
  },

  // Runs the other sections once the document is parsed.
  OnReady: function (f) {
    if (document.readyState === "loading")
      document.addEventListener("DOMContentLoaded", function () { f(); });
    else
      f();
  },

  registerCssLink: function (url) {
    var links = document.getElementsByTagName("link");
    for (var i = 0; i < links.length; i++)
      if (links[i].href === url || links[i].getAttribute("href") === url)
        return;
    var link = document.createElement("link");
    link.type = "text/css";
    link.rel = "stylesheet";
    link.href = url;
    document.getElementsByTagName("head")[0].appendChild(link);
  },

  downloadJScript: function (url) {
    var script = document.createElement("script");
    script.type = "text/javascript";
    script.src = url;
    document.getElementsByTagName("head")[0].appendChild(script);
  }
};
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
