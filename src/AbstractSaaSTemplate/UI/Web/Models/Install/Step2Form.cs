namespace AbstractSaaSTemplate.UI.Web.Models.Install
{
    using System.ComponentModel.DataAnnotations;
    using Application.Mvc;
    using Application.Localization;

    public class Step2Form : ActionForm
    {
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "SmtpHost")]
        public string SmtpHost { get; set; }

        /// <summary>
        /// Not required: a blank or non-numeric port makes the install use port 25.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "SmtpPort")]
        public string SmtpPort { get; set; }

        /// <summary>
        /// Not required, like the password, for a server that takes mail without authentication.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "SmtpLogin")]
        public string SmtpLogin { get; set; }

        [DataType(DataType.Password)]
        [Display(ResourceType = typeof(Expressions), Name = "SmtpPassword")]
        public string SmtpPassword { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "SmtpRequiresSsl")]
        public bool SmtpRequiresSsl { get; set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "EmailDefaultSenderName")]
        public string EmailDefaultSenderName { get; set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "EmailDefaultSenderEmailAddress")]
        [DataType(DataType.EmailAddress)]
        [RegularExpression(@"^[\w\.=-]+@[\w\.-]+\.[\w]{2,}$", ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsInvalid")]
        public string EmailDefaultSenderEmailAddress { get; set; }

        /// <summary>
        /// Once installed, every request formats this value with the tenant key in place of {0}:
        /// "{0}.example.com" tells tenants apart by host, "example.com/{0}" by first path segment.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 3, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "AppBaseDomain")]
        public string AppBaseDomain { get; set; }
    }
}
