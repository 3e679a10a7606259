/*
 * Holds the fields posted when a tenant is created or edited: its company and display names, its
 * key, its contact phone, its billing and contact addresses and its first administrator.
 * Validation comes from DataAnnotations attributes, and their error texts and labels are looked up
 * by name in the Messages and Expressions resources. Only the two names, the key and the
 * administrator fields are required, and each of these must be 2 to 255 characters long; every
 * other field is accepted as posted.
 */
namespace AbstractSaaSTemplate.UI.Web.Models.Tenant
{
    using System.ComponentModel.DataAnnotations;
    using Application.Mvc;
    using Application.Localization;

    /// <summary>
    /// MVC model binding fills each property from the posted field with the same name, so renaming
    /// a property also changes the form field it reads.
    /// </summary>
    public class CreateOrEditTenantForm : ActionForm
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only text, and StringLength then counts
        /// characters: "A" fails the minimum of 2, and a 256-character name fails the maximum.
        /// StringLength alone accepts null, so without Required a missing name would pass.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Follows the same required 2-to-255 rule as the company name.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "DisplayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// No attribute checks this value, so any text, or none, is bound.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "Website")]
        public string Website { get; set; }

        /// <summary>
        /// The key that finds the tenant on each request: its host, or its first path segment,
        /// as the AppBaseDomain setting says.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "KeyOrLocation")]
        public string KeyOrLocation { get; set; }

        /// <summary>
        /// The phone parts have no validation; by default an empty posted field binds as null
        /// rather than as an empty string.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "ContactPhoneAreaCode")]
        public string ContactPhoneAreaCode { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ContactPhoneNumber")]
        public string ContactPhoneNumber { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ContactPhoneExtension")]
        public string ContactPhoneExtension { get; set; }

        /// <summary>
        /// All billing lines are optional, so anything that formats the address receives null for
        /// each line left empty.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "BillingAddressLine1")]
        public string BillingAddressLine1 { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "BillingAddressLine2")]
        public string BillingAddressLine2 { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "BillingAddressLine3")]
        public string BillingAddressLine3 { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "BillingAddressCity")]
        public string BillingAddressCity { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "BillingAddressState")]
        public string BillingAddressState { get; set; }

        /// <summary>
        /// Free text: no attribute checks its format or its length.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "BillingAddressPostalCode")]
        public string BillingAddressPostalCode { get; set; }

        /// <summary>
        /// An ISO 3166 alpha-3 country code.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "BillingAddressCountryCode")]
        public string BillingAddressCountryCode { get; set; }

        /// <summary>
        /// When checked, the contact address fields are ignored and the billing address is used.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "ContactUsesTheSameAddressAsBilling")]
        public bool ContactUsesTheSameAddressAsBilling { get; set; }

        /// <summary>
        /// These fields are bound and validated the same way whether or not the same-address box is
        /// checked, because no attribute here looks at another field.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "ContactAddressLine1")]
        public string ContactAddressLine1 { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ContactAddressLine2")]
        public string ContactAddressLine2 { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ContactAddressLine3")]
        public string ContactAddressLine3 { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ContactAddressCity")]
        public string ContactAddressCity { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ContactAddressState")]
        public string ContactAddressState { get; set; }

        [Display(ResourceType = typeof(Expressions), Name = "ContactAddressPostalCode")]
        public string ContactAddressPostalCode { get; set; }

        /// <summary>
        /// An ISO 3166 alpha-3 country code; its country gives the tenant its culture.
        /// </summary>
        [Display(ResourceType = typeof(Expressions), Name = "ContactAddressCountryCode")]
        public string ContactAddressCountryCode { get; set; }

        /// <summary>
        /// The administrator names follow the same required 2-to-255 rule as the company name.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "AdministratorFirstName")]
        public string AdministratorFirstName { get; set; }

        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "AdministratorLastName")]
        public string AdministratorLastName { get; set; }

        /// <summary>
        /// Also the login of the tenant administrator created with the tenant.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsRequired")]
        [StringLength(255, MinimumLength = 2, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheLengthOfFieldXIsWrong")]
        [Display(ResourceType = typeof(Expressions), Name = "AdministratorEmailAddress")]
        [DataType(DataType.EmailAddress)]
        [RegularExpression(@"^[\w\.=-]+@[\w\.-]+\.[\w]{2,}$", ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "TheFieldXIsInvalid")]
        public string AdministratorEmailAddress { get; set; }
    }
}
