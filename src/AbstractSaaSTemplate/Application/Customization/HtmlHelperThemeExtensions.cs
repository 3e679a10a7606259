using System;
using System.Web.Mvc;
using AbstractSaaSTemplate.Application.Routing;
using AbstractSaaSTemplate.Domain.Models.Entities;

namespace AbstractSaaSTemplate.Application.Customization
{
    /// <summary>
    /// Represents the theme extensions of the HTML helpers.
    /// </summary>
    public static class HtmlHelperThemeExtensions
    {
        /// <summary>
        /// Gets the theme of the tenant the current request belongs to.
        /// </summary>
        /// <param name="helper">Injected helper.</param>
        /// <returns>The theme named by the active tenant, or <see cref="Theme.Default"/> when there is no tenant or it names no known theme.</returns>
        public static Theme GetThemeFromActiveTenant(this HtmlHelper helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            var tenant = helper.ViewContext.RouteData.DataTokens[DataTokens.ActiveTenant] as Tenant;
            Theme theme;

            if (tenant == null || tenant.InstanceSetup == null
                || !Enum.TryParse(tenant.InstanceSetup.ThemeName, true, out theme))
            {
                return Theme.Default;
            }

            return theme;
        }
    }
}
