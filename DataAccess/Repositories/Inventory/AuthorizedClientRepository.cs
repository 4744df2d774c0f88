/*
 * Manages AuthorizedClient rows: it filters, sorts and pages client lists, approves, rejects and
 * removes single clients, and sets per-client passwords and features. Single-client changes follow
 * one pattern. Read loads the row by ClientID through a short-lived POSEntities, then the method
 * changes fields and hands the entity to the base Update, Create or Delete with the ClientID as a
 * string key. GetTypedKey turns that string back into Int64. List chains QueryRecords, optional
 * Include calls and SortRecords, then pages the result. The bulk block and unblock methods skip
 * Entity Framework and send plain UPDATE statements over a SqlConnection built from the
 * POSEntities connection string.
 */
using IDataAccess.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS;
using DataAccess.Repository;

/*
 * Custom repository class
 * -----------------------
 * 
 * Caller can place repository specific methods in this class.
 *
 * */
namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// Entity Framework repository for AuthorizedClient whose key is the Int64 ClientID.
    /// </summary>
    public class AuthorizedClientRepository : EFRepository<AuthorizedClient>
    {
        /// <summary>
        /// Creates and owns a new POSEntities context, with the base defaults for related objects
        /// and lazy loading.
        /// </summary>
        public AuthorizedClientRepository()
            : base(new POSEntities())
        {
        }

        /// <summary>
        /// Shares a caller-supplied context; relatedObjects is the include list that List parses.
        /// </summary>
        public AuthorizedClientRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Converts the string keys passed to the base class, such as ClientID.ToString(), back to
        /// Int64; a non-numeric key throws FormatException.
        /// </summary>
        protected override object GetTypedKey(object key)
        {
            return Int64.Parse(key.ToString());
        }

        /// <summary>
        /// Each filter is chained with Where, so all supplied criteria must hold together. A null
        /// searchQuery leaves the query unfiltered.
        /// </summary>
        protected override IQueryable<AuthorizedClient> QueryRecords(IQueryable<AuthorizedClient> query, SearchInput searchQuery = null)
        {
            Expression<Func<AuthorizedClient, bool>> whereAuthorizedClient = null;

            if (searchQuery != null)
            {
                // key is an exact ClientID and must parse as Int64, or Int64.Parse throws before
                // any query runs.
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    long clientID = Int64.Parse(searchQuery.key);
                    whereAuthorizedClient = (l => l.ClientID == clientID);
                    query = query.Where(whereAuthorizedClient);
                }

                // The lambda captures searchQuery, so the keyword is read when the query executes.
                // A row matches if any of the three columns contains it.
                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    whereAuthorizedClient = (l => l.Username.Contains(searchQuery.keyword) ||
                                                 l.Workstation.Contains(searchQuery.keyword) ||
                                                 l.MacAddress.Contains(searchQuery.keyword));

                    query = query.Where(whereAuthorizedClient);
                }

                if (searchQuery.options != null)
                {
                    // SingleOrDefault throws if two options are both named "authorized".
                    SearchField field = searchQuery.options.Where(l => l.field == "authorized").SingleOrDefault();
                    if (field != null)
                    {
                        // Only "true", in any case, selects approved clients; every other value
                        // selects unapproved ones, and a null value throws.
                        if (field.value.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            query = query.Where(l => l.Approved == true);
                        }
                        else
                        {
                            query = query.Where(l => l.Approved == false);
                        }
                    }

                    // "openr" narrows results only when it is "true", keeping clients approved at
                    // or after starttime; any other value adds no filter.
                    SearchField openrField = searchQuery.options.Where(l => l.field == "openr").SingleOrDefault();
                    if (openrField != null)
                    {
                        if (openrField.value.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            query = query.Where(l => l.ApprovalTime >= searchQuery.starttime);
                        }
                    }
                }
            }

            return query;
        }

        /// <summary>
        /// Returns null when searchQuery is null, and List then falls back to the unsorted query.
        /// Otherwise it orders by ClientID, descending only when descend is true.
        /// </summary>
        protected override IOrderedQueryable<AuthorizedClient> SortRecords(IQueryable<AuthorizedClient> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<AuthorizedClient> orderQuery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderQuery = query.OrderByDescending(l => l.ClientID);
                }
                else
                {
                    orderQuery = query.OrderBy(l => l.ClientID);
                }
            }
            return orderQuery;
        }

        /// <summary>
        /// Uses its own POSEntities, disposed before returning, rather than the repository context.
        /// The returned client is therefore not tracked by that context. id must format as an Int64
        /// string.
        /// </summary>
        public override AuthorizedClient Read(object id)
        {
            long clientID = Int64.Parse(id.ToString());

            AuthorizedClient source;
            using (var db = new POSEntities())
            {
                source = db.AuthorizedClients.Where(l => l.ClientID == clientID)
                                        .SingleOrDefault();
            }

            return source;
        }

        /// <summary>
        /// The base Update also needs the key as a string, taken here from ClientID.
        /// </summary>
        public override AuthorizedClient Update(AuthorizedClient contentObject)
        {
            return base.Update(contentObject, contentObject.ClientID.ToString());
        }

        public override AuthorizedClient Delete(AuthorizedClient contentObject)
        {
            return Delete(contentObject, contentObject.ClientID.ToString());
        }

        /// <summary>
        /// Filters first, then adds eager loads, then sorts and pages, and reads with AsNoTracking
        /// before the list goes through PostList.
        /// </summary>
        public override List<AuthorizedClient> List(SearchInput queryObject)
        {
            IQueryable<AuthorizedClient> query = this.entitySet;

            query = this.QueryRecords(query, queryObject);

            // With a colon after the first character, the text before it lists contexts and the
            // text after it lists navigation paths. The paths are included only if one context is
            // "List". For example, "List,Detail:Orders,Roles" includes Orders and Roles.
            if (relatedObjects.IndexOf(":") > 0)
            {
                string[] objs = relatedObjects.Split(':');
                string[] lists = objs[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] objects = objs[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string list in lists)
                {
                    if (list.Equals("List", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (string _object in objects)
                        {
                            query = query.Include(_object);
                        }
                    }
                }
            }
            else
            {
                // Without that colon, the whole string is a comma list of paths; an empty string
                // adds no Include.
                foreach (string _object in relatedObjects.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    query = query.Include(_object);
                }
            }

            IOrderedQueryable<AuthorizedClient> orderQuery = this.SortRecords(query, queryObject);
            // Missing size or page counts as 0, and any zero value turns paging off so that all
            // rows come back.
            int size = (queryObject.size == null ? 0 : queryObject.size.Value);
            int page = (queryObject.page == null ? 0 : queryObject.page.Value);

            if (orderQuery != null)
            {
                // page is 1-based. With size 20 and page 3, Skip(40).Take(20) returns rows 41 to
                // 60.
                if (size > 0 && page > 0)
                {
                    return PostList(orderQuery.Skip(size * (page - 1)).Take(size).AsNoTracking().ToList());
                }
                else
                {
                    return PostList(orderQuery.AsNoTracking().ToList());
                }
            }
            else
            {
                if (size > 0 && page > 0)
                {
                    return PostList(query.Skip(size * (page - 1)).Take(size).AsNoTracking().ToList());
                }
                else
                {
                    return PostList(query.AsNoTracking().ToList());
                }
            }
        }

        /// <summary>
        /// Sets both timestamps to the current UTC time and marks the client approved. If ClientID
        /// already exists, the stored row is updated; otherwise the passed object itself is changed
        /// and inserted. blocked defaults to false.
        /// </summary>
        public virtual AuthorizedClient AuthorizeClient(AuthorizedClient contentObject, bool blocked = false)
        {
            var source = this.Read(contentObject.ClientID.ToString());
            if (source != null)
            {
                source.RequestTime = DateTime.UtcNow;
                source.ApprovalTime = DateTime.UtcNow;
                source.Approved = true;
                source.Blocked = blocked;

                return base.Update(source, source.ClientID.ToString());
            }
            else
            {
                contentObject.RequestTime = DateTime.UtcNow;
                contentObject.ApprovalTime = DateTime.UtcNow;
                contentObject.Approved = true;
                contentObject.Blocked = blocked;

                return base.Create(contentObject);
            }          
        }

        /// <summary>
        /// Mirrors AuthorizeClient but sets Approved to false, and blocked defaults to true.
        /// </summary>
        public AuthorizedClient UnAuthorizeClient(AuthorizedClient contentObject, bool blocked = true)
        {
            var source = this.Read(contentObject.ClientID.ToString());
            if (source != null)
            {
                source.RequestTime = DateTime.UtcNow;
                source.ApprovalTime = DateTime.UtcNow;
                source.Approved = false;
                source.Blocked = blocked;

                return base.Update(source, source.ClientID.ToString());
            }
            else
            {
                contentObject.RequestTime = DateTime.UtcNow;
                contentObject.ApprovalTime = DateTime.UtcNow;
                contentObject.Approved = false;
                contentObject.Blocked = blocked;

                return base.Create(contentObject);
            }
        }

        /// <summary>
        /// Returns null without writing anything when no client has this ID.
        /// </summary>
        public AuthorizedClient RemoveClient(long clientID)
        {
            var source = this.Read(clientID.ToString());
            if (source != null)
            {
                return Delete(source, source.ClientID.ToString());                
            }
            else
                return null;
        }

        /// <summary>
        /// Sets Blocked for each client that is not approved, not already blocked (Blocked 0 or
        /// NULL), and whose RequestTime plus minutes is already past. With minutes 30, a request
        /// made at 10:00 UTC matches from 10:30 on. A NULL RequestTime never matches. Returns the
        /// number of rows changed.
        /// </summary>
        public int BlockUnauthorized(bool block, int minutes)
        {
            SqlConnection con = null;

            try
            {
                string query = string.Format(@"UPDATE AuthorizedClient SET Blocked = @Blocked WHERE GETUTCDATE() > DATEADD(mi, @RequestMinutes, RequestTime) AND Approved = 0 AND (Blocked = 0 OR Blocked IS NULL);");

                
                int dataSourceIndex = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.IndexOf("data source");
                int appIndex = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.IndexOf("App=");



                // This keeps the text of the configured connection string from "data source" up to
                // "App=". Both must be present, in that case and order, or Substring throws. The
                // SQL runs outside the EF context; Update reloads a tracked client before writing.
                string sqlconString = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.Substring(dataSourceIndex, appIndex - dataSourceIndex);
                con = new SqlConnection(sqlconString);

                SqlCommand cmd = new SqlCommand(query, con);
                cmd.Parameters.Add(new SqlParameter("@Blocked", block));
                cmd.Parameters.Add(new SqlParameter("@RequestMinutes", minutes));

                // Uses the EF context's connection timeout as the command timeout, so this is the
                // one place where the command depends on the repository context.
                cmd.CommandTimeout = context.Database.Connection.ConnectionTimeout;

                con.Open();
                if (con.State == ConnectionState.Open)
                {
                    return cmd.ExecuteNonQuery();
                }
                // Reached only if Open returns without the state being Open; the caller then sees
                // zero rows changed.
                return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the connection on every path, including after ExecuteNonQuery has thrown.
                if (con != null)
                {
                    try { con.Close(); }
                    catch (Exception ex) { throw ex; }
                }
            }
        }

        /// <summary>
        /// With no WHERE clause, every client row becomes unapproved and blocked. Returns the
        /// number of rows changed.
        /// </summary>
        public int BlockAll()
        {
            SqlConnection con = null;

            try
            {
                string query = string.Format(@"UPDATE AuthorizedClient SET Approved = @Approved, Blocked = @Blocked;");

                
                // Same "data source" to "App=" substring of the POSEntities connection string as
                // in BlockUnauthorized.
                int dataSourceIndex = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.IndexOf("data source");
                int appIndex = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.IndexOf("App=");



                string sqlconString = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.Substring(dataSourceIndex, appIndex - dataSourceIndex);
                con = new SqlConnection(sqlconString);

                SqlCommand cmd = new SqlCommand(query, con);
                cmd.Parameters.Add(new SqlParameter("@Approved", false));
                cmd.Parameters.Add(new SqlParameter("@Blocked", true));

                cmd.CommandTimeout = context.Database.Connection.ConnectionTimeout;

                con.Open();
                if (con.State == ConnectionState.Open)
                {
                    return cmd.ExecuteNonQuery();
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (con != null)
                {
                    try { con.Close(); }
                    catch (Exception ex) { throw ex; }
                }
            }
        }

        /// <summary>
        /// The exact reverse of BlockAll: it uses the same statement for every row with the
        /// opposite values, Approved true and Blocked false.
        /// </summary>
        public int UnBlockAll()
        {
            SqlConnection con = null;

            try
            {
                string query = string.Format(@"UPDATE AuthorizedClient SET Approved = @Approved, Blocked = @Blocked;");


                int dataSourceIndex = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.IndexOf("data source");
                int appIndex = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.IndexOf("App=");



                string sqlconString = ConfigurationManager.ConnectionStrings["POSEntities"].ConnectionString.Substring(dataSourceIndex, appIndex - dataSourceIndex);
                con = new SqlConnection(sqlconString);

                SqlCommand cmd = new SqlCommand(query, con);
                cmd.Parameters.Add(new SqlParameter("@Approved", true));
                cmd.Parameters.Add(new SqlParameter("@Blocked", false));

                cmd.CommandTimeout = context.Database.Connection.ConnectionTimeout;

                con.Open();
                if (con.State == ConnectionState.Open)
                {
                    return cmd.ExecuteNonQuery();
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (con != null)
                {
                    try { con.Close(); }
                    catch (Exception ex) { throw ex; }
                }
            }
        }

        /// <summary>
        /// Stores the password text exactly as given and sets Override, which ClearPassword turns
        /// back off. Returns null if the client does not exist.
        /// </summary>
        public virtual AuthorizedClient SetPassword(long clientID, string password)
        {
            var source = this.Read(clientID.ToString());
            if (source != null)
            {
                source.Password = password;
                source.Override = true;

                return base.Update(source, source.ClientID.ToString());
            }
            else return null;
        }

        /// <summary>
        /// Reverses SetPassword by clearing the password to null and setting Override to false.
        /// </summary>
        public virtual AuthorizedClient ClearPassword(long clientID)
        {
            var source = this.Read(clientID.ToString());
            if (source != null)
            {
                source.Password = null;
                source.Override = false;

                return base.Update(source, source.ClientID.ToString());
            }
            else return null;
        }

        /// <summary>
        /// Replaces the whole Feature string instead of merging it with the stored one.
        /// </summary>
        public virtual AuthorizedClient SetFeatures(long clientID, string features)
        {
            var source = this.Read(clientID.ToString());
            if (source != null)
            {
                source.Feature = features;

                return base.Update(source, source.ClientID.ToString());
            }
            else return null;
        }
    }
}
