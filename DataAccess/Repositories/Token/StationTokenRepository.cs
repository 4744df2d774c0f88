/*
 * Manages station tokens, which are numbered tickets issued per station per calendar day, on the
 * shared Entity Framework repository base. Create and CreateWithOrder number a token through
 * GetNewToken, a raw SQL query on a separate connection, and then save it. CreateWithOrder also
 * places a sales order for the token through the order repositories, each on its own new context
 * built from the same connection string. When a "DataSecurity" connection string is configured,
 * create, update and delete return null without writing unless the repository is authenticated.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Repository;
using IDataAccess.Models;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Token
{
    public class StationTokenRepository : EFRepository<StationToken>
    {
        public StationTokenRepository()
            : base(new POSEntities())
        {

        }

        public StationTokenRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {

        }

        protected override StationToken GenerateNewKey(StationToken contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }

        protected override object GetTypedKey(object key)
        {
            return Guid.Parse((string)key);
        }

        protected override IQueryable<StationToken> QueryRecords(
            IQueryable<StationToken> query, PrileTor.ICRUDS.SearchInput searchQuery = null)
        {
            Expression<Func<StationToken, bool>> filter = null;

            if (searchQuery != null)
            {
                // Both bounds must be set and on or after 1800-01-01 so default dates do not
                // filter. Both convert to UTC, and the range is half-open, including the start and
                // excluding the end.
                if (searchQuery.starttime != null && searchQuery.starttime >= new DateTime(1800, 1, 1) && searchQuery.endtime != null && searchQuery.endtime >= new DateTime(1800, 1, 1))
                {
                    var startTime = searchQuery.starttime.Value.ToUniversalTime();
                    var endTime = searchQuery.endtime.Value.ToUniversalTime();
                    filter = l => l.TokenDate >= startTime && l.TokenDate < endTime;
                    query = query.Where(filter);
                }

                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    // An unparseable key leaves this null and the station filter is still applied
                    // with a null value rather than skipped.
                    Guid? stationCounterKey = null;
                    try
                    {
                        stationCounterKey = Guid.Parse(searchQuery.key);
                    }
                    catch
                    {
                    }
                    filter = l => l.StationID == stationCounterKey;
                    query = query.Where(filter);
                }                

                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    // The keyword is matched as a substring across station, description, token,
                    // attendant, legal ID and contact fields, so "12" matches token numbers 12 and
                    // 112.
                    filter = l
                        => l.StationTitle.Contains(searchQuery.keyword)
                           || l.StationDescription.Contains(searchQuery.keyword)
                           || l.Description.Contains(searchQuery.keyword)
                           || l.TokenNo.ToString().Contains(searchQuery.keyword)
                           || l.TokenReference.Contains(searchQuery.keyword)
                           || l.Attendant.ToString().Contains(searchQuery.keyword)
                           || l.LegalID.Contains(searchQuery.keyword)
                           || l.ContactNumber.Contains(searchQuery.keyword);
                    query = query.Where(filter);
                }
            }
            return query;
        }

        protected override IOrderedQueryable<StationToken> SortRecords(
            IQueryable<StationToken> query, PrileTor.ICRUDS.SearchInput searchQuery = null)
        {
            // Stays null without search input; descend flips only the date order, and tokens
            // within the same date always run by ascending TokenNo.
            IOrderedQueryable<StationToken> sortQuery = null;
            if (searchQuery != null)
            {
                if (searchQuery.descend != null && searchQuery.descend.Value)
                {
                    sortQuery = query.OrderByDescending(l => l.TokenDate).ThenBy(l => l.TokenNo);
                }
                else
                {
                    sortQuery = query.OrderBy(l => l.TokenDate).ThenBy(l => l.TokenNo);
                }
            }
            return sortQuery;
        }

        public override StationToken Create(StationToken contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!this.IsAuthenticated)
                {
                    return null;
                }
            }

            try
            {
                // The number depends on the station and the day of TokenDate, so both must be set
                // before saving.
                contentObject.TokenNo = this.GetNewToken(new SearchInput { starttime = contentObject.TokenDate, key = contentObject.StationID.ToString() });
            }
            catch(Exception exp)
            {
                throw exp;
            }
            return base.Create(contentObject);
        }

        public StationToken CreateWithOrder(StationToken contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!this.IsAuthenticated)
                {
                    return null;
                }
            }

            // Read before the saves so the fresh contexts below connect to the same database as
            // this repository.
            var connectionString = context.Database.Connection.ConnectionString;
            try
            {
                contentObject.TokenNo = this.GetNewToken(new SearchInput { starttime = contentObject.TokenDate, key = contentObject.StationID.ToString() });
            }
            catch (Exception exp)
            {
                throw exp;
            }            
            // The token is saved first so its number and station details can feed the order.
            var stationToken = base.Create(contentObject);

            //Generate Regular Order
            var statusName = string.Empty;
            try
            {
                var dbContext = new POSEntities();
                dbContext.Database.Connection.ConnectionString = connectionString;
                // Looks up the status name that the new order starts in.
                statusName = new Order.OrderStatusTypeRepository(dbContext).GetPlacedOrderStatus();                
            }
            catch(Exception exp)
            {
                throw exp;
            }            
            
            IDataAccess.Models.Order order = null;
            try
            {
                var dbContext = new POSEntities();
                dbContext.Database.Connection.ConnectionString = connectionString;
                var regularOrderRepository = new Order.OrderRepository(dbContext, "read,list:OrderItems");
                // Placeholder values fill empty token fields. StationTitle "Counter A" with
                // TokenNo 7 gives the title "Counter A (Token: 7)". Remarks joins the four
                // measurements with commas.
                order = regularOrderRepository.Create(new IDataAccess.Models.Order
                {
                    UID = Guid.NewGuid(),
                    Token = stationToken.TokenNo,
                    Title = string.Format("{0} (Token: {1})", stationToken.StationTitle, stationToken.TokenNo),
                    OrderTime = DateTime.UtcNow,
                    OrderType = "Sales Order",
                    Status = statusName,
                    Company = (string.IsNullOrEmpty(stationToken.Attendant) ? "Token Order" : stationToken.Attendant),
                    Cell = (string.IsNullOrEmpty(stationToken.ContactNumber) ? "00000000000" : stationToken.ContactNumber),
                    Address = (string.IsNullOrEmpty(stationToken.Address) ? "NA" : stationToken.Address),
                    City = "NA",
                    Country = "NA",
                    PostalCode = "NA",
                    Remarks =  string.Format("{0}, {1}, {2}, {3}", stationToken.Measurement1, stationToken.Measurement2, stationToken.Measurement3, stationToken.Measurement4),
                    Email = "NA",
                    SecretWord = "12345678"
                });
            }
            catch(Exception exp)
            {
                throw exp;
            }
            // The caller receives the saved token, not the order.
            return stationToken;
        }

        public override StationToken Update(StationToken contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!this.IsAuthenticated)
                {
                    return null;
                }
            }
            // Passes UID as a string key, which GetTypedKey parses back to a Guid.
            return Update(contentObject, contentObject.UID.ToString());
        }

        public override StationToken Delete(StationToken contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!this.IsAuthenticated)
                {
                    return null;
                }
            }
            return Delete(contentObject, contentObject.UID.ToString());
        }

        /// <summary>
        /// Returns the next number for a station on a day, the highest TokenNo already issued there
        /// that day plus one. For example, tokens 1, 2 and 3 today give 4, and the first token of a
        /// new day gets 1.
        /// </summary>
        public int GetNewToken(SearchInput searchQuery)
        {
            SqlConnection connection = null;
            int operationResult = 0;
            try
            {
                var query = new System.Text.StringBuilder();
                query.Append("SELECT ");
                query.Append("(ISNULL(MAX(TokenNo), 0) + 1)  ");
                query.Append("FROM StationToken ");
                query.Append("WHERE ");
                query.Append("StationID = @StationID ");
                query.Append("AND Year(TokenDate) = Year(CAST(@TokenDate AS DATETIME)) ");
                query.Append("AND Month(TokenDate) = Month(CAST(@TokenDate AS DATETIME)) ");
                // Year, month and day are compared separately, so any time of day on the same date
                // counts toward the same sequence.
                query.Append("AND Day(TokenDate) = Day(CAST(@TokenDate AS DATETIME));");
                
                connection = new SqlConnection(context.Database.Connection.ConnectionString);                
                var command = new SqlCommand(query.ToString(), connection);
                command.Parameters.Add(new SqlParameter("@StationID", searchQuery.key));
                // Only the date part is sent, as "yyyy-MM-dd", so the time of TokenDate cannot
                // matter. A null starttime throws on this cast.
                command.Parameters.Add(new SqlParameter("@TokenDate", ((DateTime)searchQuery.starttime).ToString("yyyy-MM-dd")));
                // The command timeout reuses the context connection's timeout value.
                command.CommandTimeout = this.context.Database.Connection.ConnectionTimeout;
                connection.Open();
                if (connection.State == ConnectionState.Open)
                {
                    // If the connection did not reach the Open state the method returns 0; a null
                    // or non-numeric scalar also converts to 0.
                    operationResult = Util.ConvertToInt32(command.ExecuteScalar(), 0);
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (connection != null)
                {
                    try
                    {
                        // Errors from closing the connection are swallowed so they cannot replace
                        // the result or an earlier exception.
                        connection.Close();
                    }
                    catch
                    {
                    }
                }
            }
            return operationResult;
        }
    }
}
