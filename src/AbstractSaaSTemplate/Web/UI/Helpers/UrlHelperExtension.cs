/*
 * Turns a route-generated path into an absolute URL using the scheme, host and port of the current
 * request; the two shorter overloads pass null for the route values or the controller to the full
 * one.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Globalization;

namespace AbstractSaaSTemplate.Web.UI.Helpers
{
    public static class UrlHelperExtension
    {
        public static string AbsoluteAction(this UrlHelper url, string action, string controller)
        {
            return AbsoluteAction(url, action, controller, null);
        }

        public static string AbsoluteAction(this UrlHelper url, string action, object routeValues)
        {
            return AbsoluteAction(url, action, null, routeValues);
        }

        public static string AbsoluteAction(this UrlHelper url, string action, string controller, object routeValues)
        {
            if (url == null)
            {
                return string.Empty;
            }

            var requestUri = url.RequestContext.HttpContext.Request.Url;

            var actionUrl = string.Empty;

            // A blank controller lets Action resolve the controller from the current route.
            if (!string.IsNullOrWhiteSpace(controller))
            {
                actionUrl = url.Action(action, controller, routeValues);
            }

            else
            {
                actionUrl = url.Action(action, routeValues);
            }

            var hostName = requestUri.Host;

            // The port is added only when it is not the scheme's default: http on 8080 yields
            // host:8080, while http on 80 yields just the host.
            if (!requestUri.IsDefaultPort)
            {
                hostName += ":" + requestUri.Port;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}://{1}{2}", requestUri.Scheme, hostName, actionUrl);
        }
    }
}
