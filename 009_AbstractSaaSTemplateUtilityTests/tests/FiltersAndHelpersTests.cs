using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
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
            TestApplication.NewUser("tenant.admin@example.com", "a password", AccessLevels.Tenant, AccessRoles.Administrator);
            TestApplication.NewUser("plain.operator@example.com", "a password", AccessLevels.Distributor, AccessRoles.Operator);

            Assert.False(Authorized(null));
            Assert.False(Authorized("tenant.admin@example.com"));
            Assert.False(Authorized("plain.operator@example.com"));
            Assert.True(Authorized(TestApplication.StaffAdminEmail));
        }

        /// <summary>
        /// Runs the attribute that guards ListTenants for a request of the given login.
        /// </summary>
        private static bool Authorized(string login)
        {
            var controller = TestApplication.Controller<TenantController>("ListTenants", HttpVerbs.Get);
            TestApplication.SignIn(login);
            var action = new ReflectedControllerDescriptor(typeof(TenantController)).FindAction(controller.ControllerContext, "ListTenants");
            var context = new AuthorizationContext(controller.ControllerContext, action);

            new FeatureAuthorizationAttribute(AccessLevels.Distributor, ControlledFeatures.TenantsManagement).OnAuthorization(context);

            return context.Result == null;
        }

        [Fact]
        public void TheDownloadHandlerAnswersWithTheBlobOrTheReasonItCannot()
        {
            TestApplication.EnsureInstalled();
            var blob = new Blob { OriginalName = "notes.txt", ContentType = "text/plain", Stream = new MemoryStream(Encoding.UTF8.GetBytes("some notes")) };
            new ApplicationFactory().CreateRepositoryFor<IBlobRepository>().AddOrUpdateBlob(blob);

            var missing = Download(null, TextWriter.Null);
            Assert.Equal(500, missing.StatusCode);
            Assert.Equal(Messages.NotPossibleToRetrieveBlobWithoutItsId, missing.StatusDescription);
            Assert.Equal(404, Download("not-a-guid", TextWriter.Null).StatusCode);
            var unknown = Guid.NewGuid().ToString();
            Assert.Equal(404, Download(unknown, TextWriter.Null).StatusCode);

            var body = new StringWriter();
            var found = Download(blob.Id.ToString(), body);
            Assert.Equal(200, found.StatusCode);
            Assert.Equal("text/plain", found.ContentType);
            Assert.Equal("notes.txt", found.Headers["filename"]);
            Assert.Equal("10", found.Headers["fileSize"]);
            Assert.Equal("some notes", body.ToString());
        }

        /// <summary>
        /// Runs the handler for a request whose response body is written to the given writer.
        /// </summary>
        private static HttpResponse Download(string id, TextWriter body)
        {
            var request = new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, "Content/Blobs/DownloadHandler.ashx", id == null ? string.Empty : "id=" + id, body);
            var context = new HttpContext(request);
            SessionStateUtility.AddHttpSessionStateToContext(context, new MockHttpSession());
            HttpContext.Current = context;

            new DownloadHandler().ProcessRequest(context);
            context.Response.Flush();

            return context.Response;
        }

        [Fact]
        public void ARequestOnATenantsHostGetsTheTenantAndItsTheme()
        {
            TestApplication.EnsureInstalled();
            var tenancy = new ApplicationFactory().CreateRepositoryFor<ITenancyRepository>();
            tenancy.AddOrUpdateTenant(new Tenant { Key = "light.example.com", InstanceSetup = new InstanceInfo { ThemeName = "Light" } });

            var controller = TestApplication.Controller<HomeController>();
            controller.MockForTesting("light.example.com", null);
            new MvcApplication(tenancy).ProcessRouteDataForTenancy();

            var routeData = HttpContext.Current.Request.RequestContext.RouteData;
            Assert.Equal("light.example.com", ((Tenant)routeData.DataTokens[DataTokens.ActiveTenant]).Key);
            Assert.Contains("/Content/Themes/Light/site.css", Html(routeData).StyleSheet("site").ToString());

            routeData.DataTokens.Remove(DataTokens.ActiveTenant);
            Assert.Contains("/Content/Themes/Default/site.css", Html(routeData).StyleSheet("site").ToString());
        }

        private static HtmlHelper Html(RouteData routeData)
        {
            var controllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), routeData, new Mock<ControllerBase>().Object);
            var viewContext = new ViewContext(controllerContext, new Mock<IView>().Object, new ViewDataDictionary(), new TempDataDictionary(), new StringWriter());
            return new HtmlHelper(viewContext, new Mock<IViewDataContainer>().Object);
        }
    }
}
