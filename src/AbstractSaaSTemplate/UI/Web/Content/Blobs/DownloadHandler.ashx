<%@ WebHandler Language="C#" Class="AbstractSaaSTemplate.UI.Web.Content.Blobs.DownloadHandler" %>
