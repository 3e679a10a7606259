using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// A stored file: the path of its bytes on disk and the name and content type it was uploaded with.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Blob")]
    public class Blob : EntityObject
    {
        private Guid id;
        private string filePath;
        private string originalName;
        private string contentType;
        private DateTime createdAt;

        /// <summary>
        /// Identifier of the row.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public Guid Id
        {
            get { return this.id; }
            set { this.ReportPropertyChanging("Id"); this.id = value; this.ReportPropertyChanged("Id"); }
        }

        /// <summary>
        /// Full path of the file that holds the bytes.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string FilePath
        {
            get { return this.filePath; }
            set { this.ReportPropertyChanging("FilePath"); this.filePath = value; this.ReportPropertyChanged("FilePath"); }
        }

        /// <summary>
        /// File name the blob was uploaded with.
        /// </summary>
        [EdmScalarProperty]
        public string OriginalName
        {
            get { return this.originalName; }
            set { this.ReportPropertyChanging("OriginalName"); this.originalName = value; this.ReportPropertyChanged("OriginalName"); }
        }

        /// <summary>
        /// MIME content type.
        /// </summary>
        [EdmScalarProperty]
        public string ContentType
        {
            get { return this.contentType; }
            set { this.ReportPropertyChanging("ContentType"); this.contentType = value; this.ReportPropertyChanged("ContentType"); }
        }

        /// <summary>
        /// When the row was created.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public DateTime CreatedAt
        {
            get { return this.createdAt; }
            set { this.ReportPropertyChanging("CreatedAt"); this.createdAt = value; this.ReportPropertyChanged("CreatedAt"); }
        }
    }
}
