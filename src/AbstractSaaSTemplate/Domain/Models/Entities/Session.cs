using System.Globalization;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    /// <summary>
    /// The browsing session of one visitor: who is logged on, if anyone, and in which culture.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Login of the logged-on user; empty for an anonymous visitor.
        /// </summary>
        public string OwnerLogin { get; set; }
        public CultureInfo Culture { get; set; }
        /// <summary>
        /// Whether the log-on outlives the browser ("remember me").
        /// </summary>
        public bool IsPersistent { get; set; }
    }
}
