<%@ Application Inherits="AbstractSaaSTemplate.UI.Web.MvcApplication" Language="C#" %>
