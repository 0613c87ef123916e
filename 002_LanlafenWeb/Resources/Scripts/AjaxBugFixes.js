// The 3.5-era ASP.NET AJAX library takes Chromium for Safari, and then fails to load scripts in
// partial updates; such browsers are treated as a browser of their own.
if (typeof(Sys) !== "undefined" && Sys.Browser && Sys.Browser.Safari && Sys.Browser.agent === Sys.Browser.Safari
  && /Chrom(e|ium)\//.test(navigator.userAgent)) {
  Sys.Browser.WebKit = {};
  Sys.Browser.agent = Sys.Browser.WebKit;
  Sys.Browser.name = "WebKit";
}
if (typeof(Sys) !== "undefined") Sys.Application.notifyScriptLoaded();
