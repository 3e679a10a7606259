using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using AbstractSaaSTemplate.Application.Customization;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.UI.Web;

using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Compilation;

namespace AbstractSaaSTemplate.Web.UI.Helpers
{
    /// <summary>
    /// Represents extension for the HTML helper to handle images from the active theme
    /// </summary>
    public static class HtmlHelperImageExtensions
    {
        /// <summary>
        /// Writes the markup for the loading icon that will be used during AJAX requests
        /// </summary>
        /// <param name="helper">The current HTML helper instance</param>
        /// <param name="id">The ID for the icon markup</param>
        /// <returns>The loading icon markup</returns>
        public static MvcHtmlString LoadingIcon(this HtmlHelper helper, string id)
        {
            return helper.Image(id, ImageType.Icon, "loading.gif", "loading", Messages.PleaseWait);
        }

        /// <summary>
        /// Writes the markup for an image from the active theme
        /// </summary>
        /// <param name="helper">The current HTML helper instance</param>
        /// <param name="type">The type of the image that will be rendered</param>
        /// <param name="fileName">The image file name</param>
        /// <param name="className">The class for the image being rendered</param>
        /// <param name="alternativeText">The alternative text for the image</param>
        /// <returns>The image markup from the active theme</returns>
        public static MvcHtmlString Image(this HtmlHelper helper, ImageType type, string fileName, string className, string alternativeText)
        {
            return helper.Image(null, type, fileName, className, alternativeText);
        }

        /// <summary>
        /// Writes the markup for an image from the active theme
        /// </summary>
        /// <param name="helper">The current HTML helper instance</param>
        /// <param name="id">The ID for the image being rendered</param>
        /// <param name="type">The type of the image that will be rendered</param>
        /// <param name="fileName">The image file name</param>
        /// <param name="alternativeText">The alternative text for the image</param>
        /// <returns>The image markup from the active theme</returns>
        public static MvcHtmlString Image(this HtmlHelper helper, string id, ImageType type, string fileName, string alternativeText)
        {
            return helper.Image(id, type, fileName, null, alternativeText);
        }

        /// <summary>
        /// Writes the markup for an image from the active theme
        /// </summary>
        /// <param name="helper">The current HTML helper instance</param>
        /// <param name="id">The ID for the image being rendered</param>
        /// <param name="type">The type of the image that will be rendered</param>
        /// <param name="fileName">The image file name</param>
        /// <param name="className">The class for the image being rendered</param>
        /// <param name="alternativeText">The alternative text for the image</param>
        /// <returns>The image markup from the active theme</returns>
        public static MvcHtmlString Image(this HtmlHelper helper, string id, ImageType type, string fileName, string className, string alternativeText)
        {
            if (helper == null) { throw new ArgumentNullException("helper"); }
            if (string.IsNullOrWhiteSpace(fileName)) { throw new ArgumentNullException("fileName"); }
            if (fileName.Contains(".") == false) { throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, Messages.TheValueXIsInvalidForTheParameterY, fileName, "fileName")); }

            // Make sure the file name is not an absolute or relative path to some location
            fileName = Path.GetFileName(fileName);

            var theme = helper.GetThemeFromActiveTenant().ToString();
            var imagePath = VirtualPathUtility.ToAbsolute("~/Content/Themes/" + theme + "/Images/" + type + "/" + fileName);

            var imageTag = new TagBuilder("img");
            imageTag.MergeAttribute("src", imagePath);
            imageTag.MergeAttribute("alt", alternativeText);
            imageTag.MergeAttribute("title", alternativeText);
            if (string.IsNullOrWhiteSpace(id) == false) { imageTag.MergeAttribute("id", id); }
            if (string.IsNullOrWhiteSpace(className) == false) { imageTag.MergeAttribute("class", className); }

            return MvcHtmlString.Create(imageTag.ToString(TagRenderMode.SelfClosing));
        }
    }
}
