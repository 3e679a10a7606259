namespace AbstractSaaSTemplate.Application.Templates
{
    /// <summary>
    /// Represents the keys of the e-mail templates kept by the templates repository.
    /// </summary>
    public static class EmailTemplates
    {
        /// <summary>
        /// Key of the template welcoming the administrator of a new tenant.
        /// </summary>
        public const string WelcomeMessageForAdministrator = "WelcomeMessageForAdministrator";
    }
}
