/*
 * Drives controllers of the installed application as signed-in users and checks their results and
 * what they leave in repositories and configuration. It covers the home page redirecting to
 * install while not installed, password and culture changes, user and tenant creation with their
 * access rules, the role-feature matrix and the dashboard links. Each request gets a new
 * controller, with SignIn called after it is created. A test that flips a shared configuration
 * entry restores it in a finally block.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.Domain.Exceptions;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Services;
using AbstractSaaSTemplate.Kernel.Factories;
using AbstractSaaSTemplate.UI.Web.Controllers;
using AbstractSaaSTemplate.UI.Web.Helpers;
using AbstractSaaSTemplate.UI.Web.Models.Security;
using AbstractSaaSTemplate.UI.Web.Models.Tenant;
using AbstractSaaSTemplate.UI.Web.Models.User;
using BRIMEBEX.Framework.Configuration;
using Xunit;

namespace AbstractSaaSTemplate.Utility.Tests
{
    public class PagesTests
    {
        [Fact]
        public void HomeLeadsToTheWizardUntilInstalledThenShowsItsPages()
        {
            TestApplication.EnsureInstalled();
            try
            {
                Configurator.AddOrUpdateConfigurationEntry(ConfigurationKeys.Installed, "false");
                // With Installed set to false, Index redirects to the Install controller.
                var redirect = Assert.IsType<RedirectToRouteResult>(TestApplication.Controller<HomeController>().Index());
                Assert.Equal("Install", redirect.RouteValues["controller"]);
            }
            finally
            {
                // Restored even if an assert fails, because every other test expects the installed
                // application.
                Configurator.AddOrUpdateConfigurationEntry(ConfigurationKeys.Installed, "true");
            }

            Assert.IsType<ViewResult>(TestApplication.Controller<HomeController>().Index());
            Assert.IsType<ViewResult>(TestApplication.Controller<HomeController>("AboutUs", HttpVerbs.Get).AboutUs());
            // The error page's model is the status code as text.
            Assert.Equal("404", Assert.IsType<ViewResult>(TestApplication.Controller<ErrorController>().Index(404)).Model);
        }

        [Fact]
        public void ChangePasswordReplacesTheOldPassword()
        {
            TestApplication.EnsureInstalled();
            // A fresh user owns the password being changed, so the staff administrator's
            // credentials stay untouched for other tests.
            TestApplication.NewUser("changer@example.com", "first password", AccessLevels.Distributor, AccessRoles.Operator);

            var controller = TestApplication.Controller<UserController>("ChangePassword", HttpVerbs.Post);
            TestApplication.SignIn("changer@example.com");
            var result = controller.ChangePassword(new ChangePasswordForm { OldPassword = "first password", NewPassword = "second password", ConfirmPassword = "second password" });

            Assert.Equal("ChangePasswordSuccess", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            var membership = new ApplicationFactory().CreateServiceFor<IMembershipService>();
            // The old password fails and the new one passes, so the change replaced the password
            // rather than adding one.
            Assert.False(membership.CheckCredentials("changer@example.com", "first password"));
            Assert.True(membership.CheckCredentials("changer@example.com", "second password"));
        }

        [Fact]
        public void ChangeCultureGivesTheSessionAndTheUserTheNewCulture()
        {
            TestApplication.EnsureInstalled();
            TestApplication.NewUser("traveller@example.com", "a password", AccessLevels.Distributor, AccessRoles.Operator);

            var controller = TestApplication.Controller<UserController>("ChangeCulture", HttpVerbs.Post);
            TestApplication.SignIn("traveller@example.com");
            // Arguments are controller name, action name and culture; the JSON carries the new
            // culture and the /User/ListUsers path to return to.
            var json = Assert.IsType<JsonResult>(controller.ChangeCulture("User", "ListUsers", "pt-BR"));

            Assert.Contains("cultureName = pt-BR", json.Data.ToString());
            Assert.Contains("/User/ListUsers", json.Data.ToString());
            // The culture is written both to the Session object stored under "ActiveSession" and
            // to the persisted user.
            Assert.Equal("pt-BR", ((Session)controller.Session["ActiveSession"]).Culture.Name);
            var user = new ApplicationFactory().CreateRepositoryFor<IMembershipRepository>().GetUserByCredentials("traveller@example.com");
            Assert.Equal(CultureInfo.GetCultureInfo("pt-BR"), user.Culture);
        }

        [Fact]
        public void ACreatedUserIsListedAtTheCreatorsLevel()
        {
            TestApplication.EnsureInstalled();

            var create = TestApplication.Controller<UserController>("CreateOrEditUser", HttpVerbs.Post);
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            var form = new CreateOrEditUserForm { FirstName = "New", LastName = "Operator", EmailAddress = "new.operator@example.com", Login = "new.operator@example.com", Password = "a password" };
            // A null id means create, and the redirect to ListUsers signals success.
            Assert.Equal("ListUsers", Assert.IsType<RedirectToRouteResult>(create.CreateOrEditUser(null, form)).RouteValues["action"]);

            var list = TestApplication.Controller<UserController>("ListUsers", HttpVerbs.Get);
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            var users = (IEnumerable<User>)Assert.IsType<ViewResult>(list.ListUsers()).Model;
            // Single fails if the address is missing or listed twice.
            var created = users.Single(u => u.EmailAddress == "new.operator@example.com");
            Assert.Equal(AccessLevels.Distributor, created.AccessLevel);

            // An edit that leaves the password blank keeps it.
            var edit = TestApplication.Controller<UserController>("CreateOrEditUser", HttpVerbs.Post);
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            form.LastName = "Renamed";
            // A null password on edit keeps the stored one, which the CheckCredentials call below
            // confirms with the original.
            form.Password = null;
            Assert.IsType<RedirectToRouteResult>(edit.CreateOrEditUser(created.Id, form));
            // The object taken from the earlier list already shows the new name after the edit.
            Assert.Equal("Renamed", created.LastName);
            Assert.True(new ApplicationFactory().CreateServiceFor<IMembershipService>().CheckCredentials("new.operator@example.com", "a password"));

            // A tenant's administrator cannot edit a user outside the tenant.
            var editor = TestApplication.NewUser("editor@tenant-alpha.com", "a password", AccessLevels.Tenant, AccessRoles.Administrator);
            // Ties the editor to tenant 1, making it an administrator at tenant level.
            new ApplicationFactory().CreateRepositoryFor<IMembershipRepository>().AssociateUserWithTenant(editor.Id, 1);
            var foreign = TestApplication.Controller<UserController>("CreateOrEditUser", HttpVerbs.Post);
            TestApplication.SignIn("editor@tenant-alpha.com");
            // Editing a user outside the editor's tenant gives not-found, and the unchanged login
            // below shows nothing was saved.
            Assert.IsType<HttpNotFoundResult>(foreign.CreateOrEditUser(created.Id, new CreateOrEditUserForm { FirstName = "Taken", LastName = "Over", EmailAddress = "taken@example.com", Login = "taken@example.com", Password = "taken" }));
            Assert.Equal("new.operator@example.com", created.Credentials.Login);
        }

        [Fact]
        public void ACreatedTenantGetsItsAdministratorAndTheWelcomeMessageIsQueued()
        {
            TestApplication.EnsureInstalled();

            var create = TestApplication.Controller<TenantController>("CreateOrEditTenant", HttpVerbs.Post);
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            // KeyOrLocation becomes the tenant Key "gamma"; no culture is given, yet the tenant
            // comes out with pt-BR, as asserted below.
            var form = new CreateOrEditTenantForm
            {
                CompanyName = "Gamma Ltd",
                DisplayName = "Gamma",
                KeyOrLocation = "gamma",
                BillingAddressCountryCode = "BRA",
                ContactAddressCountryCode = "BRA",
                AdministratorFirstName = "Gina",
                AdministratorLastName = "Gamma",
                AdministratorEmailAddress = "gina@gamma.example.com"
            };
            Assert.Equal("ListTenants", Assert.IsType<RedirectToRouteResult>(create.CreateOrEditTenant(null, form)).RouteValues["action"]);

            var list = TestApplication.Controller<TenantController>("ListTenants", HttpVerbs.Get);
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            var tenants = (IEnumerable<Tenant>)Assert.IsType<ViewResult>(list.ListTenants()).Model;
            var gamma = tenants.Single(t => t.Key == "gamma");
            Assert.Equal("pt-BR", gamma.Culture.Name);
            // ViewBag maps each listed tenant to its administrator, whose generated password must
            // have at least 16 characters.
            var administrators = (Dictionary<Tenant, User>)list.ViewBag.TenantsAdministrators;
            Assert.Equal("gina@gamma.example.com", administrators[gamma].Credentials.Login);
            Assert.True(administrators[gamma].Credentials.RetrievePassword().Length >= 16);

            var queued = new ApplicationFactory().CreateRepositoryFor<IMessagesRepository>().GetMessagesReadyToDispatch(100, 0);
            // The new administrator's address must be among the recipients of a message ready to
            // dispatch.
            Assert.Contains(queued, m => m.ToAddressList.Cast<EmailAddress>().Any(a => a.Address == "gina@gamma.example.com"));

            // A tenant key is unique.
            var repository = new ApplicationFactory().CreateRepositoryFor<ITenancyRepository>();
            // A second tenant with the key "gamma" is refused with an exception instead of
            // overwriting the first.
            Assert.Throws<AttemptToPersistEntityWithDuplicatedUniqueKeyException>(() => repository.AddOrUpdateTenant(new Tenant { Key = "gamma" }));
        }

        [Fact]
        public void TheRoleMatrixGrantsPostedPairsAndRevokesAbsentOnes()
        {
            TestApplication.EnsureInstalled();
            var repository = new ApplicationFactory().CreateRepositoryFor<IMembershipRepository>();

            // Each posted name is "Role-Feature"; here the distributor operator gets Dashboard and
            // UsersManagement.
            Post("Operator-Dashboard", "Operator-UsersManagement");
            Assert.NotNull(repository.GetRoleFeatureAssociation(AccessLevels.Distributor, AccessRoles.Operator, ControlledFeatures.Dashboard));

            // Dashboard is absent from this post, so its earlier grant is revoked while
            // UsersManagement stays.
            Post("Operator-UsersManagement");
            Assert.Null(repository.GetRoleFeatureAssociation(AccessLevels.Distributor, AccessRoles.Operator, ControlledFeatures.Dashboard));
            Assert.NotNull(repository.GetRoleFeatureAssociation(AccessLevels.Distributor, AccessRoles.Operator, ControlledFeatures.UsersManagement));

            var view = TestApplication.Controller<SecurityController>("ManageRolesAccess", HttpVerbs.Get);
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            // The GET view rebuilds the matrix from the stored associations.
            var matrix = (ManageRolesAccessForm)Assert.IsType<ViewResult>(view.ManageRolesAccess()).Model;
            Assert.True(matrix.IsGranted("Operator", "UsersManagement"));
            Assert.False(matrix.IsGranted("Operator", "Dashboard"));
        }

        /// <summary>
        /// Posts the matrix as the staff administrator, keeping the grants of the staff and
        /// administrator roles.
        /// </summary>
        private static void Post(params string[] operatorGrants)
        {
            var form = new FormCollection();
            // Absent pairs are revoked, so every post resends all grants of StaffAdmin and
            // Administrator to keep the staff administrator's own access for later calls.
            foreach (var role in new[] { "StaffAdmin", "Administrator" })
            {
                foreach (var feature in new[] { "Dashboard", "TenantsManagement", "UsersManagement", "RolesFeaturesManagement" })
                {
                    form.Add(role + "-" + feature, "on");
                }
            }

            // Checked boxes post "on" under names built like the loop above.
            foreach (var name in operatorGrants) { form.Add(name, "on"); }

            var controller = TestApplication.Controller<SecurityController>("ManageRolesAccess", HttpVerbs.Post);
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            Assert.IsType<RedirectToRouteResult>(controller.ManageRolesAccess(form));
        }

        [Fact]
        public void TheDashboardLinksTheFeaturesTheUserMayReach()
        {
            TestApplication.EnsureInstalled();

            var controller = TestApplication.Controller<DashboardController>();
            TestApplication.SignIn(TestApplication.StaffAdminEmail);
            // The model lists the features the signed-in staff administrator may use, each with
            // its controller and action names.
            var features = (ControlledFeatureInfo[])Assert.IsType<ViewResult>(controller.Index()).Model;

            var tenants = features.Single(f => f.Feature == ControlledFeatures.TenantsManagement);
            Assert.Equal("Tenant", tenants.ControllerName);
            Assert.Equal("ListTenants", tenants.ActionName);
            Assert.Contains(features, f => f.Feature == ControlledFeatures.RolesFeaturesManagement);
            // The dashboard does not link to itself.
            Assert.DoesNotContain(features, f => f.ControllerName == "Dashboard");
        }
    }
}
