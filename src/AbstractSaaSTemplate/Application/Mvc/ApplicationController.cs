using System;
using System.Web.Mvc;

namespace AbstractSaaSTemplate.Application.Mvc
{
    /// <summary>
    /// Represents the base of the application's controllers.
    /// </summary>
    public abstract class ApplicationController : Controller
    {
        /// <summary>
        /// Name of the route value choosing the format of the result.
        /// </summary>
        private const string FormatRouteValue = "format";

        /// <summary>
        /// Renders the view of the current action.
        /// </summary>
        /// <returns>The result of the action.</returns>
        protected ActionResult Result()
        {
            return Result(null);
        }

        /// <summary>
        /// Renders the view of the current action with a model, or the model as JSON when the
        /// route value "format" is "json".
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The result of the action.</returns>
        protected ActionResult Result(object model)
        {
            var format = RouteData.Values[FormatRouteValue] as string;

            if (string.Equals(format, "json", StringComparison.OrdinalIgnoreCase))
            {
                return Json(model, JsonRequestBehavior.AllowGet);
            }

            return View(model);
        }
    }
}
