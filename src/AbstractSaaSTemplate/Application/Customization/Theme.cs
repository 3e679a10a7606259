namespace AbstractSaaSTemplate.Application.Customization
{
    /// <summary>
    /// Represents a list of possible types of themes that can be used in the site.
    /// </summary>
    public enum Theme
    {
        /// <summary>
        /// Represents the Default theme.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Represents the Light theme.
        /// </summary>
        Light = 1
    }
}
