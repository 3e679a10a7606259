/*
 * Serves the dashboard page, which the class attribute limits to distributor, tenant and account
 * users who hold the Dashboard feature. Index asks the membership service, reading through the
 * injected membership repository, for every feature granted to the active user. It filters that
 * list and hands the resulting array to Result for the view.
 */
namespace AbstractSaaSTemplate.UI.Web.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using AbstractSaaSTemplate.Application.Mvc;
    using AbstractSaaSTemplate.Domain.Repositories;
    using AbstractSaaSTemplate.Domain.Services;
    using AbstractSaaSTemplate.UI.Web.Helpers;
    using AbstractSaaSTemplate.UI.Web.Filters.Actions.Security;
    using AbstractSaaSTemplate.Domain.Models.Enumerators;

    [FeatureAuthorization(AccessLevels.Distributor | AccessLevels.Tenant | AccessLevels.Account, ControlledFeatures.Dashboard)]
    public sealed class DashboardController : ApplicationController
    {
        /* Constructor */
        /* ----------- */
        public DashboardController(IMembershipService serviceForMemberships, IMembershipRepository repositoryForMemberships)
        {
            this.ServiceForMemberships = serviceForMemberships;
            this.RepositoryForMemberships = repositoryForMemberships;
        }

        /* Properties */
        /* ---------- */
        public IMembershipService ServiceForMemberships { get; private set; }
        public IMembershipRepository RepositoryForMemberships { get; private set; }

        /* Methods */
        /* ------- */
        public ActionResult Index()
        {
            var activeUser = ServiceForMemberships.ActiveUser;
            // Drops the dashboard's own entry so the page does not list itself: a Dashboard
            // feature survives only with a non-blank action other than Index. For example,
            // Dashboard/Index and Dashboard with a blank action are removed, while Dashboard/Stats
            // and User/ListUsers stay.
            var allControllerAccessFeature =
                ServiceForMemberships
                    .GetAllFeaturesForUser(RepositoryForMemberships, activeUser)
                        .Where(d => d.ControllerName != "Dashboard" || (!String.IsNullOrWhiteSpace(d.ActionName) && d.ActionName != "Index"))
                            .ToArray();

            return Result(allControllerAccessFeature);
        }
    }
}
