using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using IDataAccess.Models;

namespace DataAccess
{
    /// <summary>
    /// Entity Framework context of the POS database (connection string "POSEntities"). The model
    /// maps onto an existing schema (Schema/POSSchema.sql plus the update-database scripts): one
    /// singular table per entity in dbo, never created or checked by Entity Framework.
    /// </summary>
    public partial class POSEntities : DbContext
    {
        /// <summary>
        /// Turns database initialization off, so the schema is left as the scripts made it.
        /// </summary>
        static POSEntities()
        {
            Database.SetInitializer<POSEntities>(null);
        }

        /// <summary>
        /// Opens the context on the "POSEntities" connection string of the configuration file.
        /// </summary>
        public POSEntities()
            : base("name=POSEntities")
        {
        }

        // One set per table, named as the repositories use them.
        public virtual DbSet<AuthorizedClient> AuthorizedClients { get; set; }
        public virtual DbSet<Category> Categories { get; set; }
        public virtual DbSet<City> Cities { get; set; }
        public virtual DbSet<Color> Colors { get; set; }
        public virtual DbSet<Manufacturer> Manufacturers { get; set; }
        public virtual DbSet<ServiceType> ServiceTypes { get; set; }
        public virtual DbSet<Unit> Units { get; set; }
        public virtual DbSet<CounterStation> CounterStations { get; set; }
        public virtual DbSet<StationToken> StationTokens { get; set; }
        public virtual DbSet<ExpenseType> ExpenseTypes { get; set; }
        public virtual DbSet<Place> Places { get; set; }
        public virtual DbSet<Expense> Expenses { get; set; }
        public virtual DbSet<Company> Companies { get; set; }
        public virtual DbSet<Product> Products { get; set; }
        public virtual DbSet<Stock> Stocks { get; set; }
        public virtual DbSet<StockBatch> StockBatches { get; set; }
        public virtual DbSet<StockTransaction> StockTransactions { get; set; }
        public virtual DbSet<StockPurchased> StockPurchaseds { get; set; }
        public virtual DbSet<StockPayment> StockPayments { get; set; }
        public virtual DbSet<SalesTransaction> SalesTransactions { get; set; }
        public virtual DbSet<StockSold> StockSolds { get; set; }
        public virtual DbSet<SalesPayment> SalesPayments { get; set; }
        public virtual DbSet<CODSale> CODSales { get; set; }
        public virtual DbSet<Order> Orders { get; set; }
        public virtual DbSet<OrderItem> OrderItems { get; set; }
        public virtual DbSet<OrderType> OrderTypes { get; set; }
        public virtual DbSet<OrderStatusType> OrderStatusTypes { get; set; }

        /// <summary>
        /// Maps keys, row versions, column types and relationships onto the existing tables.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("dbo");
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            // Guid keys are made by the repositories; ClientID is an identity column.
            modelBuilder.Properties().Where(p => p.Name == "UID")
                .Configure(p => p.IsKey().HasDatabaseGeneratedOption(DatabaseGeneratedOption.None));
            modelBuilder.Entity<AuthorizedClient>().HasKey(l => l.ClientID)
                .Property(l => l.ClientID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            modelBuilder.Properties<byte[]>().Where(p => p.Name == "RowVersion")
                .Configure(p => p.IsRowVersion());
            modelBuilder.Properties<System.DateTime>().Configure(p => p.HasColumnType("datetime"));

            modelBuilder.Entity<Expense>().HasOptional(l => l.Place).WithMany(l => l.Expenses).HasForeignKey(l => l.PlaceID);
            modelBuilder.Entity<Expense>().HasOptional(l => l.ExpenseType).WithMany().HasForeignKey(l => l.ExpenseID);
            modelBuilder.Entity<Place>().HasMany(l => l.StockPurchaseds).WithOptional().HasForeignKey(l => l.PlaceID);
            modelBuilder.Entity<Place>().HasMany(l => l.StockSolds).WithOptional().HasForeignKey(l => l.PlaceID);

            modelBuilder.Entity<StockTransaction>().HasOptional(l => l.Company).WithMany().HasForeignKey(l => l.SupplierID);
            modelBuilder.Entity<StockTransaction>().HasMany(l => l.StockPurchaseds).WithOptional(l => l.StockTransaction).HasForeignKey(l => l.StockID);
            modelBuilder.Entity<StockTransaction>().HasMany(l => l.StockPayments).WithOptional(l => l.StockTransaction).HasForeignKey(l => l.TransactionID);
            modelBuilder.Entity<StockPurchased>().HasOptional(l => l.Product).WithMany().HasForeignKey(l => l.ProductID);

            modelBuilder.Entity<SalesTransaction>().HasOptional(l => l.Company).WithMany().HasForeignKey(l => l.BuyerID);
            modelBuilder.Entity<SalesTransaction>().HasMany(l => l.StockSolds).WithOptional(l => l.SalesTransaction).HasForeignKey(l => l.StockID);
            modelBuilder.Entity<SalesTransaction>().HasMany(l => l.SalesPayments).WithOptional(l => l.SalesTransaction).HasForeignKey(l => l.TransactionID);
            modelBuilder.Entity<StockSold>().HasOptional(l => l.Product).WithMany().HasForeignKey(l => l.ProductID);

            modelBuilder.Entity<Order>().HasMany(l => l.OrderItems).WithOptional(l => l.Order).HasForeignKey(l => l.OrderID);
            modelBuilder.Entity<OrderItem>().HasOptional(l => l.Product).WithMany().HasForeignKey(l => l.ItemID);
        }
    }
}
