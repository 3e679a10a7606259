/*
 * Holds the fields of the first install step, checked by data annotations whose messages and
 * display names come from the Messages and Expressions resources. Every property is required and
 * has a length range: the email 2 to 255 characters, the passphrase 10 to 255, the connection
 * string 20 to 1025, and the two blob settings 5 to 1025. The email must also match an address
 * pattern.
 */
namespace AbstractSaaSTemplate.UI.Web.Models.Install
{
    using System.ComponentModel.DataAnnotations;
    using Application.Mvc;
    using Application.Localization;

    public class Step1Form : ActionForm
    {
        /// <summary>
        /// The pattern asks for a final domain part of 2 letters or more.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "StaffAdminEmailAddress")]
        [DataType(DataType.EmailAddress)]
        [RegularExpression(@"^[\w\.=-]+@[\w\.-]+\.[\w]{2,}$", ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsInvalid")]
        public string StaffAdminEmailAddress { get; set; }

        /// <summary>
        /// A 9-character passphrase fails with the TheLengthOfFieldXIsWrong message, while 10
        /// characters pass.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "EncryptionPassphrase")]
        [StringLength(255, MinimumLength = 10, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        public string EncryptionPassphrase { get; set; }

        /// <summary>
        /// Only presence and length are checked; the text is not parsed as a connection string
        /// here.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [Display(ResourceType = typeof(Expressions), Name = "ConnectionString")]
        [StringLength(1025, MinimumLength = 20, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        public string ConnectionString { get; set; }

        /// <summary>
        /// The root path and the base location share the 5 to 1025 range, and neither is checked
        /// for format.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [Display(ResourceType = typeof(Expressions), Name = "BlobsRootPath")]
        [StringLength(1025, MinimumLength = 5, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        public string BlobsRootPath { get; set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(1025, MinimumLength = 5, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "BlobsBaseLocation")]
        public string BlobsBaseLocation { get; set; }
    }
}
