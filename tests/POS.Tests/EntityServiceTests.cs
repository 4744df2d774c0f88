/*
 * Each entity service is hosted on its own port through TestServer and checked with a full client
 * round trip: create, update one text field, read it back, list with a filter, delete, then read
 * again and expect null. RoundTrip does this driving for any record type. The three facts give it,
 * per service, a record, a key selector, a change, a selector for the changed field and a search.
 * Every record in a fact shares one random keyword, and each list must return exactly one match
 * for the record just created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataAccess.Repositories.Inventory;
using DataAccess.Repositories.List;
using DataAccess.Repositories.Order;
using DataAccess.Repositories.Token;
using PrileTor.ICRUDS;
using Xunit;
using Models = IDataAccess.Models;
using Adapter = IDataAccess.Models.AdapterType;

namespace POS.Tests
{
    /// <summary>
    /// The entity services, hosted through Server.StartService and driven over net.tcp as a POS
    /// client drives them: create, update, read, list with a filter, delete.
    /// </summary>
    [Collection("Database")]
    public class EntityServiceTests
    {
        /// <summary>
        /// Port counter shared by every RoundTrip call; Interlocked.Increment hands each call a
        /// distinct port, starting at 19401.
        /// </summary>
        private static int s_Port = 19400;

        /// <summary>
        /// Drives one service through its operations; returns the record read back.
        /// </summary>
        private static T RoundTrip<T>(Type repositoryType, T record, Func<T, string> key, Action<T> change, Func<T, string> changed, Func<T, SearchInput> search) where T : class
        {
            int port = Interlocked.Increment(ref s_Port);
            var server = new TestServer();
            // Hosts the generic service contract for T over the given repository type;
            // server.Messages gathers what the server reports and is shown when a create fails.
            server.Start(typeof(IWCFService<T>), repositoryType, port);
            try
            {
                var client = TestServer.Client<T>(repositoryType, port);
                // A null here usually means the server failed the create, so the assertion message
                // carries the server's messages with the repository name.
                T created = client.Create(record);
                Assert.True(created != null, repositoryType.Name + " create: " + server.Messages);
                // The change is made only on the local copy; Update is what sends it, so the Read
                // below proves the update was stored.
                change(created);
                Assert.NotNull(client.Update(created));
                T read = client.Read(key(created));
                Assert.Equal("changed", changed(read));
                // Assert.Single needs the search to match only this record, which the per-fact
                // random keyword provides, even though earlier runs may have left rows behind.
                List<T> listed = client.List(search(created));
                Assert.Single(listed);
                Assert.NotNull(client.Delete(read));
                // After Delete, a Read by the same key must return null rather than throw.
                Assert.Null(client.Read(key(created)));
                return read;
            }
            catch (Exception ex) when (!(ex is Xunit.Sdk.XunitException))
            {
                // The when filter lets xUnit assertion failures pass unchanged so they keep their
                // expected and actual values; any other exception, such as a channel error, is
                // rewrapped with the repository name.
                throw new Exception(repositoryType.Name + ": " + ex.Message, ex);
            }
            finally
            {
                // Stops the services in every outcome, so the next call starts on a fresh port
                // without this host still running.
                server.StopServices();
            }
        }

        /// <summary>
        /// Builds a search with only the keyword set; the other filter fields keep their defaults.
        /// </summary>
        private static SearchInput Keyword(string keyword)
        {
            return new SearchInput { keyword = keyword };
        }

        /// <summary>
        /// The list services (plain and adapter) round-trip a record.
        /// </summary>
        [Fact]
        public void ListServicesServeTheirRecords()
        {
            // "kw" plus 32 hex digits from a new GUID, unique per run, is the value every list
            // filter in this fact searches for.
            string keyword = "kw" + Guid.NewGuid().ToString("N");
            RoundTrip(typeof(ManufacturerRepository), new Models.Manufacturer { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            // The keyword goes into Tag while Name is a fixed "c", so the keyword search must
            // match on Tag for the list to find the record.
            RoundTrip(typeof(CategoryRepository), new Models.Category { Name = "c", Tag = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(UnitRepository), new Models.Unit { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(ColorRepository), new Models.Color { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(CityRepository), new Models.City { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(ServiceTypeRepository), new Models.ServiceType { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(OrderTypeRepository), new Models.OrderType { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(OrderStatusTypeRepository), new Models.OrderStatusType { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            // CounterStation carries the keyword in Title, and also gets a counter title and a
            // fee.
            RoundTrip(typeof(CounterStationRepository), new Models.CounterStation { Title = keyword, CounterTitle = "C1", Fee = 5 }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(ExpenseTypeAdapterRepository), new Adapter.ExpenseType { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(PlaceAdapterRepository), new Adapter.Place { Name = keyword }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
        }

        /// <summary>
        /// The inventory, order and token services round-trip a record.
        /// </summary>
        [Fact]
        public void InventoryServicesServeTheirRecords()
        {
            string keyword = "kw" + Guid.NewGuid().ToString("N");
            var now = DateTime.UtcNow;
            // Company carries the keyword in LegalName and changes Address, not Description.
            RoundTrip(typeof(CompanyAdapterRepository), new Adapter.Company { LegalName = keyword }, l => l.UID.ToString(), l => l.Address = "changed", l => l.Address, l => Keyword(keyword));
            RoundTrip(typeof(ProductAdapterRepository), new Adapter.Product { Name = keyword, Code = "P1", SalesPrice = 10 }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            // The keyword is in Description, the field that also changes, so the new value is
            // "changed" plus the keyword so the search still matches; the selector takes its first
            // seven characters, "changed".
            RoundTrip(typeof(ExpenseAdapterRepository), new Adapter.Expense { Description = keyword, Amount = 3, ExpenseTime = now }, l => l.UID.ToString(), l => l.Description = "changed" + keyword, l => l.Description.Substring(0, 7), l => Keyword(keyword));
            // StockBatch gets a random product ID and a window of 30 days from now.
            RoundTrip(typeof(StockBatchRepository), new Models.StockBatch { BatchCode = keyword, ProductID = Guid.NewGuid(), ProductName = "p", ProductCode = "P1", StockCode = "S1", BatchStartDate = now, BatchEndDate = now.AddDays(30) }, l => l.UID.ToString(), l => l.BatchAlertMessage = "changed", l => l.BatchAlertMessage, l => Keyword(keyword));
            RoundTrip(typeof(StockRepository), new Models.Stock { ProductName = keyword, Quantity = 4 }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(CODSaleRepository), new Models.CODSale { Cell = keyword, Amount = 9, SaleTime = now }, l => l.UID.ToString(), l => l.Address = "changed", l => l.Address, l => Keyword(keyword));
            RoundTrip(typeof(OrderItemRepository), new Models.OrderItem { ItemName = keyword, Quantity = 2, Cost = 4 }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
            RoundTrip(typeof(StationTokenRepository), new Models.StationToken { StationID = Guid.NewGuid(), StationTitle = keyword, TokenDate = now }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => Keyword(keyword));
        }

        /// <summary>
        /// The transaction services round-trip a transaction with its child rows, and the child
        /// services list them by their transaction.
        /// </summary>
        [Fact]
        public void TransactionServicesCarryTheirChildRows()
        {
            string keyword = "kw" + Guid.NewGuid().ToString("N");
            var now = DateTime.UtcNow;

            // RoundTrip returns the record as read after the update, so the checks below show the
            // child rows came back with their parent. Example: 2 units at 10 give a total of 20,
            // which matches TotalPurchase and the single payment.
            var stock = RoundTrip(typeof(StockTransactionAdapterRepository), new Adapter.StockTransaction
            {
                RefNumber = keyword, TransactionTime = now, TotalPurchase = 20,
                StockPurchaseds = new List<Adapter.StockPurchased> { new Adapter.StockPurchased { ProductName = "p1", Quantity = 2, UnitPrice = 10, Total = 20, StockTime = now } },
                StockPayments = new List<Adapter.StockPayment> { new Adapter.StockPayment { Amount = 20, PaymentTime = now } }
            }, l => l.UID.ToString(), l => l.Note = "changed", l => l.Note, l => Keyword(keyword));
            // Single also asserts that exactly one purchased row came back.
            Assert.Equal("p1", stock.StockPurchaseds.Single().ProductName);
            Assert.Equal(20, stock.StockPayments.Single().Amount);

            // Same pattern for a sale: 3 units at 10 give 30, matching TotalSales and the one
            // payment.
            var sale = RoundTrip(typeof(SalesTransactionAdapterRepository), new Adapter.SalesTransaction
            {
                RefNumber = keyword, TransactionTime = now, TotalSales = 30,
                StockSolds = new List<Adapter.StockSold> { new Adapter.StockSold { ProductName = "s1", Quantity = 3, UnitPrice = 10, Total = 30, StockTime = now } },
                SalesPayments = new List<Adapter.SalesPayment> { new Adapter.SalesPayment { Amount = 30, PaymentTime = now } }
            }, l => l.UID.ToString(), l => l.Note = "changed", l => l.Note, l => Keyword(keyword));
            Assert.Equal("s1", sale.StockSolds.Single().ProductName);
            Assert.Equal(30, sale.SalesPayments.Single().Amount);

            // The order carries one item and changes Remarks; it is searched by the keyword in
            // Title.
            var order = RoundTrip(typeof(OrderAdapterRepository), new Adapter.Order
            {
                Title = keyword, OrderTime = now,
                OrderItems = new List<Adapter.OrderItem> { new Adapter.OrderItem { ItemName = "o1", Quantity = 1, Cost = 5 } }
            }, l => l.UID.ToString(), l => l.Remarks = "changed", l => l.Remarks, l => Keyword(keyword));
            Assert.Equal("o1", ((List<Adapter.OrderItem>)(object)order.OrderItems).Single().ItemName);

            // One random transaction key is shared by the four child records. Each child service
            // is listed by key instead of keyword, and each list must return exactly the one row
            // created through that service.
            var transaction = Guid.NewGuid();
            RoundTrip(typeof(StockPurchasedAdapterRepository), new Adapter.StockPurchased { StockID = transaction, ProductName = keyword, Quantity = 1, UnitPrice = 2, Total = 2, StockTime = now }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => new SearchInput { key = transaction.ToString() });
            RoundTrip(typeof(StockSoldAdapterRepository), new Adapter.StockSold { StockID = transaction, ProductName = keyword, Quantity = 1, UnitPrice = 2, Total = 2, StockTime = now }, l => l.UID.ToString(), l => l.Description = "changed", l => l.Description, l => new SearchInput { key = transaction.ToString() });
            // The payment rows link through TransactionID, not StockID, and change Note rather
            // than Description.
            RoundTrip(typeof(StockPaymentRepository), new Models.StockPayment { TransactionID = transaction, Amount = 1, PaymentTime = now }, l => l.UID.ToString(), l => l.Note = "changed", l => l.Note, l => new SearchInput { key = transaction.ToString() });
            RoundTrip(typeof(SalesPaymentRepository), new Models.SalesPayment { TransactionID = transaction, Amount = 1, PaymentTime = now }, l => l.UID.ToString(), l => l.Note = "changed", l => l.Note, l => new SearchInput { key = transaction.ToString() });
        }
    }
}
