/*
 * Stores stock batches through the shared EF repository base, keyed by a Guid UID. QueryRecords
 * narrows a query by search fields, and SortRecords orders it by batch, product and stock code.
 * Once a DataSecurity connection string is configured, Update and Delete refuse to act for an
 * unauthenticated repository.
 */
using System;
using PrileTor.CRUDS.Repository;
using IDataAccess.Models;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.Extension;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Net.Http;
using System.Collections.Generic;
namespace DataAccess.Repositories.Inventory {
    public class StockBatchRepository : DataAccess.Repository.EFRepository<StockBatch> {


        #region Constructors

        public StockBatchRepository() : base(new POSEntities()) { }

        public StockBatchRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading) {

        }
        #endregion


        #region Methods

        /// <summary>
        /// Each new batch gets a fresh Guid UID, overwriting any value the caller set.
        /// </summary>
        protected override StockBatch GenerateNewKey(StockBatch contentObject) {
            //protected member to overrride do not remove
            contentObject.UID = Guid.NewGuid();
            return contentObject;

        }
        /// <summary>
        /// Keys arrive as strings: a non-string key throws InvalidCastException, and a malformed
        /// Guid throws FormatException.
        /// </summary>
        protected override object GetTypedKey(object key) {
            return Guid.Parse((string)key);
        }

        /// <summary>
        /// Each active filter adds a Where, so the filters combine with AND. Example: keys
        /// ExpiredStock=yes and ReportedStock=no plus key B7 keep only expired, unreported batches
        /// coded exactly B7. Any other value for those two fields adds no filter, a repeated field
        /// name makes SingleOrDefault throw, and each value must be non-null because it is compared
        /// directly.
        /// </summary>
        protected override IQueryable<StockBatch> QueryRecords(IQueryable<StockBatch> query, SearchInput searchQuery = null) {
            Expression<Func<StockBatch, bool>> predicate = null;
			if (searchQuery != null) {
				if (searchQuery.keys != null) {
				   var searchField = searchQuery.keys.Where(l => l.field == "ExpiredStock").SingleOrDefault();
				   if (searchField != null) {
					 if (searchField.value.Equals("yes", StringComparison.OrdinalIgnoreCase)) {
						 predicate = l => l.BatchEndDate < DateTime.UtcNow;
                         query = query.Where(predicate);
					 }
				   }
				   
				   searchField = searchQuery.keys.Where(l => l.field == "ReportedStock").SingleOrDefault();
				   if (searchField != null) {
					 if (searchField.value.Equals("no", StringComparison.OrdinalIgnoreCase)) {
						 predicate = l => l.BatchAlertReported == false;
                         query = query.Where(predicate);
					 }
				   }
				}
				
				if (!string.IsNullOrEmpty(searchQuery.key)) {
					predicate = l => l.BatchCode == searchQuery.key;
                    query = query.Where(predicate);
                }
				
				// Substring match on any of the three codes; for example, keyword 12 matches
				// ProductCode A120.
				if (!string.IsNullOrEmpty(searchQuery.keyword)) {
                    predicate = l => l.ProductCode.Contains(searchQuery.keyword) || l.BatchCode.Contains(searchQuery.keyword) || l.StockCode.Contains(searchQuery.keyword);
                    query = query.Where(predicate);
                }
			}
			return query;
        }


        /// <summary>
        /// Returns null when searchQuery is null; a null descend sorts ascending.
        /// </summary>
        protected override IOrderedQueryable<StockBatch> SortRecords(IQueryable<StockBatch> query, SearchInput searchQuery = null) {
            IOrderedQueryable<StockBatch> result = null;
            if (searchQuery != null) {
                if (searchQuery.descend ?? false)
                    result = query.OrderByDescending(l => l.BatchCode).ThenByDescending(l => l.ProductCode).ThenByDescending(l => l.StockCode);
                else
                    result = query.OrderBy(l => l.BatchCode).ThenBy(l => l.ProductCode).ThenBy(l => l.StockCode);
            }
            return result;

        }

        /// <summary>
        /// With DataSecurity configured and IsAuthenticated false, returns null and writes nothing;
        /// otherwise it updates by the UID rendered as a string.
        /// </summary>
        public override StockBatch Update(StockBatch contentObject) {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null) {
                if (!IsAuthenticated) {
                    return null;
                }
            }
            return this.Update(contentObject, contentObject.UID.ToString());
        }

        /// <summary>
        /// Same guard as Update: returns null without deleting when unauthenticated under
        /// DataSecurity, otherwise deletes by the UID string.
        /// </summary>
        public override StockBatch Delete(StockBatch contentObject) {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null) {
                if (!IsAuthenticated) {
                    return null;
                }
            }
            return this.Delete(contentObject, contentObject.UID.ToString());
        }
        #endregion
    }
}
