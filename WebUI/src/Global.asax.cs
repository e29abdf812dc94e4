/*
 * Registers the URL routes once at application start, mapping path segments onto the controller,
 * the action and the Index parameters.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Routing;
using System.Web.Mvc;


namespace WebUI
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd resource handlers bypass routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Missing trailing segments take these defaults, so the bare root runs Home/Index
            // sorted by date, page 0, 20 per page. Binding ignores case, so PageIndex reaches
            // pageIndex.
            routes.MapRoute(
                "Default",                                              // Route name
                "{controller}/{action}/{startDate}/{sortBy}/{PageIndex}/{PageSize}",                           // URL with parameters
                new {controller = "Home", 
                    action = "Index", 
                    startDate = new DateTime(2009,12,1),
                    sortBy = "DATE",
                    PageIndex = 0,
                    PageSize = 20}  // Parameter defaults
            );

        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);
        }
    }
}
