namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    /// <summary>
    /// An e-mail sender or recipient.
    /// </summary>
    public class EmailAddress : MessageDestination
    {
        /// <summary>
        /// For XmlSerializer, which rebuilds stored messages.
        /// </summary>
        public EmailAddress()
        {
        }

        public EmailAddress(string displayName, string address)
        {
            this.DisplayName = displayName;
            this.Address = address;
        }

        public string DisplayName { get; set; }
        public string Address { get; set; }
    }
}
