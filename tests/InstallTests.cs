/*
 * Runs the install wizard through TestApplication.Wizard and checks the view each step returned.
 * Installation must produce a staff administrator password of at least 16 characters that logs on,
 * and a second run of step 2 must be refused with a redirect.
 */
using System.Web.Mvc;
using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.UI.Web.Controllers;
using AbstractSaaSTemplate.UI.Web.Models.Install;
using AbstractSaaSTemplate.UI.Web.Models.User;
using BRIMEBEX.Framework.Configuration;
using Xunit;

namespace AbstractSaaSTemplate.Utility.Tests
{
    public class InstallTests
    {
        [Fact]
        public void WizardInstallsOnceAndItsPasswordLogsOn()
        {
            TestApplication.EnsureInstalled();
            // Wizard maps each scenario name to the result recorded for it, so EnsureInstalled
            // must come first.
            var wizard = TestApplication.Wizard;

            Assert.Equal("SetupSessionExpired", Assert.IsType<PartialViewResult>(wizard["expired"]).ViewName);
            Assert.IsType<ViewResult>(wizard["invalid"]);
            Assert.Equal("Step2", Assert.IsType<PartialViewResult>(wizard["step1"]).ViewName);
            Assert.Equal("StepSuccess", Assert.IsType<PartialViewResult>(wizard["step2"]).ViewName);
            Assert.True(TestApplication.StaffAdminPassword.Length >= 16);
            // Installation sets the Installed configuration flag, which gates the home page and
            // the second run below.
            Assert.True(Configurator.GetConfigurationByKey<bool>(ConfigurationKeys.Installed));

            // The generated password opens a session for the staff administrator.
            var user = TestApplication.Controller<UserController>("LogOn", HttpVerbs.Post);
            var logOn = user.LogOn(new LogOnForm { Login = TestApplication.StaffAdminEmail, Password = TestApplication.StaffAdminPassword }, null);
            // A successful log on ends in a redirect to a route rather than a view.
            Assert.IsType<RedirectToRouteResult>(logOn);

            // A second run is refused.
            var again = TestApplication.Controller<InstallController>();
            // Installed is already true, so step 2 answers with a redirect instead of a step view
            // even with a complete form.
            var refused = again.Step2(new Step2Form { SmtpHost = "h", EmailDefaultSenderName = "n", EmailDefaultSenderEmailAddress = "a@b.com", AppBaseDomain = "{0}" });
            Assert.IsType<RedirectToRouteResult>(refused);
        }
    }
}
