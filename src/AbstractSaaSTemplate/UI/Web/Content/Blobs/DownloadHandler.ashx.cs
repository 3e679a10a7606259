using System;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using AbstractSaaSTemplate.Application.Infrastructure.Tasks;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.UI.Web;
using BRIMEBEX.Framework.Configuration;

namespace AbstractSaaSTemplate.UI.Web.Content.Blobs
{
    /// <summary>
    /// Represents a handler for dealing with requests for binary large objects (blobs)
    /// </summary>
    public class DownloadHandler : IHttpHandler, IReadOnlySessionState
    {
        /// <summary>
        /// Initializes a new instance of the DownloadHandler type
        /// </summary>
        public DownloadHandler()
        { RepositoryForFiles = this.GetRepositoryFor<IBlobRepository>(); }

        /// <summary>
        /// Initializes a new instance of the DownloadHandler type
        /// </summary>
        /// <param name="repositoryForFiles">A repository for dealing with blobs</param>
        public DownloadHandler(IBlobRepository repositoryForFiles)
        { RepositoryForFiles = repositoryForFiles; }

        /// <summary>
        /// Gets the repository for dealing with blobs
        /// </summary>
        public IBlobRepository RepositoryForFiles { get; private set; }

        #region IHttpHandler Members

        /// <summary>
        /// Gets a flag indicating whether another request can use the IHttpHandler instance.
        /// </summary>
        public bool IsReusable { get { return false; } }

        /// <summary>
        /// Enables processing of HTTP Web requests by a custom HttpHandler that implements
        /// the IHttpHandler interface.
        /// </summary>
        /// <param name="context">An System.Web.HttpContext object that provides references to the
        /// intrinsic server objects (for example, Request, Response, Session, and Server)
        /// used to service HTTP requests.</param>
        /// <exception cref="ArgumentNullException">Raised when the <paramref name="context"/> is null</exception>
        public void ProcessRequest(HttpContext context)
        {
            if (context == null)
            { throw new ArgumentNullException("context"); }

            ////
            //// Retrieve the blob from the persistence system

            // Parse the blob identifier
            var blobIdAsString = context.Request.QueryString["id"];
            if (string.IsNullOrWhiteSpace(blobIdAsString))
            {
                context.Response.TrySkipIisCustomErrors = true;
                context.Response.Clear();
                context.Response.StatusCode = 500;
                context.Response.StatusDescription = Messages.NotPossibleToRetrieveBlobWithoutItsId;
                if (!MvcApplication.LaunchedFromUnitTest)
                    context.Response.Write(context.Response.StatusDescription);
                context.Response.End();
                return;
            }

            // Parse the identifier as a GUID
            Guid blobId = Guid.Empty;
            if (!Guid.TryParse(blobIdAsString, out blobId))
            {
                context.Response.TrySkipIisCustomErrors = true;
                context.Response.Clear();
                context.Response.StatusCode = 404;
                // The requested id is reported URL-encoded, as it came, so no line break reaches the status line
                context.Response.StatusDescription = string.Format(CultureInfo.CurrentUICulture, Messages.BlobXNotFound, HttpUtility.UrlEncode(blobIdAsString));
                if (!MvcApplication.LaunchedFromUnitTest)
                    context.Response.Write(context.Response.StatusDescription);
                context.Response.End();
                return;
            }

            // Retrieve the blob instance from the persistence tier
            var blob = RepositoryForFiles.GetBlobById(blobId);
            if (blob == null)
            {
                context.Response.TrySkipIisCustomErrors = true;
                context.Response.Clear();
                context.Response.StatusCode = 404;
                context.Response.StatusDescription = string.Format(CultureInfo.CurrentUICulture, Messages.BlobXNotFound, blobId.ToString());
                if (!MvcApplication.LaunchedFromUnitTest)
                    context.Response.Write(context.Response.StatusDescription);
                context.Response.End();
                return;
            }


            var result = new byte[blob.Stream.Length];

            blob.Stream.Position = 0;
            for (int read = 0, count = 1; read < result.Length && count > 0; read += count)
                count = blob.Stream.Read(result, read, result.Length - read);

            //// build your response
            context.Response.ContentType = blob.ContentType;
            if (!MvcApplication.LaunchedFromUnitTest)
                context.Response.OutputStream.Write(result, 0, result.Length);

            context.Response.AddHeader("filename", blob.OriginalName);
            context.Response.AddHeader("fileSize", result.Length.ToString(CultureInfo.InvariantCulture));
        }

        #endregion
    }
}
