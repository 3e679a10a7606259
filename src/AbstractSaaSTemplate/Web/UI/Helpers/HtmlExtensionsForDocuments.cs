namespace AbstractSaaSTemplate.Web.UI.Helpers
{
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Mvc.Html;

    /// <summary>A HTML Image type enumeration.</summary>
    public enum ImageType
    {
        /// <summary>The icon.</summary>
        Icon,

        /// <summary>The brand.</summary>
        Brand
    }

    /// <summary>A JavaScript type enumeration.</summary>
    public enum JavaScriptType
    {
        /// <summary>The core type.</summary>
        Core,
        
        /// <summary>The shared type.</summary>
        Shared,

        /// <summary>The UX type.</summary>
        UX,

        /// <summary>The font type.</summary>
        Font
    }
}
