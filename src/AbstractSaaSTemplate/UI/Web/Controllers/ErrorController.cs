/*
 * Serves the error page: Index turns an optional status code into text, or an empty string when
 * none is given, and passes it to Result for the view.
 */
namespace AbstractSaaSTemplate.UI.Web.Controllers
{
    using System;
    using System.Globalization;
    using System.Web.Mvc;
    using Application.Mvc;

    public sealed class ErrorController : ApplicationController
    {
        public ErrorController()
            : base()
        {
        }

        [HttpGet]
        public ActionResult Index(int? statusCode)
        {
            var codeString = string.Empty;
            if (statusCode.HasValue)
            {
                // Formatted with the current culture, so 404 becomes "404".
                codeString = statusCode.Value.ToString(CultureInfo.CurrentCulture);
            }

            return Result(codeString);
        }
    }
}
