using AbstractSaaSTemplate.Application.Customization;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using System;
using System.Web;
using System.Web.Mvc;

namespace AbstractSaaSTemplate.Web.UI.Helpers
{
    /// <summary>
    /// This static helper helps to render themed stylesheets into the Head hold of HTML pages.
    /// </summary>
    public static class HtmlHelperStyleSheetsExtensions
    {                
        /// <summary>
        /// Renders a stylesheet inside a head holder as a link on Html helpers allowing
        /// Theme-based customization of the stylesheet to be loaded into the client page.
        /// </summary>
        /// <param name="helper">Injected helper.</param>
        /// <param name="fileName">Filename.</param>
        /// <returns>Resulting reference.</returns>
        public static MvcHtmlString StyleSheet(this HtmlHelper helper, string fileName)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            // A null, empty or whitespace name is rejected, because it would produce a link to a
            // theme folder rather than a file.
            if (String.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            var builder = new TagBuilder("link");

            // Strips the extension of a bare name, in any case, so it can be re-added after the
            // theme path is built; an app-relative path keeps its own.
            if (!fileName.Contains("~") && fileName.EndsWith(".css", System.StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName.Substring(0, fileName.Length - ".css".Length);
            }

            var selectedThemeValue = helper.GetThemeFromActiveTenant().ToString();

            // A name containing "~" is taken as an app-relative path and used as given. A bare
            // name such as "site" becomes "~/Content/Themes/<theme>/site.css" for the active
            // tenant's theme.
            if (!fileName.Contains("~"))
            {
                fileName = "~/Content/Themes/" + selectedThemeValue + "/" + fileName + ".css";
            }

            // Turns the "~" path into a root-relative one under the application's virtual
            // directory, so the link resolves when the site is hosted below the host root.
            fileName = VirtualPathUtility.ToAbsolute(fileName);

            builder.MergeAttribute("type", "text/css");
            builder.MergeAttribute("rel", "stylesheet");
            builder.MergeAttribute("href", fileName);

            // Render output
            return MvcHtmlString.Create(builder.ToString(TagRenderMode.SelfClosing));
        }
    }
}
