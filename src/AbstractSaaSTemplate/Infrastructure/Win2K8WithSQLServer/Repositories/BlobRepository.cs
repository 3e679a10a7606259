/*
 * Stores blob content as files under a root folder and records each file's path in a database
 * table, then reads both back. AddOrUpdateBlob gives the blob an id if it has none and writes its
 * stream to a file in a subfolder derived from that id. It then inserts or updates the row for
 * that id with the file's path. GetBlobById loads the row and copies its fields into a new domain
 * Blob. It reads the whole file into memory and builds a URL from the root URL, the id and the
 * extension. The root path and root URL loaders are invoked on every call.
 */
using System;
using System.Linq;
using System.Text;
using AbstractSaaSTemplate.Domain.Repositories;
using System.IO;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core;
using AbstractSaaSTemplate.Domain.Exceptions;
using Blob = AbstractSaaSTemplate.Domain.Models.Entities.Blob;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories
{
    public sealed class BlobRepository : SQLServerConnectedRepositoryBase, IBlobRepository
    {
        #region Ctors

        /// <summary>
        /// Both path and URL loaders are required; the connection string loader is handed to the
        /// base class.
        /// </summary>
        public BlobRepository(Func<String> loaderForConnectionString, Func<String> loaderForRootPath, Func<Uri> loaderForRootUrl)
            : base(loaderForConnectionString)
        {
            if (loaderForRootPath == null)
                throw new ArgumentNullException("loaderForRootPath");
            if (loaderForRootUrl == null)
                throw new ArgumentNullException("loaderForRootUrl");

            this.LoaderRootPath = loaderForRootPath;
            this.LoaderRootUrl = loaderForRootUrl;
        }

        #endregion

        #region Properties

        public Func<String> LoaderRootPath { get; private set; }

        public Func<Uri> LoaderRootUrl { get; private set; }

        #endregion

        #region IBlobRepository

        public void AddOrUpdateBlob(Blob entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            // The generated id is written back onto the caller's entity, so the caller sees the id
            // used for both the file and the row.
            if (entity.Id == Guid.Empty)
            {
                entity.Id = Guid.NewGuid();
            }
            // A missing root folder is created before any subfolder is combined with it.
            var rootPath = this.LoaderRootPath();
            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }

            var rootInfo = new DirectoryInfo(rootPath);

            //Create the folder based on the id
            String baseFolder = GetBaseFolderForId(entity.Id);
            // For example, id 3f2504e0-4f89-11d3-9a0c-0305e82c3301 gives the subfolder "34190".
            String folderPath = Path.Combine( rootInfo.FullName, baseFolder);
            DirectoryInfo fileDirectory = null;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            fileDirectory = new DirectoryInfo(folderPath);

            //Build the file name
            var fileName = entity.Id.ToString() + Path.GetExtension(entity.OriginalName);
            // The same id saved with a different original extension gives a different file name,
            // such as {id}.png instead of {id}.jpg.
            var path = Path.Combine(fileDirectory.FullName, fileName);

            //Create the file or override it in the file system
            CreateOrModifyFile(path, entity.Stream);

            //Create or update the entry in the database
            this.AddOrUpdateDatabaseEntry(path, entity);
        }

        public Blob GetBlobById(System.Guid id)
        {
            using (var db = this.NewContext())
            {
                // Returns null when no row has this id; no file access happens then.
                var efEntity = db.Blobs.Where(d => d.Id == id).FirstOrDefault();

                if (efEntity == null)
                    return null;

                var entity = new Blob();
                entity.Id = efEntity.Id;

                //Transform
                CopyFromEF4ToDomain(efEntity, entity);

                //Get the stream
                MemoryStream memoryFile = null;
                // The stored path is opened directly, so the file must still exist at the location
                // recorded when it was saved.
                using (var fileStream = File.OpenRead(efEntity.FilePath))
                {
                    var buffer = new Byte[fileStream.Length];
                    fileStream.Read(buffer, 0, buffer.Length);

                    memoryFile = new MemoryStream(buffer);

                }
                entity.Stream = memoryFile;

                //Construct the URI
                var root = this.LoaderRootUrl();
                var address = root.AbsoluteUri.TrimEnd(new char[]{'/'}) + "/" + entity.Id + System.IO.Path.GetExtension(entity.OriginalName);
                // An address that is not a well-formed absolute URI raises the domain
                // ApplicationException, with the address in its message.
                if (!Uri.IsWellFormedUriString(address, UriKind.Absolute))
                    throw new AbstractSaaSTemplate.Domain.Exceptions.ApplicationException("We could not create a valid absolute Uri with the information " + 
                                                    "saved for the entity. The path is '" + address + "'");
                entity.Uri = new Uri(address, UriKind.Absolute);
                return entity;
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Splits the id's default hyphenated text into its five groups and keeps the first
        /// character of each, giving a five-character folder name.
        /// </summary>
        private static String GetBaseFolderForId(Guid fileId)
        {
            var folderBase = fileId.ToString();
            var components = folderBase.Split(new Char[] { '-' });

            StringBuilder builder = new StringBuilder();
            foreach (var component in components)
            {
                builder.Append(component.FirstOrDefault());
            }
            return builder.ToString();
        }

        /// <summary>
        /// A read-only file is made writable so it can be deleted; then a fresh file is written, so
        /// a stream already read to its end produces an empty file.
        /// </summary>
        private static void CreateOrModifyFile(String path, Stream stream)
        {
            var existingFile = new FileInfo(path);
            if (existingFile.Exists)
            {
                if (existingFile.IsReadOnly)
                {
                    existingFile.IsReadOnly = false;
                }
                existingFile.Delete();
            }

            using (var fileStream = existingFile.OpenWrite())
            {
                // Copies everything from the stream's current position.
                stream.CopyTo(fileStream);
            }
        }

        private void AddOrUpdateDatabaseEntry(String filePath, Blob entity)
        {
            using (var db = this.NewContext())
            {
                var previousEntry = db.Blobs.Where(d => d.Id == entity.Id).FirstOrDefault();
                // With no row for the id, a new EF entity is added to the context and given the
                // domain id.
                if (previousEntry == null)
                {
                    previousEntry = new Core.Blob();
                    db.Blobs.AddObject(previousEntry);
                    previousEntry.Id = entity.Id;
                }

                // The file path is set on every save, since a new extension gives a new file name.
                previousEntry.FilePath = filePath;

                // The remaining fields are copied from the domain entity before one SaveChanges
                // commits the insert or update.
                CopyFromDomainToEF4(entity, previousEntry);
                db.SaveChanges();
            }
        }

        #endregion

    }
}
