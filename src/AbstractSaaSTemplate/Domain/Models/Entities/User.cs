using System;
using System.Globalization;
using AbstractSaaSTemplate.Domain.Models.Attributes;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    public class User : PersistentEntityBase
    {
        /// <summary>
        /// A new user starts with empty credentials, whose login and password are set before it is
        /// stored, and with the culture of the current thread.
        /// </summary>
        public User()
            : base()
        {
            this.Credentials = new Credentials();
            this.Culture = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Assigned by the repository when the user is first stored, and never copied over.
        /// </summary>
        [PrimaryKey()]
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName
        {
            get { return (this.FirstName + " " + this.LastName).Trim(); }
        }
        public string EmailAddress { get; set; }
        public AccessLevels AccessLevel { get; set; }
        public Credentials Credentials { get; set; }
        public CultureInfo Culture { get; set; }
        public bool IsDisabled { get; set; }
        public DateTime? ActivatedAt { get; set; }
    }
}
