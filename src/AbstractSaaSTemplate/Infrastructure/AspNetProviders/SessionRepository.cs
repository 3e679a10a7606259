using System;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Repositories;

namespace AbstractSaaSTemplate.Infrastructure.AspNetProviders
{
    /// <summary>
    /// Keeps the session of the current request in the ASP.NET session state, and its owner in the
    /// forms authentication ticket.
    /// </summary>
    public class SessionRepository : ISessionRepository
    {
        /// <summary>
        /// Key under which the session is kept in the ASP.NET session state.
        /// </summary>
        private const string ActiveSessionKey = "ActiveSession";

        /// <summary>
        /// Culture of the sessions started here: the application's culture, taken the first time a
        /// repository is built (in the first request's AcquireRequestState, before any session
        /// culture has been given to a thread).
        /// </summary>
        private static readonly CultureInfo DefaultCulture;

        static SessionRepository()
        {
            DefaultCulture = CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// Gets the session of the current request; when none is kept yet, one is started for the
        /// user of the forms authentication ticket (if any) in the default culture.
        /// </summary>
        public Session ActiveSession
        {
            get
            {
                var state = CurrentSessionState;
                var session = state == null ? null : state[ActiveSessionKey] as Session;

                if (session != null)
                {
                    return session;
                }

                session = new Session { Culture = DefaultCulture };

                // The identity is read through IIdentity: on Mono, FormsIdentity does not derive
                // from the ClaimsIdentity the reference assemblies declare.
                var identity = HttpContext.Current == null || HttpContext.Current.User == null
                    ? null : HttpContext.Current.User.Identity;

                if (identity != null && identity.IsAuthenticated)
                {
                    var formsIdentity = identity as FormsIdentity;

                    session.OwnerLogin = identity.Name;
                    session.IsPersistent = formsIdentity != null && formsIdentity.Ticket.IsPersistent;
                }

                if (state != null)
                {
                    state[ActiveSessionKey] = session;
                }

                return session;
            }
        }

        /// <summary>
        /// Gets the ASP.NET session state of the current request, or null when it has none.
        /// </summary>
        private static HttpSessionState CurrentSessionState
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Session; }
        }

        /// <summary>
        /// Keeps the session and issues the forms authentication ticket of its owner.
        /// </summary>
        /// <param name="entity">The session.</param>
        public void AddOrUpdateSession(Session entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            var state = CurrentSessionState;

            if (state != null)
            {
                state[ActiveSessionKey] = entity;
            }

            // A session without an owner (a visitor choosing a culture) issues no ticket.
            if (!string.IsNullOrWhiteSpace(entity.OwnerLogin))
            {
                FormsAuthentication.SetAuthCookie(entity.OwnerLogin, entity.IsPersistent);
            }
        }

        /// <summary>
        /// Signs the owner of the session out and drops the session.
        /// </summary>
        /// <param name="entity">The session.</param>
        public void DeleteSession(Session entity)
        {
            FormsAuthentication.SignOut();

            var state = CurrentSessionState;

            if (state != null)
            {
                state.Remove(ActiveSessionKey);
            }
        }
    }
}
