/*
 * Builds the MVC route table at startup and, on each request, puts the active tenant into the
 * route data. RegisterAreasAndRoutes registers areas, skips static resource paths, and adds fixed
 * Portuguese and English paths through the per-section helpers. It adds the generic
 * controller/action patterns last, so the fixed paths match first. Every route goes through
 * RegisterRoute, which gives it a unique name and points controller lookup at one namespace.
 * ProcessRouteDataForTenancy uses the configured base domain to choose whether the tenant key
 * comes from the host or the first path segment, looks the tenant up, and stores it under the
 * ActiveTenant data token.
 */
namespace AbstractSaaSTemplate.UI.Web.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;
    using AbstractSaaSTemplate.Application.Configuration;
    using AbstractSaaSTemplate.Application.Routing;
    using BRIMEBEX.Framework.Configuration;

    /// <summary>The MVC Application Routes Extensions class.</summary>
    public static class MvcApplicationRoutesExtensions
    {
        /// <summary>The main methot used to register the areas in the current MVC application.</summary>
        /// <param name="application">The MVC Application instance.</param>
        /// <param name="routes">The current <see cref="RouteCollection"/>.</param>
        public static void RegisterAreasAndRoutes(this MvcApplication application, RouteCollection routes)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (routes == null)
            {
                throw new ArgumentNullException("routes");
            }

            // Areas are registered before the routes below, so their routes sit earlier in the
            // table and are tried first.
            AreaRegistration.RegisterAllAreas();

            // Ignores ASP.NET resource files
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.IgnoreRoute("{resource}.js/{*pathInfo}");
            routes.IgnoreRoute("{resource}.css/{*pathInfo}");
            routes.IgnoreRoute("{resource}.png/{*pathInfo}");
            routes.IgnoreRoute("{resource}.jpg/{*pathInfo}");
            routes.IgnoreRoute("{resource}.gif/{*pathInfo}");

            // Routes are tried in the order they were added, so the fixed paths must come before
            // the generic patterns; otherwise a path like "dashboard" would be read as a
            // controller name.
            RegisterRoutesForHome(routes);
            RegisterRoutesForService(routes);
            RegisterRoutesForDashboard(routes);
            RegisterRoutesForTenant(routes);
            RegisterRoutesForUser(routes);

            // The .{format} pattern comes first so "Home/Index.json/5" yields action "Index" and
            // format "json"; the plain pattern would read the action as "Index.json". "/" skips
            // this route because {format} has no default, and it falls to Home/Index on the next
            // one.
            routes.RegisterRoute("{controller}/{action}.{format}/{id}", string.Empty, "Home", "Index");
            routes.RegisterRoute("{controller}/{action}/{id}", string.Empty, "Home", "Index");
            routes.RegisterRoute("{area}/{controller}/{action}/{id}", string.Empty, "Home", "Index");
        }

        /// <summary>The process route data for tenancy.</summary>
        /// <param name="application">The MVC Application instance.</param>
        public static void ProcessRouteDataForTenancy(this MvcApplication application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            // The base domain is a format string whose {0} slot holds the tenant key; formatting
            // it with a marker shows where that slot sits.
            string defaultDomain = Configurator.GetConfigurationByKey<string>(ConfigurationKeys.AppBaseDomain);
            string key = string.Format(CultureInfo.InvariantCulture, defaultDomain, "--key--");
            string requestPath = HttpContext.Current.Request.Url.AbsolutePath;

            string mainUrl = string.Empty;
            // If the marker leads the result, as with a domain configured as "{0}" followed by the
            // rest, the tenant is chosen by host. The whole request authority, including a port
            // when one is shown, becomes the key.
            if (key.StartsWith("--key--", StringComparison.OrdinalIgnoreCase))
            {
                mainUrl = HttpContext.Current.Request.Url.Authority;
            }
            else
            {
                // Otherwise the key is the first path segment: "/acme/dashboard" gives "acme",
                // while "/" splits to no segments and leaves mainUrl null.
                if (!string.IsNullOrWhiteSpace(requestPath))
                {
                    string[] pathSegments = requestPath.Split(
                        new char[] { '/' },
                        StringSplitOptions.RemoveEmptyEntries);

                    // Only the path is split, so a query string never becomes the key.
                    mainUrl = pathSegments.FirstOrDefault();
                }
            }

            // With no key, such as for the root path, nothing is looked up and the data tokens are
            // left as they are.
            if (string.IsNullOrWhiteSpace(mainUrl))
            {
                return;
            }

            // The repository result is stored below exactly as returned for this key.
            AbstractSaaSTemplate.Domain.Models.Entities.Tenant tenant =
                application.RepositoryForTenancy.GetTenantByKey(mainUrl);

            System.Web.Routing.RouteValueDictionary tokens =
                HttpContext.Current.Request.RequestContext.RouteData.DataTokens;

            // The old entry is removed first because RouteValueDictionary.Add throws on a
            // duplicate key, so a second call in the same request replaces the tenant.
            if (tokens != null)
            {
                if (tokens.ContainsKey(DataTokens.ActiveTenant))
                {
                    tokens.Remove(DataTokens.ActiveTenant);
                }

                tokens.Add(DataTokens.ActiveTenant, tenant);
            }
        }

        /// <summary>The register routes for home.</summary>
        /// <param name="routes">The current <see cref="RouteCollection"/>.</param>
        private static void RegisterRoutesForHome(RouteCollection routes)
        {
            // Each page gets a Portuguese and an English path that map to the same controller and
            // action, with no area.
            routes.RegisterRoute(
               "pagina-inicial", string.Empty, "Home", "Index");
            routes.RegisterRoute(
               "home", string.Empty, "Home", "Index");
            routes.RegisterRoute(
               "sobre-a-empresa", string.Empty, "Home", "AboutUs");
            routes.RegisterRoute(
                "about-us", string.Empty, "Home", "AboutUs");
        }

        /// <summary>The register routes for user.</summary>
        /// <param name="routes">The current <see cref="RouteCollection"/>.</param>
        private static void RegisterRoutesForUser(RouteCollection routes)
        {
            routes.RegisterRoute(
                "conectar", string.Empty, "User", "LogOn");
            routes.RegisterRoute(
                "connect", string.Empty, "User", "LogOn");
            routes.RegisterRoute(
                "gerenciamento-de-usuarios", string.Empty, "User", "ListUsers");
            routes.RegisterRoute(
                "users-management", string.Empty, "User", "ListUsers");
            routes.RegisterRoute(
                "gerenciamento-de-usuarios", string.Empty, "User", "CreateOrEdit");
            routes.RegisterRoute(
                "users-management", string.Empty, "User", "CreateOrEdit");
        }

        /// <summary>The register routes for tenant.</summary>
        /// <param name="routes">The current <see cref="RouteCollection"/>.</param>
        private static void RegisterRoutesForTenant(RouteCollection routes)
        {
            routes.RegisterRoute(
                string.Empty + "gerenciamento-de-licenciados", string.Empty, "Tenant", "ListTenants");
            // The English tenant paths go to the Tenant controller, like their Portuguese twins.
            routes.RegisterRoute(
                string.Empty + "tenants-management", string.Empty, "Tenant", "ListTenants");
            // The second segment fills {id}, as in "tenants-maintenance/7" giving id "7"; because
            // id defaults to optional, "edicao-de-licenciados" alone also maps here.
            routes.RegisterRoute(
                string.Empty + "edicao-de-licenciados/{id}", string.Empty, "Tenant", "CreateOrEditTenant");
            routes.RegisterRoute(
                string.Empty + "tenants-maintenance/{id}", string.Empty, "Tenant", "CreateOrEditTenant");
        }

        /// <summary>The register routes for dashboard.</summary>
        /// <param name="routes">The current <see cref="RouteCollection"/>.</param>
        private static void RegisterRoutesForDashboard(RouteCollection routes)
        {
            routes.RegisterRoute(
                string.Empty + "painel-de-controle", string.Empty, "Dashboard", "Index");
            routes.RegisterRoute(
                string.Empty + "dashboard", string.Empty, "Dashboard", "Index");
        }

        /// <summary>The register routes for service.</summary>
        /// <param name="routes">The current <see cref="RouteCollection"/>.</param>
        private static void RegisterRoutesForService(RouteCollection routes)
        {
            routes.RegisterRoute(
                "comecar-ja", string.Empty, "Service", "Index");
            routes.RegisterRoute(
                "join-now", string.Empty, "Service", "Index");
            routes.RegisterRoute(
                "pre-registro", string.Empty, "Service", "PreRegister");
            routes.RegisterRoute(
                "pre-register", string.Empty, "Service", "PreRegister");
        }

        /// <summary>The entry method used to register a route.</summary>
        /// <param name="routes">The current <see cref="RouteCollection"/>.</param>
        /// <param name="routeExpression">The route expression.</param>
        /// <param name="areaName">The area's name that hosts the cotroller.</param>
        /// <param name="defaultControllerName">The default controller name.</param>
        /// <param name="defaultActionName">The default action name.</param>
        private static void RegisterRoute(this RouteCollection routes, string routeExpression, string areaName, string defaultControllerName, string defaultActionName)
        {
            if (routes == null)
            {
                throw new ArgumentNullException("routes");
            }

            // Null and whitespace-only values all raise ArgumentNullException; only areaName may
            // be missing, and it falls back to empty.
            if (string.IsNullOrWhiteSpace(routeExpression))
            {
                throw new ArgumentNullException("routeExpression");
            }

            if (string.IsNullOrWhiteSpace(defaultControllerName))
            {
                throw new ArgumentNullException("defaultControllerName");
            }

            if (string.IsNullOrWhiteSpace(defaultActionName))
            {
                throw new ArgumentNullException("defaultActionName");
            }

            if (areaName == null)
            {
                areaName = string.Empty;
            }

            // The Guid suffix keeps names unique, because MapRoute throws on a repeated name and
            // several paths share one controller and action; the root route, for example, is named
            // "_Home_Index-" plus a new Guid.
            string routeName = areaName + "_" + defaultControllerName + "_" + defaultActionName + "-" + Guid.NewGuid();
            // id is optional in every route, so "{controller}/{action}/{id}" also matches
            // "Home/Index" with no id.
            var defaults = new
            {
                area = areaName,
                controller = defaultControllerName,
                action = defaultActionName,
                id = UrlParameter.Optional
            };

            // The namespace list points controller lookup at
            // AbstractSaaSTemplate.UI.Web.Controllers, so controllers with the same name
            // elsewhere, such as in areas, do not make the match ambiguous.
            routes.MapRoute(
                routeName,
                routeExpression,
                defaults,
                new string[] { "AbstractSaaSTemplate.UI.Web.Controllers" });
        }
    }
}
