/*
 * Exercises web-layer pieces of the application outside a web server. These are the authorization
 * filter attributes on TenantController actions, the blob download handler, tenant lookup from the
 * request host with theme-based stylesheet links, and the fake requests built by
 * TestApplication.Controller and MockForTesting. Requests come either from those mocked
 * controllers or from a SimpleWorkerRequest set as HttpContext.Current, so the tests change
 * process-wide state. Most tests begin with TestApplication.EnsureInstalled so the staff
 * administrator and repositories exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Application.Routing;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Kernel.Factories;
using AbstractSaaSTemplate.UI.Web;
using AbstractSaaSTemplate.UI.Web.Content.Blobs;
using AbstractSaaSTemplate.UI.Web.Controllers;
using AbstractSaaSTemplate.UI.Web.Filters.Actions.Security;
using AbstractSaaSTemplate.UI.Web.Helpers;
using AbstractSaaSTemplate.Utility.Tests.UI.Utilities;
using AbstractSaaSTemplate.Utility.Tests.UI.Utilities.FakeHttpObjects;
using AbstractSaaSTemplate.Web.UI.Helpers;
using BRIMEBEX.Framework.Configuration;
using Moq;
using Xunit;

namespace AbstractSaaSTemplate.Utility.Tests
{
    public class FiltersAndHelpersTests
    {
        [Fact]
        public void FeatureAuthorizationOpensOnlyForAFittingLevelAndAGrantedRole()
        {
            TestApplication.EnsureInstalled();
            // Each of these users misses one requirement: one sits at tenant level, the other is
            // only an operator, so of the logins tried only the staff administrator should pass
            // ListTenants.
            TestApplication.NewUser("tenant.admin@example.com", "a password", AccessLevels.Tenant, AccessRoles.Administrator);
            TestApplication.NewUser("plain.operator@example.com", "a password", AccessLevels.Distributor, AccessRoles.Operator);

            // A null login signs no one in, so the filters must leave a result for an anonymous
            // request.
            Assert.False(Authorized(null, "ListTenants", HttpVerbs.Get));
            Assert.False(Authorized("tenant.admin@example.com", "ListTenants", HttpVerbs.Get));
            Assert.False(Authorized("plain.operator@example.com", "ListTenants", HttpVerbs.Get));
            Assert.True(Authorized(TestApplication.StaffAdminEmail, "ListTenants", HttpVerbs.Get));

            // Resending a welcome message needs a signed-in tenants manager and the form's token.
            Assert.False(Authorized(null, "ResendWelcomeMessage", HttpVerbs.Post));
            // Even the staff administrator is refused here because Authorized sends no
            // anti-forgery token; that refusal can arrive as HttpAntiForgeryException, which the
            // helper maps to false.
            Assert.False(Authorized(TestApplication.StaffAdminEmail, "ResendWelcomeMessage", HttpVerbs.Post));
        }

        /// <summary>
        /// Runs the authorization filters that guard a TenantController action for a request of
        /// the given login, with no anti-forgery token.
        /// </summary>
        private static bool Authorized(string login, string actionName, HttpVerbs verb)
        {
            var controller = TestApplication.Controller<TenantController>(actionName, verb);
            TestApplication.SignIn(login);
            // Resolves the action as MVC would for this controller context, so the attributes are
            // read from the method that would handle the request.
            var action = new ReflectedControllerDescriptor(typeof(TenantController)).FindAction(controller.ControllerContext, actionName);
            var context = new AuthorizationContext(controller.ControllerContext, action);

            try
            {
                // Only attributes that implement IAuthorizationFilter are run, inherited ones
                // included, in the order reflection returns them.
                foreach (var filter in action.GetCustomAttributes(typeof(FilterAttribute), true).OfType<IAuthorizationFilter>())
                {
                    filter.OnAuthorization(context);
                    // A filter refuses by setting context.Result; returning at the first one
                    // mirrors MVC, which skips later filters once a result is set.
                    if (context.Result != null) { return false; }
                }
            }
            catch (HttpAntiForgeryException)
            {
                return false;
            }

            // No filter set a result, so the request would reach the action.
            return context.Result == null;
        }

        [Fact]
        public void TheDownloadHandlerAnswersWithTheBlobOrTheReasonItCannot()
        {
            TestApplication.EnsureInstalled();
            // "some notes" is 10 bytes in UTF-8, which is the fileSize header value checked below.
            var blob = new Blob { OriginalName = "notes.txt", ContentType = "text/plain", Stream = new MemoryStream(Encoding.UTF8.GetBytes("some notes")) };
            var blobs = new ApplicationFactory().CreateRepositoryFor<IBlobRepository>();
            blobs.AddOrUpdateBlob(blob);
            Assert.Equal("some notes", new StreamReader(blobs.GetBlobById(blob.Id).Stream).ReadToEnd());

            // With no id the query string is empty and the handler answers 500 with a localized
            // message, not 404.
            var missing = Download(null, TextWriter.Null);
            Assert.Equal(500, missing.StatusCode);
            Assert.Equal(Messages.NotPossibleToRetrieveBlobWithoutItsId, missing.StatusDescription);
            // An id that is not a Guid and a well-formed but unknown Guid both end in 404.
            Assert.Equal(404, Download("not-a-guid", TextWriter.Null).StatusCode);
            var unknown = Guid.NewGuid().ToString();
            Assert.Equal(404, Download(unknown, TextWriter.Null).StatusCode);

            var body = new StringWriter();
            var found = Download(blob.Id.ToString(), body);
            Assert.Equal(200, found.StatusCode);
            Assert.Equal("text/plain", found.ContentType);
            // The original name and the byte length travel in custom headers named filename and
            // fileSize.
            Assert.Equal("notes.txt", found.Headers["filename"]);
            Assert.Equal("10", found.Headers["fileSize"]);
            Assert.Equal("some notes", body.ToString());
        }

        /// <summary>
        /// Runs the handler for a request whose response body is written to the given writer.
        /// </summary>
        private static HttpResponse Download(string id, TextWriter body)
        {
            // SimpleWorkerRequest writes the response body to the given writer, so a StringWriter
            // lets the caller read it back and TextWriter.Null discards it when only status
            // matters.
            var request = new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, "Content/Blobs/DownloadHandler.ashx", id == null ? string.Empty : "id=" + id, body);
            var context = new HttpContext(request);
            // An HttpContext built from a worker request has no session, so a mock one is attached
            // before the handler runs.
            SessionStateUtility.AddHttpSessionStateToContext(context, new MockHttpSession());
            // Setting the ambient context makes code that reads HttpContext.Current see this same
            // request.
            HttpContext.Current = context;

            new DownloadHandler().ProcessRequest(context);
            // Flushing pushes buffered output to the writer, so the body is complete when the
            // caller inspects it.
            context.Response.Flush();

            return context.Response;
        }

        [Fact]
        public void ARequestOnATenantsHostGetsTheTenantAndItsTheme()
        {
            TestApplication.EnsureInstalled();
            var tenancy = new ApplicationFactory().CreateRepositoryFor<ITenancyRepository>();
            // The tenant key is a host name, matched below against the host of the mocked request.
            tenancy.AddOrUpdateTenant(new Tenant { Key = "light.example.com", InstanceSetup = new InstanceInfo { ThemeName = "Light" } });

            var controller = TestApplication.Controller<HomeController>();
            // Points the mocked request at the tenant's host with no query values.
            controller.MockForTesting("light.example.com", null);
            // The tenant found is stored in the current request's route DataTokens under
            // ActiveTenant, where the asserts read it.
            new MvcApplication(tenancy).ProcessRouteDataForTenancy();

            var routeData = HttpContext.Current.Request.RequestContext.RouteData;
            Assert.Equal("light.example.com", ((Tenant)routeData.DataTokens[DataTokens.ActiveTenant]).Key);
            // The stylesheet path follows the active tenant's ThemeName.
            Assert.Contains("/Content/Themes/Light/site.css", Html(routeData).StyleSheet("site").ToString());

            // With no active tenant the helper falls back to the Default theme, while a path
            // starting with ~/ is used as given rather than inside a theme.
            routeData.DataTokens.Remove(DataTokens.ActiveTenant);
            Assert.Contains("/Content/Themes/Default/site.css", Html(routeData).StyleSheet("site").ToString());
            Assert.Contains("href=\"/Content/print.css\"", Html(routeData).StyleSheet("~/Content/print.css").ToString());

            // Keyed on the first path segment, a query string is no part of the key.
            Configurator.AddOrUpdateConfigurationEntry(ConfigurationKeys.AppBaseDomain, "example.com/{0}");
            try
            {
                // With AppBaseDomain "example.com/{0}" the tenant key comes from the first path
                // segment, so the path "light.example.com" with query "page=2" must still find the
                // tenant stored above.
                HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, "light.example.com", "page=2", TextWriter.Null));
                new MvcApplication(tenancy).ProcessRouteDataForTenancy();
                var tenant = (Tenant)HttpContext.Current.Request.RequestContext.RouteData.DataTokens[DataTokens.ActiveTenant];
                Assert.Equal("light.example.com", tenant?.Key);
            }
            finally
            {
                // Restores the "{0}" pattern even when the assert fails, so later tests see
                // host-based lookup again.
                Configurator.AddOrUpdateConfigurationEntry(ConfigurationKeys.AppBaseDomain, "{0}");
            }
        }

        [Fact]
        public void EachMockedRequestHasItsOwnVerbAndQueryAndAWritableResponse()
        {
            var controller = TestApplication.Controller<HomeController>("Index", HttpVerbs.Post);
            Assert.Equal("POST", controller.Request.HttpMethod, ignoreCase: true);

            // Mocking again with query values and no verb gives a GET request.
            controller.MockForTesting(null, new Dictionary<string, string> { { "page", "2" } });
            Assert.Equal("GET", controller.Request.HttpMethod, ignoreCase: true);
            Assert.Equal("2", controller.Request.QueryString["page"]);

            // Mocking again builds a fresh request, so the earlier "page" value is gone.
            controller.MockForTesting("Index", HttpVerbs.Post);
            Assert.Equal("POST", controller.Request.HttpMethod, ignoreCase: true);
            Assert.Null(controller.Request.QueryString["page"]);

            // Writing 5000 characters and flushing must not throw on the fake response.
            controller.Response.Write(new string('x', 5000));
            controller.Response.Flush();
        }

        private static HtmlHelper Html(RouteData routeData)
        {
            // Mocks stand in for the controller, view and view data container; only the route data
            // and the current HTTP context are real.
            var controllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), routeData, new Mock<ControllerBase>().Object);
            var viewContext = new ViewContext(controllerContext, new Mock<IView>().Object, new ViewDataDictionary(), new TempDataDictionary(), new StringWriter());
            return new HtmlHelper(viewContext, new Mock<IViewDataContainer>().Object);
        }
    }
}
