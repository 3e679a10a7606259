using System;
using System.Web.Mvc;
using AbstractSaaSTemplate.Application.Customization;
using AbstractSaaSTemplate.Application.Infrastructure.Tasks;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Application.Mvc;
using AbstractSaaSTemplate.Domain.Repositories;

namespace AbstractSaaSTemplate.UI.Web.Filters.Actions.Loaders
{
    /// <summary>
    /// Represents an attribute to load the all tenants available in the system
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class LoadTenantsAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Initializes a new instance of the LoadTenantsAttribute type
        /// </summary>
        public LoadTenantsAttribute()
        {
            RepositoryForTenancy = this.GetRepositoryFor<ITenancyRepository>();
        }

        /// <summary>
        /// Gets the repository for dealing with tenants in the level of persistent storage
        /// </summary>
        public ITenancyRepository RepositoryForTenancy { get; private set; }

        /// <summary>
        /// Defines what is done when the action is in its execution phase
        /// </summary>
        /// <param name="filterContext">Contains the information about the current request for the action and about the associated action</param>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (filterContext == null) { throw new ArgumentNullException("filterContext"); }
            base.OnActionExecuting(filterContext);

            filterContext.Controller.ViewBag.Tenants = RepositoryForTenancy.Tenants;
        }
    }
}
