/*
 * Bridges the adapter-layer Place type and the Entity Framework Place entity, so the adapter base
 * can reuse PlaceRepository for storage. Each mapping method builds new objects that copy UID,
 * Name, Description, UserID, RegistrationTime and RowVersion. Each one sets Expenses,
 * StockPurchaseds and StockSolds to null, so related records are not carried across in either
 * direction.
 */
using System.Collections.Generic;
using DataAccess.Repository;
using IDataAccess.Models.AdapterType;

namespace DataAccess.Repositories.List
{
    public class PlaceAdapterRepository : AdapterRepository<Place, IDataAccess.Models.Place>
    {
        protected override PrileTor.CRUDS.Repository.EntityRepository<IDataAccess.Models.Place> GetRepository()
        {
            // Returns a new PlaceRepository on every call, built with its parameterless
            // constructor and so holding its own new POSEntities context.
            return new PlaceRepository();
        }

        protected override Place GetAdapterEntity(IDataAccess.Models.Place contentObject)
        {
            // A null entity maps to null instead of throwing.
            if (contentObject == null) return null;
            // Builds a new adapter instance; later changes to it do not touch the EF object it
            // came from.
            return new Place
            {
                UID = contentObject.UID,
                Name = contentObject.Name,
                Description = contentObject.Description,
                UserID = contentObject.UserID,
                RegistrationTime = contentObject.RegistrationTime,
                RowVersion = contentObject.RowVersion,
                Expenses = null,
                StockPurchaseds = null,
                StockSolds = null
            };
        }

        protected override IDataAccess.Models.Place GetEFEntity(Place contentObject)
        {
            // The reverse mapping also returns null for null input.
            if (contentObject == null) return null;
            // The result is a new EF instance rather than one loaded from the context, and its
            // navigation collections are left null.
            return new IDataAccess.Models.Place
            {
                UID = contentObject.UID,
                Name = contentObject.Name,
                Description = contentObject.Description,
                UserID = contentObject.UserID,
                RegistrationTime = contentObject.RegistrationTime,
                RowVersion = contentObject.RowVersion,
                Expenses = null,
                StockPurchaseds = null,
                StockSolds = null
            };
        }

        protected override List<Place> GetAdapterList(List<IDataAccess.Models.Place> list)
        {
            // Produces a fresh list of the same length and order. A null list gives null, and an
            // empty list gives an empty list.
            if (list == null) return null;
            List<Place> adapterList = new List<Place>();
            foreach (IDataAccess.Models.Place model in list)
            {
                adapterList.Add(new Place
                {
                    UID = model.UID,
                    Name = model.Name,
                    Description = model.Description,
                    UserID = model.UserID,
                    RegistrationTime = model.RegistrationTime,
                    RowVersion = model.RowVersion,
                    Expenses = null,
                    StockPurchaseds = null,
                    StockSolds = null
                });
            }
            return adapterList;
        }

        protected override List<IDataAccess.Models.Place> GetEFList(List<Place> list)
        {
            // Mirrors GetAdapterList in the other direction, with the same null and empty
            // behaviour.
            if (list == null) return null;
            List<IDataAccess.Models.Place> efList = new List<IDataAccess.Models.Place>();
            foreach (Place model in list)
            {
                // Each adapter Place becomes its own new EF Place, so the input list is left
                // unchanged.
                efList.Add(new IDataAccess.Models.Place
                {
                    UID = model.UID,
                    Name = model.Name,
                    Description = model.Description,
                    UserID = model.UserID,
                    RegistrationTime = model.RegistrationTime,
                    RowVersion = model.RowVersion,
                    Expenses = null,
                    StockPurchaseds = null,
                    StockSolds = null
                });
            }
            return efList;
        }
    }
}
