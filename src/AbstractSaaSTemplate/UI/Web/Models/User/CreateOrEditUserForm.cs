namespace AbstractSaaSTemplate.UI.Web.Models.User
{
    using System.ComponentModel.DataAnnotations;
    using AbstractSaaSTemplate.Application.Localization;
    using AbstractSaaSTemplate.Application.Mvc;
    using AbstractSaaSTemplate.Domain.Models.Enumerators;

    public class CreateOrEditUserForm : ActionForm
    {
        public CreateOrEditUserForm()
        {
        }

        /// <summary>
        /// Builds the form for an existing user, with the roles the page offers for that user.
        /// </summary>
        /// <param name="roles">Roles offered, combined as flags.</param>
        public CreateOrEditUserForm(AccessRoles roles)
        {
            Roles = roles;
        }

        /// <summary>
        /// For display only: it is not posted back, and a new user's form offers None.
        /// </summary>
        public AccessRoles Roles { get; private set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "FirstName")]
        public string FirstName { get; set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "LastName")]
        public string LastName { get; set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "EmailAddress")]
        [DataType(DataType.EmailAddress)]
        [RegularExpression(@"^[\w\.=-]+@[\w\.-]+\.[\w]{2,}$", ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsInvalid")]
        public string EmailAddress { get; set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "Login")]
        public string Login { get; set; }

        /// <summary>
        /// Required for a new user; left blank on edit, the user keeps the current password.
        /// </summary>
        [DataType(DataType.Password)]
        [Display(ResourceType = typeof(Expressions), Name = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// Not required: a blank culture saves the user with the current UI culture.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "CultureName")]
        public string CultureName { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "IsDisabled")]
        public bool IsDisabled { get; set; }
    }
}
