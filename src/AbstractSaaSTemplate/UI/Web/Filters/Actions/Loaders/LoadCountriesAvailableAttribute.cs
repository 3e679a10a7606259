using System;
using System.Web.Mvc;
using AbstractSaaSTemplate.Application.Customization;
using AbstractSaaSTemplate.Application.Infrastructure.Tasks;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Application.Mvc;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;

namespace AbstractSaaSTemplate.UI.Web.Filters.Actions.Loaders
{
    /// <summary>
    /// Represents an attribute to load the all countries into the view bag ok the controller
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class LoadCountriesAvailableAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Defines what is done when the action is in its execution phase
        /// </summary>
        /// <param name="filterContext">Contains the information about the current request for the action and about the associated action</param>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (filterContext == null) { throw new ArgumentNullException("filterContext"); }
            base.OnActionExecuting(filterContext);

            filterContext.Controller.ViewBag.CountriesAvailable = CountriesAndCultures.AllCountries;
        }
    }
}
