/*
 * Gives test controllers a session that keeps its items in one name-keyed collection, so values
 * set during one request can be read back by the test. Every indexer, Add, Remove and clearing
 * method goes to that collection; the copying constructor seeds it from a real session. Mode and
 * cookie settings report fixed in-process, cookie-based values.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;

namespace AbstractSaaSTemplate.Utility.Tests.UI.Utilities.FakeHttpObjects
{
    /// <summary>
    /// In-process session state for controllers driven by tests; it really stores its items, and
    /// the copying constructor carries the items of an earlier session across.
    /// </summary>
    public class MockHttpSession : IHttpSessionState
    {
        #region Instances.

        /// <summary>
        /// Backing store for both indexers, Count, Keys and enumeration; SyncRoot hands it out as
        /// well.
        /// </summary>
        private readonly SessionStateItemCollection _Items = new SessionStateItemCollection();

        /// <summary>
        /// Fixed for the object's life: 32 hex digits, with Abandon leaving it unchanged.
        /// </summary>
        private readonly string _SessionId = Guid.NewGuid().ToString("N");

        #endregion

        #region Constructors.

        public MockHttpSession()
        {
            Timeout = 20;
        }

        public MockHttpSession(HttpSessionState session)
            : this()
        {
            // A null session leaves this one empty.
            if (session == null) { return; }

            foreach (string key in session.Keys)
            {
                _Items[key] = session[key];
            }
        }

        #endregion

        #region Properties.

        public object this[string name]
        {
            get { return _Items[name]; }
            set { _Items[name] = value; }
        }

        public object this[int index]
        {
            get { return _Items[index]; }
            set { _Items[index] = value; }
        }

        public int Count { get { return _Items.Count; } }

        public NameObjectCollectionBase.KeysCollection Keys { get { return _Items.Keys; } }

        public string SessionID { get { return _SessionId; } }

        public int Timeout { get; set; }

        public int CodePage { get; set; }

        public int LCID { get; set; }

        public bool IsNewSession { get { return false; } }

        public bool IsCookieless { get { return false; } }

        public HttpCookieMode CookieMode { get { return HttpCookieMode.UseCookies; } }

        public SessionStateMode Mode { get { return SessionStateMode.InProc; } }

        public bool IsReadOnly { get { return false; } }

        public bool IsSynchronized { get { return false; } }

        public object SyncRoot { get { return _Items; } }

        public HttpStaticObjectsCollection StaticObjects { get { return null; } }

        #endregion

        #region Exposed behavior.

        public void Abandon()
        {
            // Only empties the items; the same object and ID stay in use.
            _Items.Clear();
        }

        public void Add(string name, object value)
        {
            // Goes through the indexer, so adding an existing name replaces its value instead of
            // throwing.
            _Items[name] = value;
        }

        public void Remove(string name)
        {
            _Items.Remove(name);
        }

        public void RemoveAt(int index)
        {
            _Items.RemoveAt(index);
        }

        public void Clear()
        {
            _Items.Clear();
        }

        public void RemoveAll()
        {
            _Items.Clear();
        }

        public void CopyTo(Array array, int index)
        {
            // Writes values, not keys, in key order from index on; the array needs room for Count
            // entries.
            foreach (string key in _Items.Keys)
            {
                array.SetValue(_Items[key], index++);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates keys, unlike CopyTo, which writes values.
            return _Items.Keys.GetEnumerator();
        }

        #endregion
    }
}
