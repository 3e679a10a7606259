/*
 * Carries the three password fields a user submits to change their password, with annotations that
 * MVC validation checks: the current and new passwords are required, and the confirmation must
 * equal the new password. Labels and error texts come from the Expressions and Messages resource
 * classes.
 */
namespace AbstractSaaSTemplate.UI.Web.Models.User
{
    using System.ComponentModel.DataAnnotations;
    using AbstractSaaSTemplate.Application.Localization;
    using System.Web.Mvc;
    using AbstractSaaSTemplate.Application.Mvc;

    public class ChangePasswordForm : ActionForm
    {
        /// <summary>
        /// DataType.Password lets editor templates render a masked input.
        /// </summary>
        [DataType(DataType.Password)]
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [Display(ResourceType = typeof(Expressions), Name = "CurrentPassword")]
        public string OldPassword { set; get; }

        [DataType(DataType.Password)]
        [Display(ResourceType = typeof(Expressions), Name = "NewPassword")]
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        public string NewPassword { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ConfirmNewPassword")]
        [DataType(DataType.Password)]
        [System.Web.Mvc.Compare("NewPassword", ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheNewPasswordAndConfirmationPasswordDoNotMatch")]
        public string ConfirmPassword { get; set; }
    }
}
