/*
 * Converts product records between two shapes: the model type used by the base AdapterRepository's
 * entity repository, and the adapter type under AdapterType. It also supplies the
 * ProductRepository that backs them. The base class calls GetRepository for its storage object and
 * calls the four mapping overrides to translate single objects and lists in each direction. Every
 * mapping copies the same thirty properties one by one, with no conversion or computed value, so a
 * property added to either model must be added to all four blocks or it is dropped on that path.
 * No state is kept between calls.
 */
namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// Repository for ProductAdapterRepository
    /// </summary>
    public class ProductAdapterRepository : Repository.AdapterRepository<IDataAccess.Models.AdapterType.Product, IDataAccess.Models.Product>
    {
        /// <summary>
        /// Get EntityRepository
        /// </summary>
        /// <returns>EntityRepository</returns>
        protected override PrileTor.CRUDS.Repository.EntityRepository<IDataAccess.Models.Product> GetRepository()
        {
            // A new ProductRepository is created on every call, so this class never holds or
            // shares a repository instance between calls.
            return new ProductRepository();
        }

        /// <summary>
        /// Maps a stored model to the adapter type by assigning each property directly, so any
        /// reference-typed value ends up shared by both objects rather than cloned.
        /// </summary>
        protected override IDataAccess.Models.AdapterType.Product GetAdapterEntity(IDataAccess.Models.Product contentObject)
        {
            // A null input yields null rather than an empty adapter, so a missing record stays
            // null for the caller.
            if (contentObject == null)
                return null;

            // Nothing is recalculated. For example, a model with SalesPrice 100, SalesTaxRate 17
            // and SalesTax 17 yields an adapter holding exactly those three values, whether or not
            // they agree with each other.
            return new IDataAccess.Models.AdapterType.Product()
                                              {
                                                  UID = contentObject.UID, 
                                                  Name = contentObject.Name, 
                                                  SecondTitle = contentObject.SecondTitle, 
                                                  Discount = contentObject.Discount, 
                                                  PublishedPrice = contentObject.PublishedPrice, 
                                                  PurchaseCost = contentObject.PurchaseCost, 
                                                  Reference = contentObject.Reference, 
                                                  Description = contentObject.Description, 
                                                  Category = contentObject.Category, 
                                                  Manufacturer = contentObject.Manufacturer, 
                                                  Code = contentObject.Code, 
                                                  Color = contentObject.Color, 
                                                  Picture = contentObject.Picture, 
                                                  SalesPrice = contentObject.SalesPrice, 
                                                  Commission = contentObject.Commission, 
                                                  IncomeTax = contentObject.IncomeTax, 
                                                  SalesTax = contentObject.SalesTax, 
                                                  StockLevel = contentObject.StockLevel, 
                                                  UserID = contentObject.UserID, 
                                                  AvailableQuantity = contentObject.AvailableQuantity, 
                                                  AvailableOpenQuantity = contentObject.AvailableOpenQuantity, 
                                                  PlaceName = contentObject.PlaceName, 
                                                  ProductName = contentObject.ProductName, 
                                                  Published = contentObject.Published, 
                                                  Top = contentObject.Top, 
                                                  Favourite = contentObject.Favourite, 
                                                  RowVersion = contentObject.RowVersion, 
                                                  SalesTaxRate = contentObject.SalesTaxRate, 
                                                  IncomeTaxRate = contentObject.IncomeTaxRate, 
                                                  FurtherTax = contentObject.FurtherTax
                                              };
        }

        /// <summary>
        /// Does the reverse of GetAdapterEntity: it builds a fresh model object from an adapter,
        /// copying the same thirty properties. The result is a new instance created here, not one
        /// fetched from the repository by UID.
        /// </summary>
        protected override IDataAccess.Models.Product GetEFEntity(IDataAccess.Models.AdapterType.Product contentObject)
        {
            // Null passes through as null, the same way GetAdapterEntity treats it.
            if (contentObject == null)
                return null;

            // UID and RowVersion are copied from the adapter unchanged, so the model carries
            // whatever values the adapter last held, and the repository sees those values when it
            // receives this object.
            return new IDataAccess.Models.Product()
                           {
                               UID = contentObject.UID, 
                               Name = contentObject.Name, 
                               SecondTitle = contentObject.SecondTitle, 
                               Discount = contentObject.Discount, 
                               PublishedPrice = contentObject.PublishedPrice, 
                               PurchaseCost = contentObject.PurchaseCost, 
                               Reference = contentObject.Reference, 
                               Description = contentObject.Description, 
                               Category = contentObject.Category, 
                               Manufacturer = contentObject.Manufacturer, 
                               Code = contentObject.Code, 
                               Color = contentObject.Color, 
                               Picture = contentObject.Picture, 
                               SalesPrice = contentObject.SalesPrice, 
                               Commission = contentObject.Commission, 
                               IncomeTax = contentObject.IncomeTax, 
                               SalesTax = contentObject.SalesTax, 
                               StockLevel = contentObject.StockLevel, 
                               UserID = contentObject.UserID, 
                               AvailableQuantity = contentObject.AvailableQuantity, 
                               AvailableOpenQuantity = contentObject.AvailableOpenQuantity, 
                               PlaceName = contentObject.PlaceName, 
                               ProductName = contentObject.ProductName, 
                               Published = contentObject.Published, 
                               Top = contentObject.Top, 
                               Favourite = contentObject.Favourite, 
                               RowVersion = contentObject.RowVersion, 
                               SalesTaxRate = contentObject.SalesTaxRate, 
                               IncomeTaxRate = contentObject.IncomeTaxRate, 
                               FurtherTax = contentObject.FurtherTax
                           };
        }

        /// <summary>
        /// Converts a whole list of models to adapters. The per-item mapping is written inline here
        /// instead of calling GetAdapterEntity, so a change to one must be repeated in the other.
        /// </summary>
        protected override System.Collections.Generic.List<IDataAccess.Models.AdapterType.Product> GetAdapterList(System.Collections.Generic.List<IDataAccess.Models.Product> list)
        {
            // A null list returns null, while an empty list falls through and returns a new empty
            // list.
            if (list == null)
                return null;

            // A new list is built, so the caller's list is left unmodified, and the output gets
            // one element per input element in the same order.
            System.Collections.Generic.List<IDataAccess.Models.AdapterType.Product> products = new System.Collections.Generic.List<IDataAccess.Models.AdapterType.Product>();

            // Elements are not null-checked the way GetAdapterEntity checks its argument. A null
            // element throws NullReferenceException when its UID is read, and no partial list is
            // returned.
            foreach (var product in list)
            {
                // Performs the same thirty-property copy as GetAdapterEntity. For example, an
                // input of three products A, B and C gives three new adapters carrying the values
                // of A, B and C in that order.
                products.Add(new IDataAccess.Models.AdapterType.Product()
                          {
                              UID = product.UID, 
                              Name = product.Name, 
                              SecondTitle = product.SecondTitle, 
                              Discount = product.Discount, 
                              PublishedPrice = product.PublishedPrice, 
                              PurchaseCost = product.PurchaseCost, 
                              Reference = product.Reference, 
                              Description = product.Description, 
                              Category = product.Category, 
                              Manufacturer = product.Manufacturer, 
                              Code = product.Code, 
                              Color = product.Color, 
                              Picture = product.Picture, 
                              SalesPrice = product.SalesPrice, 
                              Commission = product.Commission, 
                              IncomeTax = product.IncomeTax, 
                              SalesTax = product.SalesTax, 
                              StockLevel = product.StockLevel, 
                              UserID = product.UserID, 
                              AvailableQuantity = product.AvailableQuantity, 
                              AvailableOpenQuantity = product.AvailableOpenQuantity, 
                              PlaceName = product.PlaceName, 
                              ProductName = product.ProductName, 
                              Published = product.Published, 
                              Top = product.Top, 
                              Favourite = product.Favourite, 
                              RowVersion = product.RowVersion, 
                              SalesTaxRate = product.SalesTaxRate, 
                              IncomeTaxRate = product.IncomeTaxRate, 
                              FurtherTax = product.FurtherTax
                          });
            }

            // The caller owns the returned list, and its elements are new objects. Any
            // reference-typed property values are still the same instances as in the input.
            return products;
        }

        /// <summary>
        /// Converts adapters back to models for the base class, mirroring GetAdapterList with the
        /// source and target types swapped.
        /// </summary>
        protected override System.Collections.Generic.List<IDataAccess.Models.Product> GetEFList(System.Collections.Generic.List<IDataAccess.Models.AdapterType.Product> list)
        {
            // Null stays null, and an empty list produces an empty model list.
            if (list == null)
                return null;

            // No capacity is preset, so the list grows as items are added, one per input adapter.
            System.Collections.Generic.List<IDataAccess.Models.Product> products = new System.Collections.Generic.List<IDataAccess.Models.Product>();

            // Only the list itself is checked for null, so a null adapter inside it throws when
            // its UID is read.
            foreach (var product in list)
            {
                // Each adapter becomes a new model built with the same property set as
                // GetEFEntity, without going through the repository.
                products.Add(new IDataAccess.Models.Product()
                          {
                              UID = product.UID, 
                              Name = product.Name, 
                              SecondTitle = product.SecondTitle, 
                              Discount = product.Discount, 
                              PublishedPrice = product.PublishedPrice, 
                              PurchaseCost = product.PurchaseCost, 
                              Reference = product.Reference, 
                              Description = product.Description, 
                              Category = product.Category, 
                              Manufacturer = product.Manufacturer, 
                              Code = product.Code, 
                              Color = product.Color, 
                              Picture = product.Picture, 
                              SalesPrice = product.SalesPrice, 
                              Commission = product.Commission, 
                              IncomeTax = product.IncomeTax, 
                              SalesTax = product.SalesTax, 
                              StockLevel = product.StockLevel, 
                              UserID = product.UserID, 
                              AvailableQuantity = product.AvailableQuantity, 
                              AvailableOpenQuantity = product.AvailableOpenQuantity, 
                              PlaceName = product.PlaceName, 
                              ProductName = product.ProductName, 
                              Published = product.Published, 
                              Top = product.Top, 
                              Favourite = product.Favourite, 
                              RowVersion = product.RowVersion, 
                              SalesTaxRate = product.SalesTaxRate, 
                              IncomeTaxRate = product.IncomeTaxRate, 
                              FurtherTax = product.FurtherTax
                          });
            }

            // The result's length and order always match the input list, and it holds no adapter
            // objects, only newly created models.
            return products;
        }
    }
}
