/*
 * Lets distributor-level users list tenants with their first administrator, create or edit a
 * tenant through one form, and resend a tenant's welcome message. The GET form action copies a
 * stored tenant and its administrator into a CreateOrEditTenantForm. The POST action copies the
 * form back onto a loaded or new Tenant, saves it, then finds or creates the administrator user
 * and links that user to the Administrator role and to the tenant. Tenants are read through the
 * tenancy repository and users through the membership repository. Welcome messages go through the
 * messaging service, with the active user's id and an absolute Dashboard URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Application.Mvc;
using AbstractSaaSTemplate.Web.UI.Helpers;
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Services;
using AbstractSaaSTemplate.UI.Web.Filters.Actions.Loaders;
using AbstractSaaSTemplate.UI.Web.Filters.Actions.Security;
using AbstractSaaSTemplate.UI.Web.Models.Tenant;

using System.Web.Mvc;

namespace AbstractSaaSTemplate.UI.Web.Controllers
{
    /// <summary>
    /// Controller para operações relacionadas com clientes que são inquilinos da plataforma
    /// </summary>
    public sealed class TenantController : ApplicationController
    {
        /// <summary>
        /// Stores the four dependencies without null checks, so a null one only fails when an
        /// action first uses it.
        /// </summary>
        public TenantController(IMessagingService serviceForMessaging, IMembershipService serviceForMemberships,
                                IMembershipRepository repositoryForMembership, ITenancyRepository repositoryForTenancy)
        {
            ServiceForMessaging = serviceForMessaging;
            ServiceForMemberships = serviceForMemberships;
            RepositoryForMembership = repositoryForMembership;
            RepositoryForTenancy = repositoryForTenancy;
        }

        #region Injections

        public IMessagingService ServiceForMessaging { get; private set; }
        public IMembershipService ServiceForMemberships { get; private set; }
        public IMembershipRepository RepositoryForMembership { get; private set; }
        public ITenancyRepository RepositoryForTenancy { get; private set; }

        #endregion

        [HttpGet]
        public ActionResult Index()
        {
            return Result();
        }

        [FeatureAuthorization(AccessLevels.Distributor, ControlledFeatures.TenantsManagement, true)]
        [HttpGet]
        public ActionResult ListTenants()
        {
            var tenants = RepositoryForTenancy.Tenants;
            // The capacity comes from the tenant count, but only tenants with at least one
            // administrator get a key, so the view must look up each tenant rather than assume an
            // entry. Add throws if the same tenant appears twice.
            var administratorsForTenantDictonary = new Dictionary<Tenant, User>(tenants.Count());

            tenants.ToList().ForEach(t =>
            {
                // This runs one membership query per tenant, so listing 50 tenants issues 50
                // administrator lookups.
                var tenantUsers = RepositoryForMembership.GetUsersByTenantIdAndRole(t.Id, AccessRoles.Administrator);
                // When a tenant has several administrators, only the first one returned is shown.
                var administrator = tenantUsers.FirstOrDefault();
                if (administrator != null)
                {
                    administratorsForTenantDictonary.Add(t, administrator);
                }
            });
            
            ViewBag.TenantsAdministrators = administratorsForTenantDictonary;

            return Result(tenants);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [FeatureAuthorization(AccessLevels.Distributor, ControlledFeatures.TenantsManagement)]
        public ActionResult ResendWelcomeMessage(long tenantId)
        {
            // Both lookups run before the null check, so the administrator query also runs for an
            // unknown tenant id.
            var tenant = RepositoryForTenancy.GetTenantById(tenantId);
            var administrator = RepositoryForMembership.GetUsersByTenantIdAndRole(tenantId, AccessRoles.Administrator).FirstOrDefault();
            // An unknown tenant, or one without an administrator, has no one to welcome.
            if (tenant == null || administrator == null)
                return HttpNotFound();
            var activeUser = ServiceForMemberships.ActiveUser;
            var loginUrl = Url.AbsoluteAction("Index", "Dashboard");
            ServiceForMessaging.SendWelcomeMessageForTenant(activeUser.Id, tenant.Id, administrator.Id, new Uri(loginUrl));
            return new EmptyResult();
        }

        //
        // GET: /Tenant/CreateOrEditTenant

        [HttpGet]
        [FeatureAuthorization(AccessLevels.Distributor, ControlledFeatures.TenantsManagement)]
        [LoadCountriesAvailable]
        public ActionResult CreateOrEditTenant(int? id)
        {
            // Without an id the empty form is returned, and the view acts as a create form.
            var input = new CreateOrEditTenantForm();

            if (id != null)
            {
                // The id is int? here but long? in the POST action, so the cast only widens it.
                var tenant = RepositoryForTenancy.GetTenantById((long)id);
                // An unknown id leaves the tenant, the collection and the administrator null, so
                // the blank create form is returned. Posting it with that id then builds a new
                // Tenant, because the POST action falls back to new Tenant() when the lookup
                // fails.
                var tenantAdministratorCollection = tenant != null ? RepositoryForMembership.GetUsersByTenantIdAndRole(tenant.Id, AccessRoles.Administrator) : null;
                User administrator = null;
                if (tenantAdministratorCollection != null)
                {
                    administrator = tenantAdministratorCollection.FirstOrDefault();
                }

                if (tenant != null)
                {
                    input.CompanyName = tenant.CompanyName;
                    input.DisplayName = tenant.DisplayName;
                    input.Website = tenant.Website;
                    input.KeyOrLocation = tenant.Key;

                    // ContactPhone, BillingAddress and ContactAddress are read without null
                    // checks, so every stored tenant must have them set.
                    input.ContactPhoneAreaCode = tenant.ContactPhone.AreaCode;
                    input.ContactPhoneNumber = tenant.ContactPhone.Number;
                    input.ContactPhoneExtension = tenant.ContactPhone.Extension;

                    input.BillingAddressLine1 = tenant.BillingAddress.Line1;
                    input.BillingAddressLine2 = tenant.BillingAddress.Line2;
                    input.BillingAddressLine3 = tenant.BillingAddress.Line3;
                    input.BillingAddressCity = tenant.BillingAddress.City;
                    input.BillingAddressState = tenant.BillingAddress.State;
                    input.BillingAddressPostalCode = tenant.BillingAddress.PostalCode;
                    input.BillingAddressCountryCode = tenant.BillingAddress.CountryCode;


                    input.ContactAddressLine1 = tenant.ContactAddress.Line1;
                    input.ContactAddressLine2 = tenant.ContactAddress.Line2;
                    input.ContactAddressLine3 = tenant.ContactAddress.Line3;
                    input.ContactAddressCity = tenant.ContactAddress.City;
                    input.ContactAddressState = tenant.ContactAddress.State;
                    input.ContactAddressPostalCode = tenant.ContactAddress.PostalCode;
                    input.ContactAddressCountryCode = tenant.ContactAddress.CountryCode;

                    // With no administrator these fields stay blank, and the POST action will
                    // create a new administrator from them.
                    if (administrator != null)
                    {
                        input.AdministratorFirstName = administrator.FirstName;
                        input.AdministratorLastName = administrator.LastName;
                        input.AdministratorEmailAddress = administrator.EmailAddress;
                    }
                }
            }

            return Result(input);
        }
        
        //
        // POST: /Tenant/CreateOrEditTenant

        [HttpPost]
        [ValidateAntiForgeryToken]
        [FeatureAuthorization(AccessLevels.Distributor, ControlledFeatures.TenantsManagement)]
        [LoadCountriesAvailable]
        public ActionResult CreateOrEditTenant(long? id, CreateOrEditTenantForm input)
        {
            if (input == null) { throw new ArgumentNullException("input"); }
            // TryValidateModel runs only when binding succeeded and adds its errors to ModelState,
            // so the second check covers binding and model validation together.
            if (ModelState.IsValid)
            {
                TryValidateModel(input);
            }

            if (ModelState.IsValid)
            {
                Tenant tenant = null;

                if (id != null)
                {
                    tenant = RepositoryForTenancy.GetTenantById((long)id);
                }

                if (tenant == null)
                {
                    tenant = new Tenant();
                }

                // The culture comes from the contact country's alpha-3 code, even when the contact
                // address copies the billing one. A code with no match in AllCountries keeps the
                // current UI culture.
                var localizedCountry = CountriesAndCultures.AllCountries.Where(c => c.Iso3166Alpha3Key == input.ContactAddressCountryCode).FirstOrDefault();
                var culture = System.Globalization.CultureInfo.CurrentUICulture; if (localizedCountry != null) culture = localizedCountry.Culture;

                tenant.CompanyName = input.CompanyName;
                tenant.DisplayName = input.DisplayName;
                tenant.Key = input.KeyOrLocation;
                tenant.Website = input.Website;
                // The same culture is given to a newly created administrator further down.
                tenant.Culture = culture;

                tenant.BillingAddress.Line1 = input.BillingAddressLine1;
                tenant.BillingAddress.Line2 = input.BillingAddressLine2;
                tenant.BillingAddress.Line3 = input.BillingAddressLine3;
                tenant.BillingAddress.City = input.BillingAddressCity;
                tenant.BillingAddress.State = input.BillingAddressState;
                tenant.BillingAddress.CountryCode = input.BillingAddressCountryCode;
                tenant.BillingAddress.PostalCode = input.BillingAddressPostalCode;

                if (input.ContactUsesTheSameAddressAsBilling)
                {
                    // The form's own contact-address fields are ignored when this flag is set.
                    tenant.ContactAddress = tenant.BillingAddress;
                }
                else
                {
                    tenant.ContactAddress.Line1 = input.ContactAddressLine1;
                    tenant.ContactAddress.Line2 = input.ContactAddressLine2;
                    tenant.ContactAddress.Line3 = input.ContactAddressLine3;
                    tenant.ContactAddress.City = input.ContactAddressCity;
                    tenant.ContactAddress.State = input.ContactAddressState;
                    tenant.ContactAddress.CountryCode = input.ContactAddressCountryCode;
                    tenant.ContactAddress.PostalCode = input.ContactAddressPostalCode;
                }

                tenant.ContactPhone.AreaCode = input.ContactPhoneAreaCode;
                tenant.ContactPhone.Number = input.ContactPhoneNumber;
                tenant.ContactPhone.Extension = input.ContactPhoneExtension;

                // The tenant is saved before the membership calls below, which all use tenant.Id.
                RepositoryForTenancy.AddOrUpdateTenant(tenant);

                User administrator = null;
                var tenantAdministratorCollection = RepositoryForMembership.GetUsersByTenantIdAndRole(tenant.Id, AccessRoles.Administrator);
                // This gives the same result as FirstOrDefault alone, but it enumerates the
                // collection twice.
                if (tenantAdministratorCollection.Count() != 0)
                { administrator = tenantAdministratorCollection.FirstOrDefault(); }
                // This flag is taken before the new user is built, so it records whether one
                // already existed.
                var administratorIsNew = administrator == null;

                // An existing administrator is saved unchanged, so edits to the name or email on
                // the form are not applied to that user.
                if (administrator == null)
                {
                    administrator = new User()
                    {
                        AccessLevel = AccessLevels.Tenant,
                        FirstName = input.AdministratorFirstName,
                        LastName = input.AdministratorLastName,
                        EmailAddress = input.AdministratorEmailAddress,
                        ActivatedAt = DateTime.Now,
                        Culture = culture
                    };

                    // The login is the email address, and the password is generated by the
                    // membership service, not read from the form.
                    administrator.Credentials.Login = input.AdministratorEmailAddress;
                    administrator.Credentials.SetPassword(ServiceForMemberships.GenerateNewPassword());
                }

                // The user is saved before the associations, which use administrator.Id.
                RepositoryForMembership.AddOrUpdateUser(administrator);
                // The role and tenant associations are applied on every save, including for an
                // administrator who already existed.
                RepositoryForMembership.AssociateUserWithRole(administrator.Id, AccessRoles.Administrator);
                RepositoryForMembership.AssociateUserWithTenant(administrator.Id, tenant.Id);

                var activeUser = ServiceForMemberships.ActiveUser;
                var loginUrl = Url.AbsoluteAction("Index", "Dashboard");
                // Only a new administrator gets the welcome message; ResendWelcomeMessage sends it again.
                if (administratorIsNew)
                    ServiceForMessaging.SendWelcomeMessageForTenant(activeUser.Id, tenant.Id, administrator.Id, new Uri(loginUrl));

                // After a successful save the browser is redirected to the tenant list rather than
                // shown the form again.
                return RedirectToAction("ListTenants");
            }

            // An invalid form is shown again with its ModelState errors, and
            // LoadCountriesAvailable fills the country list again for it.
            return Result(input);
        }
    }
}
