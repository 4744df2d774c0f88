/*
 * Converts Company records between the Entity Framework model and the adapter model so that
 * AdapterRepository can serve the adapter type on top of CompanyRepository. Each direction comes
 * as both a single-object and a list version, and all four copy the same seventeen fields one by
 * one. A field added to either model must be added to all four mappings, or it is dropped when a
 * record passes through this repository. Null input yields null throughout.
 */
using DataAccess.Repository;
using IDataAccess.Models.AdapterType;
using System.Collections.Generic;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS.Extension;

namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// The adapter Company is the type parameter imported from AdapterType, and the EF type is
    /// always named in full.
    /// </summary>
    public class CompanyAdapterRepository : AdapterRepository<Company, IDataAccess.Models.Company>
    {
        /// <summary>
        /// Returns a new CompanyRepository on each call, using that repository's own default
        /// constructor.
        /// </summary>
        protected override EntityRepository<IDataAccess.Models.Company> GetRepository()
        {
            return new CompanyRepository();
        }

        /// <summary>
        /// Builds an adapter Company from an EF Company, copying UID, RowVersion and the fifteen
        /// descriptive fields.
        /// </summary>
        protected override Company GetAdapterEntity(IDataAccess.Models.Company contentObject)
        {
            if (contentObject == null) return null;

            return new IDataAccess.Models.AdapterType.Company()
            {
                UID = contentObject.UID,
                LegalName = contentObject.LegalName,
                NTN = contentObject.NTN,
                STRN = contentObject.STRN,
                Secretary = contentObject.Secretary,
                LegalCode = contentObject.LegalCode,
                Description = contentObject.Description,
                Address = contentObject.Address,
                City = contentObject.City,
                State = contentObject.State,
                Country = contentObject.Country,
                Cell = contentObject.Cell,
                Phone = contentObject.Phone,
                Email = contentObject.Email,
                UserID = contentObject.UserID,
                PostalCode = contentObject.PostalCode,
                RowVersion = contentObject.RowVersion,
            };
        }

        /// <summary>
        /// Inverse of GetAdapterEntity, copying the same seventeen fields back into a new EF
        /// Company.
        /// </summary>
        protected override IDataAccess.Models.Company GetEFEntity(Company contentObject)
        {
            if (contentObject == null)
                return null;

            return new IDataAccess.Models.Company()
            {
                UID = contentObject.UID,
                LegalName = contentObject.LegalName,
                NTN = contentObject.NTN,
                STRN = contentObject.STRN,
                Secretary = contentObject.Secretary,
                LegalCode = contentObject.LegalCode,
                Description = contentObject.Description,
                Address = contentObject.Address,
                City = contentObject.City,
                State = contentObject.State,
                Country = contentObject.Country,
                Cell = contentObject.Cell,
                Phone = contentObject.Phone,
                Email = contentObject.Email,
                UserID = contentObject.UserID,
                PostalCode = contentObject.PostalCode,
                RowVersion = contentObject.RowVersion,
            };
        }

        /// <summary>
        /// A null list gives null, and an empty list gives a new empty list. The output keeps the
        /// input order.
        /// </summary>
        protected override List<Company> GetAdapterList(List<IDataAccess.Models.Company> list)
        {
            if (list == null)
                return null;

            List<IDataAccess.Models.AdapterType.Company> _list = new List<Company>();

            foreach (var contentObject in list)
            {
                _list.Add(new IDataAccess.Models.AdapterType.Company()
                {
                    UID = contentObject.UID,
                    LegalName = contentObject.LegalName,
                    NTN = contentObject.NTN,
                    STRN = contentObject.STRN,
                    Secretary = contentObject.Secretary,
                    LegalCode = contentObject.LegalCode,
                    Description = contentObject.Description,
                    Address = contentObject.Address,
                    City = contentObject.City,
                    State = contentObject.State,
                    Country = contentObject.Country,
                    Cell = contentObject.Cell,
                    Phone = contentObject.Phone,
                    Email = contentObject.Email,
                    UserID = contentObject.UserID,
                    PostalCode = contentObject.PostalCode,
                    RowVersion = contentObject.RowVersion,
                });
            }

            return _list;
        }

        /// <summary>
        /// List version of GetEFEntity, with the same null and order handling as GetAdapterList.
        /// </summary>
        protected override List<IDataAccess.Models.Company> GetEFList(List<Company> list)
        {
            if (list == null)
                return null;

            List<IDataAccess.Models.Company> _list = new List<IDataAccess.Models.Company>();

            foreach (var contentObject in list)
            {
                _list.Add(new IDataAccess.Models.Company()
                {
                    UID = contentObject.UID,
                    LegalName = contentObject.LegalName,
                    NTN = contentObject.NTN,
                    STRN = contentObject.STRN,
                    Secretary = contentObject.Secretary,
                    LegalCode = contentObject.LegalCode,
                    Description = contentObject.Description,
                    Address = contentObject.Address,
                    City = contentObject.City,
                    State = contentObject.State,
                    Country = contentObject.Country,
                    Cell = contentObject.Cell,
                    Phone = contentObject.Phone,
                    Email = contentObject.Email,
                    UserID = contentObject.UserID,
                    PostalCode = contentObject.PostalCode,
                    RowVersion = contentObject.RowVersion,
                });
            }

            return _list;
        }
    }
}
