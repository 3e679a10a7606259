namespace AbstractSaaSTemplate.Application.Routing
{
    /// <summary>
    /// Represents the keys of the data tokens the application adds to the route data.
    /// </summary>
    public static class DataTokens
    {
        /// <summary>
        /// Key of the tenant the current request belongs to (a Tenant, or null).
        /// </summary>
        public const string ActiveTenant = "ActiveTenant";
    }
}
