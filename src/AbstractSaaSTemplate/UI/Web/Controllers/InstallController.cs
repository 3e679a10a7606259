/*
 * Drives a two-step installation wizard. Each step redirects to Index once the Installed
 * configuration flag is true; otherwise it validates its form and keeps it in the session under
 * its own key. The second step reads both forms back from the session, so Step1 must have
 * succeeded earlier in the same session. It then hands their values to the setup service's
 * RunInstall and shows either the generated password or a friendly failure message.
 */
using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.Application.Framework;
using AbstractSaaSTemplate.Application.Mvc;
using AbstractSaaSTemplate.Domain.Services;
using AbstractSaaSTemplate.UI.Web.Models.Install;
using BRIMEBEX.Framework.Configuration;
using System;
using System.Web.Mvc;

namespace AbstractSaaSTemplate.UI.Web.Controllers
{
    public sealed class InstallController : ApplicationController
    {
        /// <summary>
        /// Session keys that carry each step's form across requests; Step2 depends on the first
        /// slot still holding a Step1Form.
        /// </summary>
        private const string SetupStep1FormKey = "SetupStep1Form";
        private const string SetupStep2FormKey = "SetupStep2Form";
        private const string SetupStep3FormKey = "SetupStep3Form";

        public InstallController(ISetupService serviceForSetup)
        {
            ServiceForSetup = serviceForSetup;
        }

        public ISetupService ServiceForSetup { get; private set; }

        public ActionResult Index()
        {
            // Index only exposes the flag to the view through ViewBag.Installed and runs no setup
            // itself.
            var installed = Configurator.GetConfigurationByKey<bool>(ConfigurationKeys.Installed);

            ViewBag.Installed = installed;

            return Result();
        }

        /// <summary>
        /// Validates the first setup form, keeps it in the session and moves on to the second step.
        /// </summary>
        /// <param name="input">Data submitted for the first step.</param>
        /// <returns>MVC Result.</returns>
        public ActionResult Step1(Step1Form input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Once installed, the wizard is closed, so a repeated post cannot run setup again.
            if (Configurator.GetConfigurationByKey<bool>(ConfigurationKeys.Installed))
            {
                return RedirectToAction("Index");
            }

            // TryValidateModel runs only when binding left no errors; it adds any further errors
            // to ModelState, which is why the state is checked a second time.
            if (ModelState.IsValid)
            {
                TryValidateModel(input);
            }

            if (ModelState.IsValid)
            {
                Session[SetupStep1FormKey] = input;

                return PartialView("Step2");
            }

            // Invalid input falls through to Result(), with ModelState still holding the errors.
            return Result();
        }

        public ActionResult Step2(Step2Form input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (Configurator.GetConfigurationByKey<bool>(ConfigurationKeys.Installed))
            {
                return RedirectToAction("Index");
            }

            if (ModelState.IsValid)
            {
                TryValidateModel(input);
            }

            if (ModelState.IsValid)
            {
                Session[SetupStep2FormKey] = input;

                // Both forms are read back through the session; if the Step1 form is missing, for
                // example because the session ended or Step1 was skipped, setup is not run.
                var step1form = Session[SetupStep1FormKey] as Step1Form;
                var step2form = Session[SetupStep2FormKey] as Step2Form;

                if (step1form == null || step2form == null)
                {
                    return PartialView("SetupSessionExpired");
                }

                int smtpPort = 0;

                // A port that does not parse falls back to 25: "587" gives 587, while "" or "abc"
                // gives 25.
                if (!Int32.TryParse(step2form.SmtpPort, out smtpPort))
                {
                    smtpPort = 25;
                }

                var installResult = ServiceForSetup.RunInstall(step1form.EncryptionPassphrase, step1form.StaffAdminEmailAddress,
                    step1form.ConnectionString, step1form.BlobsRootPath, step1form.BlobsBaseLocation,
                    step2form.SmtpHost, smtpPort, step2form.SmtpLogin, step2form.SmtpPassword, step2form.SmtpRequiresSsl,
                    step2form.EmailDefaultSenderName, step2form.EmailDefaultSenderEmailAddress, step2form.AppBaseDomain);

                // Only the Success state shows the generated password; every other state is turned
                // into a message for the SetupFailed view.
                if (installResult.State == Domain.Models.Enumerators.SetupInstallationResultState.Success)
                {
                    return PartialView("StepSuccess", installResult.PasswordGenerated);
                }

                else
                {
                    return PartialView("SetupFailed", installResult.State.ToFriendlyMessage());
                }
            }

            return Result();
        }
    }
}
