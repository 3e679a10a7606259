using System.Collections.Generic;
using System.Linq;
using BRIMEBEX.Framework.Security.Cryptography;
namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    /// <summary>
    /// Login and password of a user; the password is kept only as its Cypher.Encrypt bytes.
    /// </summary>
    public class Credentials : ValueObjectBase
    {
        /// <summary>
        /// Empty credentials, with no login and no password bytes, for a user not yet set up.
        /// </summary>
        public Credentials()
        {
            this.Password = new byte[0];
        }

        public Credentials(string login, string password)
        {
            this.Login = login;
            this.SetPassword(password);
        }

        public string Login { get; set; }
        public IEnumerable<byte> Password { get; private set; }

        /// <summary>
        /// Replaces the stored password; Cypher.Encrypt throws on a blank one.
        /// </summary>
        public void SetPassword(string password)
        {
            this.Password = Cypher.Encrypt(password);
        }

        /// <summary>
        /// Decrypts the stored password back to plain text.
        /// </summary>
        public string RetrievePassword()
        {
            return Cypher.Decrypt(this.Password.ToArray());
        }
    }
}
