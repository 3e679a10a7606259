/*
 * Serves the landing and about pages; Index reads the Installed configuration flag on every
 * request and sends visitors to the Install controller until it is true.
 */
namespace AbstractSaaSTemplate.UI.Web.Controllers
{
    using System;
    using System.Web.Mvc;
    using Application.Configuration;
    using Application.Mvc;
    using BRIMEBEX.Framework.Configuration;
    using UI.Web.Helpers;

    public sealed class HomeController : ApplicationController
    {
        public HomeController()
            : base()
        {
        }

        [HttpGet]
        public ActionResult Index()
        {
            var installIsComplete = Configurator.GetConfigurationByKey<bool>(ConfigurationKeys.Installed);
            if (!installIsComplete)
            {
                return RedirectToAction("Index", "Install");
            }

            return Result();
        }

        [HttpGet]
        public ActionResult AboutUs()
        {
            // AboutUs skips the install check, so this page renders even before installation is
            // finished.
            return Result();
        }
    }
}
