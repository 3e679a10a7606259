/*
 * Registers MVC's HandleErrorAttribute as a global filter through an extension method on
 * MvcApplication. A null application silently skips registration, while a null filter collection
 * throws.
 */
namespace AbstractSaaSTemplate.UI.Web.Helpers
{
    using System;
    using System.Web.Mvc;
    using BRIMEBEX.Framework.Configuration;

    public static class MvcApplicationGlobalFiltersExtensions
    {
        public static void RegisterGlobalFilters(
            this MvcApplication application, 
            GlobalFilterCollection filters)
        {
            if (application == null)
            {
                return;
            }

            if (filters == null)
            {
                throw new ArgumentNullException("filters");
            }

            // Once added here, HandleErrorAttribute applies to every controller action.
            filters.Add(new HandleErrorAttribute());
        }
    }
}
