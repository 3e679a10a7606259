/*
 * Value object holding an instance's visual branding: layout and theme names, an optional logo
 * blob and four colour strings.
 */
using System;
using System.Web;
namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    public class InstanceInfo : ValueObjectBase
    {
        public string LayoutName { get; set; }
        public string ThemeName { get; set; }
        /// <summary>
        /// Nullable, so an instance can have no logo.
        /// </summary>
        public Guid? LogoImageBlobId { get; set; }
        public string ColorForHeader { get; set; }
        public string ColorForHighlightedArea { get; set; }
        public string ColorForH1 { get; set; }
        public string ColorForText { get; set; }
    }
}
