/*
 * Maps one row of the InstanceSetups entity set onto an Entity Framework entity object holding a
 * tenant's theme, layout, colours and logo. Setters report the change before and after assigning
 * so the context marks the column modified for SaveChanges. The row refers to its tenant and its
 * logo only by stored identifier values; no navigation properties load them.
 */
using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// The branding setup of a tenant.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "InstanceSetup")]
    public class InstanceSetup : EntityObject
    {
        private Guid id;
        /// <summary>
        /// Nullable key value with no navigation property; finding the tenant means querying
        /// Tenants by it.
        /// </summary>
        private long? tenantId;
        private string themeName;
        private string layoutName;
        /// <summary>
        /// Colour values are free strings; no format is checked on set, so whatever the caller
        /// stores is what is read back.
        /// </summary>
        private string colorForH1;
        private string colorForText;
        private string colorForHeader;
        private string colorForHighlightedArea;
        /// <summary>
        /// Refers to a Blob row by its Id, and that row holds the file path and content type of the
        /// logo; null when no logo is linked. With no navigation property, the image is found by
        /// looking this value up in Blobs.
        /// </summary>
        private Guid? logoImageBlobId;
        private DateTime createdAt;

        /// <summary>
        /// Identifier of the row.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public Guid Id
        {
            get { return this.id; }
            // Assign before adding, as Entity Framework refuses key changes on tracked entities
            // that are not in the Added state.
            set { this.ReportPropertyChanging("Id"); this.id = value; this.ReportPropertyChanged("Id"); }
        }

        /// <summary>
        /// Identifier of the tenant it belongs to.
        /// </summary>
        [EdmScalarProperty]
        public long? TenantId
        {
            get { return this.tenantId; }
            set { this.ReportPropertyChanging("TenantId"); this.tenantId = value; this.ReportPropertyChanged("TenantId"); }
        }

        /// <summary>
        /// Name of the theme.
        /// </summary>
        [EdmScalarProperty]
        public string ThemeName
        {
            get { return this.themeName; }
            set { this.ReportPropertyChanging("ThemeName"); this.themeName = value; this.ReportPropertyChanged("ThemeName"); }
        }

        /// <summary>
        /// Name of the layout.
        /// </summary>
        [EdmScalarProperty]
        public string LayoutName
        {
            get { return this.layoutName; }
            set { this.ReportPropertyChanging("LayoutName"); this.layoutName = value; this.ReportPropertyChanged("LayoutName"); }
        }

        /// <summary>
        /// Colour of level-one headings.
        /// </summary>
        [EdmScalarProperty]
        public string ColorForH1
        {
            get { return this.colorForH1; }
            set { this.ReportPropertyChanging("ColorForH1"); this.colorForH1 = value; this.ReportPropertyChanged("ColorForH1"); }
        }

        /// <summary>
        /// Colour of text.
        /// </summary>
        [EdmScalarProperty]
        public string ColorForText
        {
            get { return this.colorForText; }
            set { this.ReportPropertyChanging("ColorForText"); this.colorForText = value; this.ReportPropertyChanged("ColorForText"); }
        }

        /// <summary>
        /// Colour of the header.
        /// </summary>
        [EdmScalarProperty]
        public string ColorForHeader
        {
            get { return this.colorForHeader; }
            set { this.ReportPropertyChanging("ColorForHeader"); this.colorForHeader = value; this.ReportPropertyChanged("ColorForHeader"); }
        }

        /// <summary>
        /// Colour of highlighted areas.
        /// </summary>
        [EdmScalarProperty]
        public string ColorForHighlightedArea
        {
            get { return this.colorForHighlightedArea; }
            set { this.ReportPropertyChanging("ColorForHighlightedArea"); this.colorForHighlightedArea = value; this.ReportPropertyChanged("ColorForHighlightedArea"); }
        }

        /// <summary>
        /// Identifier of the blob that holds the logo image.
        /// </summary>
        [EdmScalarProperty]
        public Guid? LogoImageBlobId
        {
            get { return this.logoImageBlobId; }
            // Setting this only changes the stored identifier; the Blob row and its file are
            // neither created nor removed here, so swapping logos leaves the old blob in place.
            set { this.ReportPropertyChanging("LogoImageBlobId"); this.logoImageBlobId = value; this.ReportPropertyChanged("LogoImageBlobId"); }
        }

        /// <summary>
        /// When the row was created.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public DateTime CreatedAt
        {
            get { return this.createdAt; }
            // Non-nullable in the mapping and never set by this class, so callers fill it before
            // saving.
            set { this.ReportPropertyChanging("CreatedAt"); this.createdAt = value; this.ReportPropertyChanged("CreatedAt"); }
        }
    }
}
