namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    /// <summary>
    /// Payload of an e-mail message or template; the parameterless constructor serves
    /// XmlSerializer and Activator.
    /// </summary>
    public class EmailMessage : MessageCustomData
    {
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
