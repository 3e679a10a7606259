/*
 * Action filter that writes the membership service's minimum password length into
 * ViewBag.PasswordLength before the action runs, so views can display it. The service is resolved
 * once, in the constructor, through GetServiceFor and reused on each execution.
 */
namespace AbstractSaaSTemplate.UI.Web.Filters.Actions.Loaders
{
    using System;
    using System.Web;
    using System.Web.Mvc;
    using AbstractSaaSTemplate.Domain.Services;

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class LoadPasswordLengthAttribute : ActionFilterAttribute
    {
        /* Constructors */
        /* ------------ */
        public LoadPasswordLengthAttribute()
        {
            this.ServiceForMemberships = this.GetServiceFor<IMembershipService>();
        }

        /* Properties */
        /* ---------- */
        public IMembershipService ServiceForMemberships { get; private set; }

        /* Methods */
        /* ------- */
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (filterContext == null)
                throw new ArgumentNullException("filterContext");

            // The base handler runs first, and the length is then set on the executing
            // controller's ViewBag.
            base.OnActionExecuting(filterContext);

            filterContext.Controller.ViewBag.PasswordLength = this.ServiceForMemberships.MinPasswordLength;
        }
    }
}
