using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using AbstractSaaSTemplate.UI.Web;
using AbstractSaaSTemplate.UI.Web.Helpers;
using AbstractSaaSTemplate.Utility.Tests.UI.Utilities.FakeHttpObjects;
using Moq;

namespace AbstractSaaSTemplate.Utility.Tests.UI.Utilities
{
    /// <summary>
    /// MvcMockHelpers extensions for mocking out Controller and other Http code within a context
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "IDisposable override has enough to do.")]
    public static class ControllerMockeryExtensions
    {
        /// <summary>
        /// These statics hold the context from the previous call, so state carries across calls and
        /// across tests in the same process until it is rebuilt.
        /// </summary>
        static ControllerContext ControllerContext { get; set; }
        static RequestContext RequestContext { get; set; }
        static UrlHelper UrlHelper { get; set; }
        static HttpContext TraditionalHttpContext { get; set; }
        static IDictionary<string, string> QueryString { get; set; }
        private static Func<string, string> PathModifier { get; set; }
        private static Func<string, string> UrlResolver { get; set; }

        /// <summary>
        /// Initializes the Controller mocks
        /// </summary>
        /// <param name="baseController">Base Controller</param>
        public static void MockForTesting(this Controller baseController)
        {
            // This runs with the default authority, the action "Index" and GET.
            MockForTesting(baseController, string.Empty, HttpVerbs.Get);
        }

        /// <summary>
        /// Initializes the Controller mocksand creates a Url Authority
        /// </summary>
        /// <param name="baseController">Base Controller</param>
        /// <param name="urlAuthority">Uses a custom url authority (string) by generating a url for the authority if one isn’t specified</param>
        /// <param name="queryString">Used to generate the query string for the Request.QueryString collection.</param>
        public static void MockForTesting(this Controller baseController, string urlAuthority, IDictionary<string, string> queryString)
        {
            // QueryString is static; it is cleared once this setup is built, so later overloads
            // that take no query string get none.
            QueryString = queryString;
            MockForTesting(baseController, urlAuthority, string.Empty, HttpVerbs.Get);
            QueryString = null;
        }

        /// <summary>
        /// Initializes the Controller mocks and sets the httpVerb for testing
        /// </summary>
        /// <param name="baseController">Base Controller</param>
        /// <param name="verb">HttpVerb</param>
        public static void MockForTesting(this Controller baseController, HttpVerbs verb)
        {
            MockForTesting(baseController, string.Empty, verb);
        }

        /// <summary>
        /// Initializes the Controller mocks checks the actionName by using the baseController and HttpVerb
        /// </summary>
        /// <param name="baseController">Base Controller</param>
        /// <param name="actionName">Controller's Action Name for Route</param>
        /// <param name="verb">HttpVerb</param>
        public static void MockForTesting(this Controller baseController, string actionName, HttpVerbs verb)
        {
            MockForTesting(baseController, string.Empty, actionName, verb);
        }

        /// <summary>
        /// Initializes the Controller mocks and Url Authority and checks the actionName by using the baseController and HttpVerb
        /// </summary>
        /// <param name="baseController">Base Controller</param>
        /// <param name="urlAuthority">Uses a custom url authority (string) by generating a url for the authority if one isn’t specified</param>
        /// <param name="actionName">Controller's Action Name for Route</param>
        /// <param name="verb">HttpVerb</param>
        public static void MockForTesting(this Controller baseController, string urlAuthority, string actionName, HttpVerbs verb)
        {
            InitializeCachedContext(baseController, urlAuthority, string.Empty, string.Empty, actionName, verb);
            // The legacy HttpContext.Current is set to the new context so that code that reads the
            // static context sees the same request and session as the controller.
            HttpContext.Current = TraditionalHttpContext;

            // The controller gets the shared cached ControllerContext and UrlHelper, so two
            // controllers set up in a row share the same request and session objects.
            baseController.ControllerContext = ControllerContext;
            baseController.Url = UrlHelper;
        }

        private static void InitializeCachedContext(Controller baseController, string urlAuthority, string areaName, string controllerName, string actionName, HttpVerbs verb)
        {
            if (baseController == null)
            {
                throw new ArgumentNullException("baseController");
            }

            if (string.IsNullOrWhiteSpace(urlAuthority))
            {
                // The default authority is "localhost:8888/". The trailing slash is trimmed later.
                urlAuthority = "localhost:8888/";
            }

            if (string.IsNullOrWhiteSpace(areaName))
            {
                areaName = "Root";
            }

            if (string.IsNullOrWhiteSpace(controllerName))
            {
                // The controller name is the type name with every "Controller" removed. For
                // example, HomeController becomes "Home".
                controllerName = baseController.GetType().Name.Replace("Controller", string.Empty);
            }

            if (string.IsNullOrWhiteSpace(actionName))
            {
                actionName = "Index";
            }
            var httpCookieCollection = new HttpCookieCollection();
            var headers = new System.Collections.Specialized.NameValueCollection();
            var serverVariables = new System.Collections.Specialized.NameValueCollection();
            var queryStringCollection = new System.Collections.Specialized.NameValueCollection();
            var formCollection = new System.Collections.Specialized.NameValueCollection();
            // Each query string pair is added to Request.QueryString and later appended to the
            // URL, so both views agree. A null dictionary adds nothing.
            if (QueryString != null)
            {
                foreach (var queryStringItem in QueryString)
                {
                    queryStringCollection.Add(queryStringItem.Key, queryStringItem.Value);
                }
            }

            var moqRoute = new { area = areaName, controller = controllerName, action = actionName, id = UrlParameter.Optional };
            if (!urlAuthority.StartsWith("http://"))
            {
                urlAuthority = "http://" + urlAuthority;
            }

            string url = urlAuthority.TrimEnd('/') + "/" + moqRoute.controller + "/" + moqRoute.action;

            if (QueryString != null)
            {
                foreach (var queryStringItem in QueryString)
                {
                    string seperator = "&";
                    // The first pair gets "?" and each later pair gets "&". With pairs a=1 and b=2
                    // the URL ends with "/Home/Index?a=1&b=2". Keys and values are not
                    // URL-encoded.
                    if (!url.Contains("?"))
                    {
                        seperator = "?";
                    }

                    url += seperator + queryStringItem.Key + "=" + queryStringItem.Value;
                }
            }

            var moqRequestContext = new Mock<RequestContext>();
            var moqHttpRequestBase = new Mock<HttpRequestBase>(MockBehavior.Loose);
            var moqHttpResponseBase = new Mock<HttpResponseBase>();
            FakeHttpObjects.MockHttpSession moqHttpSession = null;
            var routeCollection = new RouteCollection();
            // The route template starts with {area}, but the request URL has no area segment. The
            // UrlHelper builds URLs from this route and the defaults in moqRoute.
            routeCollection.MapRoute("Default", "{area}/{controller}/{action}/{id}", moqRoute);
            var moqRouteData = new RouteData();
            moqRouteData.Values.Add("area", moqRoute.area);
            moqRouteData.Values.Add("controller", moqRoute.controller);
            moqRouteData.Values.Add("action", moqRoute.action);

            // If we already have a context then grab all the cached items and reapply them
            if (ControllerContext != null)
            {
                // Reuse path: when a context was built by an earlier call, the session, route
                // data, headers, query string, form and cookies are copied from that cached
                // request; the verb is this call's.
                moqHttpSession = new FakeHttpObjects.MockHttpSession(TraditionalHttpContext.Session);
                var requestContext = RequestContext;
                var cachedRequest = ControllerContext.HttpContext.Request;
                moqRequestContext.SetupGet(x => x.RouteData).Returns(requestContext.RouteData);
                moqHttpRequestBase.SetupGet(x => x.HttpMethod).Returns(verb.ToString());
                moqHttpRequestBase.SetupGet(x => x.ApplicationPath).Returns(cachedRequest.ApplicationPath);
                moqHttpRequestBase.SetupGet(x => x.FilePath).Returns(cachedRequest.FilePath);
                // The URL is the only request value rebuilt on reuse, so a new authority, action
                // or query string still changes Request.Url.
                moqHttpRequestBase.SetupGet(x => x.Url).Returns(new Uri(url, UriKind.RelativeOrAbsolute));
                moqHttpRequestBase.SetupGet(x => x.Headers).Returns(cachedRequest.Headers);
                moqHttpRequestBase.SetupGet(x => x.ServerVariables).Returns(cachedRequest.ServerVariables);
                moqHttpRequestBase.SetupGet(x => x.QueryString).Returns(cachedRequest.QueryString);
                moqHttpRequestBase.SetupGet(x => x.Form).Returns(cachedRequest.Form);
                moqHttpRequestBase.SetupGet(x => x.Cookies).Returns(cachedRequest.Cookies);
                moqHttpRequestBase.SetupGet(x => x.RequestContext).Returns(requestContext);
                // Response cookies are bound to the cached request cookie collection, so a cookie
                // written to the response also shows up on the request.
                moqHttpResponseBase.SetupGet(x => x.Cookies).Returns(cachedRequest.Cookies);
                moqHttpResponseBase.Setup(x => x.ApplyAppPathModifier(It.IsAny<string>())).Returns<string>(s => s);
                // The writer returned for Output wraps a memory stream that stays open.
                moqHttpResponseBase.SetupGet(x => x.Output).Returns(new StreamWriter(new MemoryStream()));
            }
            else
            {
                moqHttpSession = new FakeHttpObjects.MockHttpSession();
                // Setup the mock objects first and set all expectations
                moqRequestContext.SetupGet(x => x.RouteData).Returns(moqRouteData);
                moqHttpRequestBase.SetupGet(x => x.HttpMethod).Returns(verb.ToString());
                moqHttpRequestBase.SetupGet(x => x.ApplicationPath).Returns("/");
                moqHttpRequestBase.SetupGet(x => x.FilePath).Returns(string.Empty);
                moqHttpRequestBase.SetupGet(x => x.Url).Returns(new Uri(url, UriKind.RelativeOrAbsolute));
                moqHttpRequestBase.SetupGet(x => x.Headers).Returns(headers);
                moqHttpRequestBase.SetupGet(x => x.ServerVariables).Returns(serverVariables);
                moqHttpRequestBase.SetupGet(x => x.QueryString).Returns(queryStringCollection);
                moqHttpRequestBase.SetupGet(x => x.Form).Returns(formCollection);
                moqHttpRequestBase.SetupGet(x => x.Cookies).Returns(httpCookieCollection);
                moqHttpRequestBase.SetupGet(x => x.RequestContext).Returns(moqRequestContext.Object);
                moqHttpResponseBase.SetupGet(x => x.Cookies).Returns(httpCookieCollection);
                moqHttpResponseBase.Setup(x => x.ApplyAppPathModifier(It.IsAny<string>())).Returns<string>(s => s);
                moqHttpResponseBase.SetupGet(x => x.Output).Returns(new StreamWriter(new MemoryStream()));
            }

            // Generate a legacy HttpContext because Microsoft didn't finish HttpContextBase yet
            var request = new HttpRequest(moqHttpRequestBase.Object.FilePath, moqHttpRequestBase.Object.Url.AbsoluteUri, moqHttpRequestBase.Object.Url.Query.TrimStart('?'));
            var response = new HttpResponse(moqHttpResponseBase.Object.Output);

            // Initialize the current context
            var httpContext = new HttpContext(request, response);
            var cachedRequestContext = moqRequestContext.Object;
            // This copies the route and handler from the mock request context into the real
            // HttpContext. In the fresh path, RouteData.Route and RouteHandler are null because
            // the route data was built by hand.
            httpContext.Request.RequestContext.RouteData.Route = cachedRequestContext.RouteData.Route;
            httpContext.Request.RequestContext.RouteData.RouteHandler = cachedRequestContext.RouteData.RouteHandler;
            // Values always come from this call's moqRouteData, even on the reuse path, so the
            // controller and action from this call are current.
            foreach (var item in moqRouteData.Values)
            {
                httpContext.Request.RequestContext.RouteData.Values.Add(item.Key, item.Value);
            }

            foreach (var item in cachedRequestContext.RouteData.DataTokens)
            {
                httpContext.Request.RequestContext.RouteData.DataTokens.Add(item.Key, item.Value);
            }

            // This attaches the fake session so that HttpContext.Current.Session and the wrapper's
            // Session both resolve to it.
            SessionStateUtility.AddHttpSessionStateToContext(httpContext, moqHttpSession);
            // The real request built above reads as GET, so the controller's request wraps it
            // with the mocked verb.
            var requestWithVerb = new Mock<HttpRequestWrapper>(httpContext.Request) { CallBase = true };
            requestWithVerb.SetupGet(x => x.HttpMethod).Returns(moqHttpRequestBase.Object.HttpMethod);
            var httpContextWrapper = new Mock<HttpContextWrapper>(httpContext) { CallBase = true };
            httpContextWrapper.SetupGet(x => x.Request).Returns(requestWithVerb.Object);
            HttpContextBase httpContextBase = httpContextWrapper.Object;

            // This runs the application's own view engine, global filter and settings registration
            // on every call. Registration that adds to the static ViewEngines.Engines and
            // GlobalFilters.Filters collections can repeat.
            var mvcApplication = new MvcApplication();
            mvcApplication.RegisterViewEngines(ViewEngines.Engines);
            mvcApplication.RegisterGlobalFilters(GlobalFilters.Filters);
            mvcApplication.RegisterGlobalSettings();

            // This cache is written last. A later call sees this context as already present and
            // takes the reuse path.
            RequestContext = new RequestContext(httpContextBase, moqRouteData);
            ControllerContext = new ControllerContext(httpContextBase, moqRouteData, baseController);
            UrlHelper = new UrlHelper(RequestContext, routeCollection);
            TraditionalHttpContext = httpContext;
        }
    }
}
