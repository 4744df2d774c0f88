/*
 * Repository for order status types, stored under a Guid UID, built on EFRepository by overriding
 * its key, query, sort, update and delete hooks. New records get a fresh Guid. String keys are
 * parsed back into Guids. Searches narrow a query by owning user and by a keyword in Name or
 * Description, and results are ordered by Name. Update and Delete return null instead of running
 * when a DataSecurity connection string is configured and the repository is not authenticated.
 * GetPlacedOrderStatus skips EF and reads one status name with a direct SQL query on the context's
 * connection string.
 */
using IDataAccess.Models;
using System;
using System.Linq;
using PrileTor.ICRUDS;
using System.Linq.Expressions;
using DataAccess.Repository;
using System.Configuration;
using PrileTor.CRUDS.Repository;
using System.Data.SqlClient;
using System.Data;

namespace DataAccess.Repositories.Order
{
    public class OrderStatusTypeRepository : EFRepository<OrderStatusType>
    {
        /// <summary>
        /// Creates its own POSEntities context, so each instance built this way holds a separate
        /// context.
        /// </summary>
        public OrderStatusTypeRepository() : base(new POSEntities())
        {
            
        }

        /// <summary>
        /// Lets callers share an existing context; relatedObjects and enableLazyLoading go
        /// unchanged to the base constructor.
        /// </summary>
        public OrderStatusTypeRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false) : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }
        protected override OrderStatusType GenerateNewKey(OrderStatusType contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }

        protected override object GetTypedKey(object key)
        {
            // The key must arrive as a string holding a Guid: a non-string key fails the cast, and
            // a null or malformed string makes Guid.Parse throw.
            return Guid.Parse((string)key);
        }

        protected override IQueryable<OrderStatusType> QueryRecords(IQueryable<OrderStatusType> query, SearchInput searchQuery = null)
        {
            Expression<Func<OrderStatusType, bool>> queryExpression = null;

            if (searchQuery != null)
            {
                // The filters stack, so when both key and keyword are given a record must have
                // UserID equal to key and contain the keyword in Name or Description; null or
                // empty values skip their filter, and a null searchQuery returns the query
                // unfiltered.
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    queryExpression = l => l.UserID == searchQuery.key;

                    query = query.Where(queryExpression);
                }

                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    queryExpression = l => l.Name.Contains(searchQuery.keyword)
                        || l.Description.Contains(searchQuery.keyword);

                    query = query.Where(queryExpression);
                }
            }

            return query;
        }

        protected override IOrderedQueryable<OrderStatusType> SortRecords(IQueryable<OrderStatusType> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<OrderStatusType> queryResult = null;
            // With a null searchQuery no ordering is applied and null is returned; a null descend
            // counts as ascending.
            if (searchQuery != null)
            {
                if (searchQuery.descend != null
                    && searchQuery.descend.Value == true)
                {
                    queryResult = query.OrderByDescending(l => l.Name);
                }
                else
                {
                    queryResult = query.OrderBy(l => l.Name);
                }
            }

            return queryResult;
        }

        public override OrderStatusType Update(OrderStatusType contentObject)
        {
            // The authentication check only applies when a DataSecurity connection string entry
            // exists; without it, updates go ahead whatever IsAuthenticated says.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    // Refusal is signalled by a null return rather than an exception, so callers
                    // must check for null.
                    return null;
                }
            }

            // The UID is passed in its string form, the same form GetTypedKey expects.
            return base.Update(contentObject, contentObject.UID.ToString());
        }

        public override OrderStatusType Delete(OrderStatusType contentObject)
        {
            // Same DataSecurity guard as Update: an unauthenticated delete returns null and
            // nothing reaches the base.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    return null;
                }
            }

            return base.Delete(contentObject, contentObject.UID.ToString());
        }


        /// <summary>
        /// When no row matches, ExecuteScalar yields null and Convert.ToString turns it into an
        /// empty string, so callers get "" rather than null.
        /// </summary>
        public string GetPlacedOrderStatus()
        {
            // Reads the first status name ending in "Placed".
            string command = "SELECT TOP 1 [Name] FROM OrderStatusType WHERE [Name] LIKE '%Placed';";
            string orderStatus = null;

            SqlConnection sqlConnection = null;
            try
            {
                // A separate SqlConnection is opened from the EF context's connection string, so
                // this query runs outside the context's own connection.
                sqlConnection = new SqlConnection(this.context.Database.Connection.ConnectionString);
                SqlCommand sqlCommand = new SqlCommand(command, sqlConnection);
                // The connection's timeout value is reused as the command timeout.
                sqlCommand.CommandTimeout = this.context.Database.Connection.ConnectionTimeout;

                // Opens the connection and reads the single value.
                sqlConnection.Open();
                if (sqlConnection.State == ConnectionState.Open)
                {
                    orderStatus = Convert.ToString(sqlCommand.ExecuteScalar());
                }
            }
            catch (Exception sqlException)
            {
                throw sqlException;
            }
            finally
            {
                // Close runs in finally whether or not the query succeeded, and any error from
                // Close is swallowed so it cannot replace an exception already being thrown.
                if (sqlConnection != null)
                {
                    try
                    {
                        sqlConnection.Close();
                    }
                    catch
                    {

                    }
                }
            }

            return orderStatus;

        }
    }
}
