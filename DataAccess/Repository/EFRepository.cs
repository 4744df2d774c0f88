/*
 * Gates the public CRUD and composite calls of an Entity Framework repository behind a
 * per-instance IsAuthenticated flag, enforced only when a DataSecurity connection string is
 * configured. With EnableSecurity true, the flag is set at construction from the caller's Windows
 * identity. With it false, Authenticate sets it from a user name and password.
 * SetAuthenticationStatus sets it directly. A successful check finds the user in AuthorizedClients
 * with Override true and rewrites the context's connection string from the DataSecurity template.
 * Denied calls return null, or -1 for ListTotal. Most gates let the
 * AuthorizedClientServiceRepository type through, while two methods exempt by target name instead.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS;

namespace DataAccess.Repository
{
    public class EFRepository<T> : ServiceRepository<T>
        where T : class
    {
        /// <summary>
        /// Set only by a successful Authenticate, to the same formatted DataSecurity string applied
        /// to the context.
        /// </summary>
        protected string ConnectionString { get; set; }
        /// <summary>
        /// Defaults to false. The gated methods read it only when a DataSecurity connection string
        /// exists; without one it has no effect.
        /// </summary>
        protected bool IsAuthenticated { get; set; }

        #region methods

        /// <summary>
        /// When only a context is passed, C# picks this constructor over the one with optional
        /// parameters, since it needs no defaults filled in. It gives the base an empty
        /// related-objects string and lazy loading off.
        /// </summary>
        public EFRepository(DbContext context)
            : base(context, String.Empty, false)
        {

            // With EnableSecurity true, the caller's identity is checked now. Otherwise, when
            // DataSecurity exists, only the AuthorizedClientServiceRepository type starts
            // authenticated. Every other repository stays denied until Authenticate succeeds or
            // SetAuthenticationStatus(true) is called.
            if (Boolean.Parse(ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                InitializeRepository();
            }
            else
            {
                if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                    {
                        IsAuthenticated = true;
                    }
                    else
                    {
                        IsAuthenticated = false;
                    }
                }
            }
        }

        /// <summary>
        /// This constructor always runs InitializeRepository, which handles both EnableSecurity
        /// cases itself. With EnableSecurity false, it leaves every type unauthenticated,
        /// AuthorizedClientServiceRepository included.
        /// </summary>
        public EFRepository(DbContext context, string relatedObjects = "", bool enableLazyLoading = false)
            : base(context, relatedObjects, enableLazyLoading)
        {
            InitializeRepository();
        }

        private void InitializeRepository()
        {
            if (Boolean.Parse(ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                string fullUserName = string.Empty;
                string userName = string.Empty;

                if (Thread.CurrentPrincipal != null)
                {
                    if (Thread.CurrentPrincipal.Identity != null)
                    {
                        fullUserName = Thread.CurrentPrincipal.Identity.Name;
                    }
                }

                if (!string.IsNullOrEmpty(fullUserName))
                {
                    var pieces = fullUserName.Split(new string[] { "\\" }, StringSplitOptions.None);

                    if (pieces.Length == 2)
                    {
                        userName = pieces[1];
                    }
                }
                else
                {
                    // DefaultIdentity stands in only when there is no identity name at all; a name
                    // in the wrong shape gets no fallback.
                    if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                    {
                        userName = ConfigurationManager.AppSettings["DefaultIdentity"];
                    }
                }

                if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        IDataAccess.Models.AuthorizedClient client = null;

                        if (!string.IsNullOrEmpty(userName))
                        {
                            // The lookup uses its own short-lived POSEntities context, not the
                            // repository's. SingleOrDefault gives null for no match and throws if
                            // several rows share the user name.
                            using (var db = new POSEntities())
                            {
                                client = db.AuthorizedClients
                                    .Where(l => l.Username.Equals(
                                        userName, StringComparison.OrdinalIgnoreCase))
                                    .SingleOrDefault();
                            }
                        }

                        if (client != null)
                        {
                            // A null Override counts as false. Only a true Override switches the
                            // context to the DataSecurity template, with the user name as {0} and
                            // the stored password as {1}, and marks the instance authenticated.
                            // The repository's context must be a POSEntities or the cast throws.
                            if ((client.Override.HasValue ? client.Override.Value : false))
                            {
                                ((POSEntities)context).Database.Connection.ConnectionString =
                                    string.Format(
                                        ConfigurationManager
                                            .ConnectionStrings["DataSecurity"]
                                            .ConnectionString,
                                    userName, client.Password);

                                IsAuthenticated = true;

                            }
                        }
                    }
                }
            }
            else
            {

                if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    IsAuthenticated = false;
                }
            }
        }

        /// <summary>
        /// Returns 1 only after the connection is switched and the flag set. It returns 0
        /// otherwise, including always when EnableSecurity is true, and a 0 leaves IsAuthenticated
        /// unchanged. searchInput must be non-null once DataSecurity is present and non-empty.
        /// </summary>
        public virtual int Authenticate(SearchInput searchInput)
        {
            if (!Boolean.Parse(ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        IDataAccess.Models.AuthorizedClient client = null;

                        // An empty key skips the lookup, so client stays null and the method
                        // returns 0.
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (var db = new POSEntities())
                            {
                                client = db.AuthorizedClients
                                    .Where(l => l.Username.Equals(
                                        searchInput.key, StringComparison.OrdinalIgnoreCase))
                                    .SingleOrDefault();
                            }
                        }

                        if (client != null)
                        {
                            // The client proves its user name with its password, given as the keyword.
                            if ((client.Override.HasValue ? client.Override.Value : false)
                                && string.Equals(client.Password, searchInput.keyword))
                            {
                                // Both the ConnectionString property and the live context receive
                                // the formatted string. Example: with the template Server=S;User
                                // Id={0};Password={1} and key till1, the context then connects as
                                // till1 with the stored password.
                                ConnectionString = ((POSEntities)context).Database.Connection.ConnectionString =
                                    string.Format(
                                        ConfigurationManager
                                            .ConnectionStrings["DataSecurity"]
                                            .ConnectionString,
                                    searchInput.key, client.Password);

                                IsAuthenticated = true;
                                return 1;
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Sets the flag with no lookup and no connection-string change; each gated method reads it
        /// on its next call.
        /// </summary>
        public void SetAuthenticationStatus(bool status)
        {
            IsAuthenticated = status;
        }

        #endregion

        #region CRUDMethodStructure

        public override T Create(T contentObject)
        {
            // This gate recurs in the public methods below. It applies only when DataSecurity is
            // configured, and it always passes the AuthorizedClientServiceRepository type, matched
            // by full type name. Any other unauthenticated instance returns null without calling
            // the base.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.Create(contentObject);
        }

        public override T Read(object id)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.Read(id);
        }

        public override T Update(T contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.Update(contentObject);
        }

        /// <summary>
        /// Through a reference typed as EFRepository or a subclass, a one-argument Update call
        /// binds to this overload rather than the override, because C# prefers applicable methods
        /// declared in the more derived class. Through base-class or interface references, the
        /// override runs instead.
        /// </summary>
        public T Update(T contentObject, object id = null)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            // With an id, the tracked entity is found by key and takes contentObject's values, so
            // only properties that differ are written. A missing key returns null without saving.
            if (id != null)
            {
                var local = entitySet.Find(GetTypedKey(id));
                if (local == null)
                {
                    return null;
                }

                // The tracked copy may be older than the row (plain SQL updates bypass the
                // context), so it is reloaded before the new values are compared with it.
                context.Entry(local).Reload();
                context.Entry(local)
                    .CurrentValues.SetValues(contentObject);
            }
            else
            {
                // Without an id, contentObject is attached and marked Modified as a whole, so
                // every mapped column is written. Attaching fails if another instance with the
                // same key is already tracked.
                entitySet.Attach(contentObject);

                context.Entry(contentObject)
                    .State = EntityState.Modified;
            }

            // SaveChanges counts written rows. An id-based update whose values all match the
            // stored row saves nothing and returns null, though the row exists. On success the
            // caller's object, passed through PostUpdate, is returned rather than the tracked
            // copy.
            if (context.SaveChanges() > 0)
            {
                contentObject = PostUpdate(contentObject);

                return contentObject;
            }

            return null;
        }

        public override T Delete(T contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.Delete(contentObject);
        }

        /// <summary>
        /// The Update binding rule applies here too: a one-argument Delete through an
        /// EFRepository-typed reference reaches this overload.
        /// </summary>
        public T Delete(T contentObject, object id = null)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            T localObject = null, removedObject = null;


            // By id, the row is loaded and then removed; a missing key returns null before any
            // save.
            if (id != null)
            {
                localObject = entitySet.Find(GetTypedKey(id));
                if (localObject == null)
                {
                    return null;
                }

                removedObject = entitySet.Remove(localObject);
            }
            else
            {
                // Remove throws for an entity the context does not track, so a detached object is
                // attached first.
                if (context.Entry(contentObject).State == EntityState.Detached)
                {
                    entitySet.Attach(contentObject);
                }

                removedObject = entitySet.Remove(contentObject);
            }

            // Returns null when nothing was deleted; otherwise the removed entity passes through
            // PostDelete.
            if (context.SaveChanges() > 0)
            {
                removedObject = PostDelete(removedObject);

                return removedObject;
            }

            return null;
        }

        public override List<T> List(SearchInput queryObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.List(queryObject);
        }

        public override List<T> ListAll()
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.ListAll();
        }

        public override List<T> ListRandom(SearchInput queryObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.ListRandom(queryObject);
        }

        public override int ListTotal(SearchInput queryObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        // An int cannot be null, so a denied count reports -1.
                        return -1;
                    }
                }
            }

            return base.ListTotal(queryObject);
        }

        /// <summary>
        /// The protected CRUDMethod family only forwards to the base and adds no authentication
        /// check.
        /// </summary>
        protected override object CRUDMethod(MethodInput methodInput)
        {
            return base.CRUDMethod(methodInput);
        }

        protected override object CRUDMethod(object inputObject, MethodInput methodInput)
        {

            return base.CRUDMethod(inputObject, methodInput);
        }

        protected override T CRUDMethodContent(T contentObject, MethodInput methodInput)
        {
            return base.CRUDMethodContent(contentObject, methodInput);
        }

        protected override List<T> CRUDMethodList(List<T> contentObject, MethodInput methodInput)
        {
            return base.CRUDMethodList(contentObject, methodInput);
        }

        protected override T CRUDMethodSearchContent(SearchInput inputObject, MethodInput methodInput)
        {
            return base.CRUDMethodSearchContent(inputObject, methodInput);
        }

        protected override List<T> CRUDMethodSearchList(SearchInput inputObject, MethodInput methodInput)
        {
            return base.CRUDMethodSearchList(inputObject, methodInput);
        }

        #endregion

        #region CompositeMethodStructre

        public override object Method(string target)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.Method(target);
        }

        public override object MethodObject(object contentObject, string target)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.MethodObject(contentObject, target);
        }

        public override T MethodContent(T contentObject, string target)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                // Here the exemption depends on the target, not the type. An AuthorizeRemoteClient
                // call, matched ignoring case, passes for any repository, while the
                // AuthorizedClientServiceRepository type gets no bypass. A null target throws once
                // DataSecurity exists.
                if (!target.Equals("AuthorizeRemoteClient", StringComparison.OrdinalIgnoreCase))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.MethodContent(contentObject, target);
        }

        public override List<T> MethodContentList(List<T> contentObject, string target)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.MethodContentList(contentObject, target);
        }

        public override T MethodSearch(SearchInput inputObject, string target)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.MethodSearch(inputObject, target);
        }

        public override object MethodSearchObject(SearchInput inputObject, string target)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                // This check also exempts by target: GetAuthenticatedClientStatus and Authenticate
                // run for any repository while unauthenticated, matched ignoring case.
                if (!target.Equals("GetAuthenticatedClientStatus", StringComparison.OrdinalIgnoreCase)
                    && !target.Equals("Authenticate", StringComparison.OrdinalIgnoreCase))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.MethodSearchObject(inputObject, target);
        }

        public override List<T> MethodSearchList(SearchInput inputObject, string target)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!GetType().ToString().Equals("POSLibrary.Repositories.AuthorizedClientServiceRepository"))
                {
                    if (!IsAuthenticated)
                    {
                        return null;
                    }
                }
            }

            return base.MethodSearchList(inputObject, target);
        }
        #endregion
    }
}
