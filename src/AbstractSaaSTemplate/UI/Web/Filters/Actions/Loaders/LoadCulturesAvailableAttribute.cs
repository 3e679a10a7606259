/*
 * Action filter that, before a marked action runs, stores two cultures, pt-BR and en-US, in the
 * controller's ViewBag as CulturesAvailable so the view can list them.
 */
namespace AbstractSaaSTemplate.UI.Web.Filters.Actions.Loaders
{
    using System;
    using System.Globalization;
    using System.Web.Mvc;

    /// <summary>The Load Culture Attribute class.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class LoadCulturesAvailableAttribute : ActionFilterAttribute
    {
        /// <summary>The executing action.</summary>
        /// <param name="filterContext">The filter context.</param>
        /// <exception cref="ArgumentNullException">Culture instance is NULL.</exception>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (filterContext == null)
            {
                throw new ArgumentNullException("filterContext");
            }

            base.OnActionExecuting(filterContext);

            // ViewBag is dynamic, so the property is created on assignment and views read it by
            // the same name; a new array is built on every call.
            dynamic viewBag = filterContext.Controller.ViewBag;
            viewBag.CulturesAvailable = new CultureInfo[]
            {                
                CultureInfo.GetCultureInfo("pt-BR"),
                CultureInfo.GetCultureInfo("en-US"),
            };
        }
    }
}
