using System;
using System.IO;
using AbstractSaaSTemplate.Domain.Models.Attributes;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    /// <summary>
    /// A stored file: its bytes in a seekable stream, with the name and content type it was
    /// uploaded with.
    /// </summary>
    public class Blob : PersistentEntityBase
    {
        [PrimaryKey()]
        public Guid Id { get; set; }
        public Stream Stream { get; set; }
        public string OriginalName { get; set; }
        public string ContentType { get; set; }
        public Uri Uri { get; set; }
    }
}
