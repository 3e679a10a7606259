/*
 * Carries the login, password and remember-me choice posted by the log-on form, with labels and
 * required-field messages taken from localized resources.
 */
namespace AbstractSaaSTemplate.UI.Web.Models.User
{
    #region .: Using Directives :.

    using System;
    using System.ComponentModel.DataAnnotations;
    using AbstractSaaSTemplate.Application.Mvc;
    using Application.Localization;

    #endregion

    public class LogOnForm : ActionForm
    {
        #region .: Properties :.

        [Display(ResourceType = typeof (Expressions), Name = "Login")]
        [Required(ErrorMessageResourceType = typeof (Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        public String Login { get; set; }

        /// <summary>
        /// Marked as a password so MVC editor templates render a masked input.
        /// </summary>
        [DataType(DataType.Password)]
        [Display(ResourceType = typeof (Expressions), Name = "Password")]
        [Required(ErrorMessageResourceType = typeof (Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        public string Password { get; set; }

        /// <summary>
        /// Has no Required attribute, unlike Login and Password.
        /// </summary>
        [Display(ResourceType = typeof (Expressions), Name = "RememberMe")]
        public Boolean RememberMe { get; set; }

        #endregion
    }
}
