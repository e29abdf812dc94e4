/*
 * Hands a request for this page to MVC by rewriting the path to the application root, so routing
 * applies its defaults, then restores the original path.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace WebUI {
    public class _Default : System.Web.UI.Page {
        public void Page_Load(object sender, EventArgs e) {
            var filePath = Request.Path;
            var httpContext = System.Web.HttpContext.Current;

            httpContext.RewritePath(Request.ApplicationPath, false);
            IHttpHandler httpHandler = new MvcHttpHandler();
            httpHandler.ProcessRequest(System.Web.HttpContext.Current);
            httpContext.RewritePath(filePath, false);
        }
    }
}
