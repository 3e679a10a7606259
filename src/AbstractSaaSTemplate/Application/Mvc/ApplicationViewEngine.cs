using System.Web.Mvc;

namespace AbstractSaaSTemplate.Application.Mvc
{
    /// <summary>
    /// Represents the Razor view engine for the views under the web root's Views folder.
    /// </summary>
    public class ApplicationViewEngine : RazorViewEngine
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationViewEngine"/> class.
        /// </summary>
        public ApplicationViewEngine()
        {
            var locations = new[] { "~/Views/{1}/{0}.cshtml", "~/Views/Shared/{0}.cshtml" };

            ViewLocationFormats = locations;
            MasterLocationFormats = locations;
            PartialViewLocationFormats = locations;
            FileExtensions = new[] { "cshtml" };
        }
    }
}
