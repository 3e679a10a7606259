/*
 * Builds script tags for views. Public helpers pick a script kind (Core, Shared, Font or UX) and
 * hand it to a private JavaScript method. That method strips a .js suffix, maps the bare name to a
 * virtual path under ~/Content, resolves it to an absolute URL and writes an empty script element.
 * UX scripts go under folders named for the current area and for the controller type's name minus
 * "Controller", with partial scripts in a Partials subfolder. Font scripts go under the active
 * tenant's theme, and a name already containing "~" is used as a path without mapping.
 */
namespace AbstractSaaSTemplate.Web.UI.Helpers
{
    using System;
    using System.Web;
    using System.Web.Mvc;
    using Application.Customization;
    using Application.Framework;

    public static class HtmlHelperJavaScriptExtensions
    {
        public static MvcHtmlString JavaScriptForCore(
            this HtmlHelper helper,
            string fileName)
        {
            // Core scripts take no area or controller, so "app" resolves to
            // ~/Content/Scripts/Core/app.js.
            return JavaScript(helper, JavaScriptType.Core, string.Empty, string.Empty, fileName, false);
        }

        public static MvcHtmlString JavaScriptForShared(
            this HtmlHelper helper,
            string fileName)
        {
            
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            var areaName = GetAreaFromContext(helper.ViewContext);
            
            // Shared scripts resolve to ~/Content/Scripts/Shared/name.js, because the area passed
            // on is empty.
            return JavaScript(helper, JavaScriptType.Shared, string.Empty, string.Empty, fileName, false);
        }

        public static MvcHtmlString JavaScriptForFont(
            this HtmlHelper helper,
            string fileName)
        {
            // With theme T, "icons" resolves to ~/Content/Themes/T/Fonts/icons.js.
            return JavaScript(helper, JavaScriptType.Font, string.Empty, string.Empty, fileName, false);
        }

        public static MvcHtmlString JavaScriptForUX(
            this HtmlHelper helper,
            string fileName)
        {
            return JavaScriptForUX(helper, fileName, false);
        }

        public static MvcHtmlString JavaScriptForPartialUX(
            this HtmlHelper helper,
            string fileName)
        {
            // A partial UX script differs only by the extra Partials/ folder in its path.
            return JavaScriptForUX(helper, fileName, true);
        }

        private static MvcHtmlString JavaScriptForUX(
            this HtmlHelper helper, 
            string fileName,
            bool partialUX)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            var controllerName = string.Empty;
            var controller = helper.ViewContext.Controller;
            // With no controller the name stays empty, and JavaScript then throws for the UX kind.
            if (controller != null)
            {
                var controllerType = controller.GetType();
                // Replace removes every "Controller" in the type name, so SecurityController gives
                // "Security".
                controllerName = controllerType.Name.Replace("Controller", string.Empty);
            }

            var areaName = GetAreaFromContext(helper.ViewContext);
            
            return JavaScript(helper, JavaScriptType.UX, areaName, controllerName, fileName, partialUX);
        }

        private static MvcHtmlString JavaScript(
            this HtmlHelper helper,
            JavaScriptType type,
            string areaName,
            string controllerName,
            string fileName,
            bool partialUX)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            var container = new TagBuilder("script");
            // The UX kind needs a controller name and the other kinds must have none; both cases
            // throw the same exception.
            if (type == JavaScriptType.UX && string.IsNullOrEmpty(controllerName))
            {
                throw new JavaScriptTypeCannotAcceptControllerNameException(type, controllerName);
            }

            if (type != JavaScriptType.UX && !string.IsNullOrWhiteSpace(controllerName))
            {
                throw new JavaScriptTypeCannotAcceptControllerNameException(type, controllerName);
            }
            
            // Only a trailing .js is removed, and case is ignored, so "app.JS" becomes "app" and
            // .js is added back below.
            if (fileName.EndsWith(".js", StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName.Substring(0, fileName.Length - 3);
            }

            // A name with ~ anywhere in it counts as a ready virtual path and skips the folder
            // mapping.
            if (!fileName.Contains("~"))
            {
                if (type == JavaScriptType.Font)
                {
                    // Try to identify the active theme from the view context
                    var theme = helper.GetThemeFromActiveTenant().ToString();
                    fileName = "~/Content/Themes/" + theme + "/Fonts/" + fileName + ".js";
                }
                else if (type == JavaScriptType.UX)
                {
                    // With area Admin, controller Security, partial set and file "list", the path
                    // is ~/Content/Scripts/UX/Admin/Security/Partials/list.js; an empty area drops
                    // its folder and slash.
                    fileName =
                        "~/Content/Scripts/" + type + "/" +
                        areaName + (!string.IsNullOrWhiteSpace(areaName) ? "/" : string.Empty) +
                        controllerName + (!string.IsNullOrWhiteSpace(controllerName) ? "/" : string.Empty) +
                        (partialUX ? "Partials/" : string.Empty) +
                        fileName + ".js";
                }
                else if (type == JavaScriptType.Shared)
                {
                    fileName =
                        "~/Content/Scripts/" + type + "/" + areaName + 
                        (!string.IsNullOrWhiteSpace(areaName) ? "/" : string.Empty) + fileName + ".js";
                }
                else
                {
                    fileName = "~/Content/Scripts/" + type + "/" + fileName + ".js";
                }
            }

            // ToAbsolute turns the app-relative ~ path into a root-based URL that includes the
            // application's virtual directory.
            fileName = VirtualPathUtility.ToAbsolute(fileName);
            container.MergeAttribute("type", "text/javascript");
            container.MergeAttribute("language", "javascript");
            container.MergeAttribute("src", fileName);
            // Start and end tags are written separately so the element is not self-closing, which
            // HTML does not allow for script.
            var output = container.ToString(TagRenderMode.StartTag) + container.ToString(TagRenderMode.EndTag);
            return MvcHtmlString.Create(output);
        }

        private static string GetAreaFromContext(ViewContext viewContext)
        {
            var areaName = string.Empty;

            // Route values take priority; the data token is read only when the value is missing,
            // blank or not a string.
            if (viewContext.RouteData.Values.ContainsKey("area"))
            {
                areaName = viewContext.RouteData.Values["area"] as string;
            }

            if (string.IsNullOrWhiteSpace(areaName)
                && viewContext.RouteData.DataTokens.ContainsKey("area"))
            {
                areaName = viewContext.RouteData.DataTokens["area"] as string;
            }

            if (!string.IsNullOrWhiteSpace(areaName))
            {
                // Only a non-blank area goes through ToFirstUpper. A blank one is returned as is,
                // possibly null, and string concatenation in the path treats null as empty.
                areaName = areaName.ToFirstUpper();
            }
            return areaName;
        }
    }
}
