using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading;
using DataAccess.Repositories.Inventory;
using DataAccess.Repositories.List;
using DataAccess.Repositories.OfficeAccounting;
using IDataAccess.Models;
using OfficeAccounting;
using PrileTor.ICRUDS;
using Xunit;

namespace POS.Tests
{
    /// <summary>
    /// The Statistics service's data export (DataExportRepository "Save") to the accounting
    /// service stand-in at ExportIPAddress/ExportTCPPort.
    /// </summary>
    [Collection("Database")]
    public class DataExportTests
    {
        /// <summary>
        /// A full export of every kind in a time window stores the seeded records, each
        /// transaction followed by its items and, for a credit transaction only, its payments.
        /// </summary>
        [Fact]
        public void FullExportSendsRecordsWithChildrenAfterTheirParents()
        {
            DateTime start = DateTime.UtcNow.AddMinutes(-1);
            string tag = Guid.NewGuid().ToString("N");
            Company company = new CompanyRepository().Create(new Company { LegalName = "Export " + tag });
            Product product = new ProductRepository().Create(new Product { Name = "Export " + tag, Code = tag });
            Place place = new PlaceRepository().Create(new Place { Name = "Export " + tag });
            var stock = new StockTransaction { TransactionTime = DateTime.UtcNow, SupplierID = company.UID, RefNumber = "P-" + tag, Credit = true };
            stock.StockPurchaseds.Add(new StockPurchased { StockTime = DateTime.UtcNow, ProductID = product.UID, PlaceID = place.UID, ProductName = product.Name, Quantity = 2, UnitPrice = 5, Total = 10 });
            stock.StockPayments.Add(new StockPayment { PaymentTime = DateTime.UtcNow, Amount = 4 });
            stock = new StockTransactionRepository().Create(stock);
            SalesTransaction creditSale = CreateSale(company, "C-" + tag, true);
            SalesTransaction cashSale = CreateSale(company, "N-" + tag, false);
            ExpenseType expenseType = new ExpenseTypeRepository().Create(new ExpenseType { Name = "Export " + tag });
            Expense expense = new ExpenseRepository().Create(new Expense { ExpenseID = expenseType.UID, PlaceID = place.UID, ExpenseTime = DateTime.UtcNow, Amount = 3, Description = tag });
            var kinds = new[] { "Company", "Product", "Place", "Stock", "Sales", "ExpenseType", "Expense" };

            string file;
            int count = Export(new SearchInput { source = string.Empty, starttime = start, endtime = DateTime.UtcNow.AddMinutes(1), keywords = kinds.Select(k => new SearchField { field = k }).ToList() }, out file);

            string[] lines = File.ReadAllLines(file);
            Assert.Equal(lines.Length, count);
            Assert.True(Line(lines, "Company", company.UID) >= 0);
            Assert.True(Line(lines, "Product", product.UID) >= 0);
            Assert.True(Line(lines, "Place", place.UID) >= 0);
            Assert.True(Line(lines, "ExpenseType", expenseType.UID) >= 0);
            Assert.True(Line(lines, "Expense", expense.UID) >= 0);

            int stockLine = Line(lines, "StockTransaction", stock.UID);
            Assert.True(stockLine >= 0);
            Assert.Equal(stockLine + 1, Line(lines, "StockPurchased", stock.StockPurchaseds.Single().UID));
            Assert.Equal(stockLine + 2, Line(lines, "StockPayment", stock.StockPayments.Single().UID));

            int creditLine = Line(lines, "SalesTransaction", creditSale.UID);
            Assert.True(creditLine >= 0);
            Assert.Equal(creditLine + 1, Line(lines, "StockSold", creditSale.StockSolds.Single().UID));
            Assert.Equal(creditLine + 2, Line(lines, "SalesPayment", creditSale.SalesPayments.Single().UID));

            int cashLine = Line(lines, "SalesTransaction", cashSale.UID);
            Assert.True(cashLine >= 0);
            Assert.Equal(cashLine + 1, Line(lines, "StockSold", cashSale.StockSolds.Single().UID));
            Assert.Equal(-1, Line(lines, "SalesPayment", cashSale.SalesPayments.Single().UID));
        }

        /// <summary>
        /// A single-record export by source key stores that sale after its buyer company, then
        /// its item.
        /// </summary>
        [Fact]
        public void SingleRecordExportSendsTheRecordBySourceKey()
        {
            string tag = Guid.NewGuid().ToString("N");
            Company company = new CompanyRepository().Create(new Company { LegalName = "Buyer " + tag });
            SalesTransaction sale = CreateSale(company, "S-" + tag, false);

            string file;
            int count = Export(new SearchInput { source = sale.UID.ToString(), keywords = new[] { new SearchField { field = "Sales" } }.ToList() }, out file);

            string[] lines = File.ReadAllLines(file);
            Assert.Equal(3, count);
            Assert.Equal(3, lines.Length);
            Assert.Equal(0, Line(lines, "Sales_Company", company.UID));
            Assert.Equal(1, Line(lines, "SalesTransaction", sale.UID));
            Assert.Equal(2, Line(lines, "StockSold", sale.StockSolds.Single().UID));
        }

        /// <summary>
        /// An export whose window holds no records returns 0 and never calls the accounting
        /// service.
        /// </summary>
        [Fact]
        public void EmptyBatchReturnsZeroWithoutCallingTheService()
        {
            string file;
            int count = Export(new SearchInput { source = string.Empty, starttime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc), endtime = new DateTime(1900, 1, 2, 0, 0, 0, DateTimeKind.Utc), keywords = new[] { "Stock", "Sales", "Expense" }.Select(k => new SearchField { field = k }).ToList() }, out file);

            Assert.Equal(0, count);
            Assert.False(File.Exists(file));
        }

        /// <summary>
        /// Creates a sale to the company with one item and one payment.
        /// </summary>
        private static SalesTransaction CreateSale(Company company, string refNumber, bool credit)
        {
            var sale = new SalesTransaction { TransactionTime = DateTime.UtcNow, BuyerID = company.UID, RefName = company.LegalName, RefNumber = refNumber, Credit = credit };
            sale.StockSolds.Add(new StockSold { StockTime = DateTime.UtcNow, ProductName = refNumber, Quantity = 1, UnitPrice = 7, Total = 7 });
            sale.SalesPayments.Add(new SalesPayment { PaymentTime = DateTime.UtcNow, Amount = 7 });
            return new SalesTransactionRepository().Create(sale);
        }

        /// <summary>
        /// Runs "Save" on a new export repository while the stand-in stores into a new file. Under
        /// Mono, opening a net.tcp host or client leaves an ambient transaction on the opening
        /// thread, so the host and the export each get a thread of their own.
        /// </summary>
        private static int Export(SearchInput input, out string file)
        {
            string path = Path.Combine(Path.GetTempPath(), "pos-export-" + Guid.NewGuid().ToString("N") + ".txt");
            file = path;
            ServiceHost host = OnNewThread(() => AccountingService.Host(int.Parse(ConfigurationManager.AppSettings["ExportTCPPort"]), path));
            try
            {
                return OnNewThread(() => (int)new DataExportRepository().MethodSearchObject(input, "Save"));
            }
            finally
            {
                OnNewThread(() => { host.Close(); return 0; });
            }
        }

        /// <summary>
        /// Runs the work on a new thread and returns its result or throws its exception.
        /// </summary>
        private static T OnNewThread<T>(Func<T> work)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    result = work();
                }
                catch (Exception ex)
                {
                    error = ExceptionDispatchInfo.Capture(ex);
                }
            });
            thread.Start();
            thread.Join();
            if (error != null)
            {
                error.Throw();
            }
            return result;
        }

        /// <summary>
        /// Index of the stored line of the given kind for the record with the given UID, or -1.
        /// </summary>
        private static int Line(string[] lines, string kind, Guid uid)
        {
            return Array.FindIndex(lines, l => l.StartsWith(kind + "[") && l.Contains("\"@UID\":\"" + uid + "\""));
        }
    }
}
