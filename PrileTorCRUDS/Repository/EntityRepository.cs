using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using PrileTor.ICRUDS;

namespace PrileTor.CRUDS.Repository
{
    /// <summary>
    /// Create, read, update, delete and list of one entity set of an Entity Framework context.
    /// Child classes give the key handling, filters and sort order.
    /// </summary>
    public class EntityRepository<T> where T : class
    {
        /// <summary>
        /// The context the records are read from and saved to.
        /// </summary>
        protected DbContext context;

        /// <summary>
        /// The entity set of <typeparamref name="T"/> in the context.
        /// </summary>
        protected DbSet<T> entitySet;

        /// <summary>
        /// Comma-separated navigation paths included in lists; "lists:paths" names the lists first,
        /// as in "List:Orders,Users".
        /// </summary>
        protected string relatedObjects;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityRepository{T}"/> class.
        /// </summary>
        /// <param name="context">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">Comma-separated related objects to include.</param>
        /// <param name="enableLazyLoading">Enable lazy loading (and the proxies it needs)?</param>
        public EntityRepository(DbContext context, string relatedObjects = "", bool enableLazyLoading = false)
        {
            this.context = context;
            this.relatedObjects = relatedObjects ?? string.Empty;
            context.Configuration.LazyLoadingEnabled = enableLazyLoading;
            context.Configuration.ProxyCreationEnabled = enableLazyLoading;
            entitySet = context.Set<T>();
        }

        #region Hooks

        /// <summary>
        /// Gives a new record its key before it is added.
        /// </summary>
        protected virtual T GenerateNewKey(T contentObject)
        {
            return contentObject;
        }

        /// <summary>
        /// Casts a key given as text or object to the key type of the entity.
        /// </summary>
        protected virtual object GetTypedKey(object key)
        {
            return key;
        }

        /// <summary>
        /// Filters the query by the search input.
        /// </summary>
        protected virtual IQueryable<T> QueryRecords(IQueryable<T> query, SearchInput searchQuery = null)
        {
            return query;
        }

        /// <summary>
        /// Sorts the query by the search input; null leaves it unsorted.
        /// </summary>
        protected virtual IOrderedQueryable<T> SortRecords(IQueryable<T> query, SearchInput searchQuery = null)
        {
            return null;
        }

        protected virtual T PostCreate(T contentObject) { return contentObject; }

        protected virtual T PostRead(T contentObject) { return contentObject; }

        protected virtual T PostUpdate(T contentObject) { return contentObject; }

        protected virtual T PostDelete(T contentObject) { return contentObject; }

        protected virtual List<T> PostList(List<T> contentsList) { return contentsList; }

        #endregion

        #region CRUD

        /// <summary>
        /// Adds the record with a new key; null when nothing was saved.
        /// </summary>
        public virtual T Create(T contentObject)
        {
            contentObject = GenerateNewKey(contentObject);
            entitySet.Add(contentObject);
            return context.SaveChanges() > 0 ? PostCreate(contentObject) : null;
        }

        /// <summary>
        /// The record with the given key, or null.
        /// </summary>
        public virtual T Read(object id)
        {
            T contentObject;
            IQueryable<T> query = IncludeRelatedObjects(entitySet, "Read");
            if (query == entitySet)
            {
                contentObject = entitySet.Find(GetTypedKey(id));
            }
            else
            {
                // The key lookup has to be a query to carry the includes.
                var keyName = ((IObjectContextAdapter)context).ObjectContext.CreateObjectSet<T>().EntitySet.ElementType.KeyMembers[0].Name;
                var record = Expression.Parameter(typeof(T), "l");
                var property = Expression.Property(record, keyName);
                var matches = Expression.Lambda<Func<T, bool>>(Expression.Equal(property, Expression.Constant(GetTypedKey(id), property.Type)), record);
                contentObject = query.SingleOrDefault(matches);
            }
            return contentObject == null ? null : PostRead(contentObject);
        }

        /// <summary>
        /// Saves every field of the record; null when nothing was saved.
        /// </summary>
        public virtual T Update(T contentObject)
        {
            T tracked = Tracked(contentObject);
            if (tracked != null)
            {
                context.Entry(tracked).CurrentValues.SetValues(contentObject);
            }
            else
            {
                entitySet.Attach(contentObject);
                context.Entry(contentObject).State = EntityState.Modified;
            }
            return context.SaveChanges() > 0 ? PostUpdate(contentObject) : null;
        }

        /// <summary>
        /// Removes the record; null when nothing was removed.
        /// </summary>
        public virtual T Delete(T contentObject)
        {
            T tracked = Tracked(contentObject);
            if (tracked == null)
            {
                entitySet.Attach(contentObject);
                tracked = contentObject;
            }
            entitySet.Remove(tracked);
            return context.SaveChanges() > 0 ? PostDelete(contentObject) : null;
        }

        /// <summary>
        /// The record this context tracks under the key of the given one, or null.
        /// </summary>
        private T Tracked(T contentObject)
        {
            var objectContext = ((IObjectContextAdapter)context).ObjectContext;
            var set = objectContext.CreateObjectSet<T>().EntitySet;
            var key = objectContext.CreateEntityKey(set.EntityContainer.Name + "." + set.Name, contentObject);
            ObjectStateEntry entry;
            return objectContext.ObjectStateManager.TryGetObjectStateEntry(key, out entry) ? (T)entry.Entity : null;
        }

        /// <summary>
        /// The records that match the search input, sorted, with their related objects, one page
        /// when size and page are both positive (page one-based).
        /// </summary>
        public virtual List<T> List(SearchInput queryObject)
        {
            IQueryable<T> query = QueryRecords(IncludeRelatedObjects(entitySet, "List"), queryObject);
            IQueryable<T> ordered = SortRecords(query, queryObject);
            if (ordered == null)
            {
                ordered = query;
            }

            int size = queryObject != null && queryObject.size.HasValue ? queryObject.size.Value : 0;
            int page = queryObject != null && queryObject.page.HasValue ? queryObject.page.Value : 0;
            if (size > 0 && page > 0)
            {
                ordered = ordered.Skip(size * (page - 1)).Take(size);
            }

            return PostList(ordered.AsNoTracking().ToList());
        }

        /// <summary>
        /// Every record.
        /// </summary>
        public virtual List<T> ListAll()
        {
            return PostList(entitySet.AsNoTracking().ToList());
        }

        /// <summary>
        /// Up to size records (all when size is not positive) that match the search input, in
        /// random order.
        /// </summary>
        public virtual List<T> ListRandom(SearchInput queryObject)
        {
            IQueryable<T> query = QueryRecords(entitySet, queryObject).OrderBy(l => Guid.NewGuid());
            if (queryObject != null && queryObject.size.HasValue && queryObject.size.Value > 0)
            {
                query = query.Take(queryObject.size.Value);
            }
            return PostList(query.AsNoTracking().ToList());
        }

        /// <summary>
        /// How many records match the search input.
        /// </summary>
        public virtual int ListTotal(SearchInput queryObject)
        {
            return QueryRecords(entitySet, queryObject).Count();
        }

        /// <summary>
        /// Includes the related objects named for the given list.
        /// </summary>
        private IQueryable<T> IncludeRelatedObjects(IQueryable<T> query, string list)
        {
            string paths = relatedObjects;
            if (relatedObjects.IndexOf(":") > 0)
            {
                string[] parts = relatedObjects.Split(':');
                paths = parts[0].Split(',').Any(name => name.Trim().Equals(list, StringComparison.OrdinalIgnoreCase)) ? parts[1] : string.Empty;
            }

            foreach (string path in paths.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                query = query.Include(path.Trim());
            }
            return query;
        }

        #endregion
    }
}
