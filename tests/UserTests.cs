/*
 * Drives UserController through a failed logon, a successful one and a logoff, each on a fresh
 * controller with its own mocked request. The installed application supplies the staff login and
 * the password that the wizard generated. The test then reads the forms cookie and session of the
 * current request to check what each action left behind.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.UI.Web.Controllers;
using AbstractSaaSTemplate.UI.Web.Models.User;
using Xunit;

namespace AbstractSaaSTemplate.Utility.Tests
{
    public class UserTests
    {
        [Fact]
        public void LogOnRefusesAWrongPasswordThenOpensASessionThatLogOffCloses()
        {
            // The wizard run creates the staff admin and records the generated password.
            TestApplication.EnsureInstalled();

            var wrong = TestApplication.Controller<UserController>("LogOn", HttpVerbs.Post);
            var refused = wrong.LogOn(new LogOnForm { Login = TestApplication.StaffAdminEmail, Password = "wrong one" }, null);
            Assert.IsType<ViewResult>(refused);
            // The refusal is recorded as a model-wide error, under the empty key.
            Assert.Contains(Messages.NotPossibleToAuthenticate, wrong.ModelState[string.Empty].Errors.Select(e => e.ErrorMessage));

            var right = TestApplication.Controller<UserController>("LogOn", HttpVerbs.Post);
            var form = new LogOnForm { Login = TestApplication.StaffAdminEmail, Password = TestApplication.StaffAdminPassword, RememberMe = true };
            // The return URL given to LogOn becomes the redirect target after success.
            var redirect = right.LogOn(form, "/Tenant/ListTenants");
            Assert.Equal("/Tenant/ListTenants", Assert.IsType<RedirectResult>(redirect).Url);
            // The controller helper made this request current, so its response holds the ticket
            // the action issued.
            var ticket = FormsAuthentication.Decrypt(HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
            Assert.Equal(TestApplication.StaffAdminEmail, ticket.Name);
            // RememberMe set on the form yields a persistent ticket.
            Assert.True(ticket.IsPersistent);

            var off = TestApplication.Controller<UserController>("LogOff");
            Assert.IsType<RedirectToRouteResult>(off.LogOff());
            // LogOff leaves the forms cookie with no value.
            Assert.True(string.IsNullOrEmpty(HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName].Value));
            Assert.Null(off.Session["ActiveSession"]);
        }
    }
}
