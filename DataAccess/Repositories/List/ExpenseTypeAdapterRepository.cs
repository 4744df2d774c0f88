using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

using PrileTor.ICRUDS;
using PrileTor.CRUDS;
using PrileTor.CRUDS.Repository;
using DataAccess.Repository;

using IDataAccess.Models;using IDataAccess.Models.AdapterType;

namespace DataAccess.Repositories.List
{
    /// <summary>
    /// "ExpenseType" Adapter Impelemtation (Adapter)
    /// </summary>
    public class ExpenseTypeAdapterRepository : AdapterRepository<IDataAccess.Models.AdapterType.ExpenseType, IDataAccess.Models.ExpenseType>
    {
        /// <summary>
        /// Gets the object of EntityRepository
        /// </summary>
        protected override EntityRepository<IDataAccess.Models.ExpenseType> GetRepository()
        {
            // Each call builds a new ExpenseTypeRepository over a new POSEntities context, so
            // nothing is kept between calls here; the session subclass overrides this to keep one
            // instance.
            return new DataAccess.Repositories.List.ExpenseTypeRepository();
        }

        /// <summary>
        /// Gets the adapter object from the base type object
        /// </summary>
        /// <param name="contentObject">The base type object.</param>
        /// <returns> Client type adapter object </returns>
        protected override IDataAccess.Models.AdapterType.ExpenseType GetAdapterEntity(IDataAccess.Models.ExpenseType contentObject)
        {
            // Null maps to null, in this direction and in GetEFEntity.
            if (contentObject == null)
                return null;

            // The same six fields are copied in all four mapping methods; a field added to only
            // one of them is lost on a round trip between adapter and entity.
            return new IDataAccess.Models.AdapterType.ExpenseType
            {
                UID = contentObject.UID,
                Name = contentObject.Name,
                Description = contentObject.Description,
                UserID = contentObject.UserID,
                RegistrationTime = contentObject.RegistrationTime,
                RowVersion = contentObject.RowVersion,
            };
        }

        /// <summary>
        /// Gets the base type object from the adapter object
        /// </summary>
        /// <param name="contentObject">The adapter type object.</param>
        /// <returns> Base type object </returns>
        protected override IDataAccess.Models.ExpenseType GetEFEntity(IDataAccess.Models.AdapterType.ExpenseType contentObject)
        {
            if (contentObject == null)
                return null;

            return new IDataAccess.Models.ExpenseType
            {
                UID = contentObject.UID,
                Name = contentObject.Name,
                Description = contentObject.Description,
                UserID = contentObject.UserID,
                RegistrationTime = contentObject.RegistrationTime,
                RowVersion = contentObject.RowVersion,
            };
        }

        /// <summary>
        /// Gets the adapter list from the base type list
        /// </summary>
        /// <param name="list">The base type list.</param>
        /// <returns> Client type adapter list </returns>
        protected override List<IDataAccess.Models.AdapterType.ExpenseType> GetAdapterList(List<IDataAccess.Models.ExpenseType> list)
        {
            // A null list gives null, while an empty list gives a new empty list.
            if (list == null)
                return null;

            var adapterList = new List<IDataAccess.Models.AdapterType.ExpenseType>();

            // Items keep their order, and a null element throws when its members are read.
            foreach (var contentObject in list)
                adapterList.Add(new IDataAccess.Models.AdapterType.ExpenseType
                {
                    UID = contentObject.UID,
                    Name = contentObject.Name,
                    Description = contentObject.Description,
                    UserID = contentObject.UserID,
                    RegistrationTime = contentObject.RegistrationTime,
                    RowVersion = contentObject.RowVersion,
                });

            return adapterList;
        }

        /// <summary>
        /// Gets the base type list from the adapter list
        /// </summary>
        /// <param name="list">The adapter list.</param>
        /// <returns> base type List </returns>
        protected override List<IDataAccess.Models.ExpenseType> GetEFList(List<IDataAccess.Models.AdapterType.ExpenseType> list)
        {
            if (list == null)
                return null;

            var efList = new List<IDataAccess.Models.ExpenseType>();

            // Mirrors GetAdapterList field for field, so RowVersion read by a client is the value
            // handed back to the entity.
            foreach (var contentObject in list)
                efList.Add(new IDataAccess.Models.ExpenseType
                {
                    UID = contentObject.UID,
                    Name = contentObject.Name,
                    Description = contentObject.Description,
                    UserID = contentObject.UserID,
                    RegistrationTime = contentObject.RegistrationTime,
                    RowVersion = contentObject.RowVersion,
                });

            return efList;
        }
    }
}
