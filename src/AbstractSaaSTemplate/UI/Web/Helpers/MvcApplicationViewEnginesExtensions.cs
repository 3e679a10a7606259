using System;
using System.Web.Mvc;
using AbstractSaaSTemplate.Application.Mvc;

namespace AbstractSaaSTemplate.UI.Web.Helpers
{
    /// <summary>
    /// Represents extensions to the <see cref="MvcApplication"/>.
    /// </summary>
    public static class MvcApplicationViewEnginesExtensions
    {
        /// <summary>
        /// Registers all the view engines supported by the application.
        /// </summary>
        /// <param name="application">The current HTTP application instance</param>
        /// <param name="engines">A collection of view engines instances</param>
        /// <exception cref="ArgumentNullException">Raised when <paramref name="engines"/> is null</exception>
        public static void RegisterViewEngines(this MvcApplication application, ViewEngineCollection engines)
        {
            if (application == null)
            { return; }

            if (engines == null)
            { throw new ArgumentNullException("engines"); }

            engines.Add(new ApplicationViewEngine());
        }
    }
}
