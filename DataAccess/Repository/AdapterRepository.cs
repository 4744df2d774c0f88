/*
 * Adds Authenticate to the adapter repository, forwarding it to the inner repository, which must
 * be an EFRepository<U> or the cast throws.
 */
using PrileTor.CRUDS.Repository;
using System.Data.Entity;
using PrileTor.ICRUDS;
using IDataAccess.Models;

namespace DataAccess.Repository
{
    public class AdapterRepository<T, U> : AdapterServiceRepository<T, U>
        where T : class where U : class
    {
        public virtual int Authenticate(SearchInput searchInput)
        {
            return ((EFRepository<U>)GetRepository()).Authenticate(searchInput);
        }
    }
}
