using System;
using System.Linq;
using DataAccess;
using DataAccess.Repositories.Inventory;
using DataAccess.Repositories.List;
using DataAccess.Repositories.Order;
using DataAccess.Repositories.Token;
using PrileTor.ICRUDS;
using Xunit;
using Models = IDataAccess.Models;

namespace POS.Tests
{
    /// <summary>
    /// The rules the entity services rest on: filters, sort, paging, keys, adapter conversions,
    /// station token numbering and the placed order.
    /// </summary>
    [Collection("Database")]
    public class RepositoryRuleTests
    {
        /// <summary>
        /// The keyword and the time window filter (stamped at creation), descend reverses the
        /// order, and paging is one-based.
        /// </summary>
        [Fact]
        public void ListFiltersSortsAndPages()
        {
            string keyword = "rule" + Guid.NewGuid().ToString("N");
            var repository = new ExpenseTypeRepository();
            var now = DateTime.UtcNow;
            foreach (var name in new[] { "a", "b", "c" })
            {
                repository.Create(new Models.ExpenseType { Name = keyword + name, RegistrationTime = now });
            }

            var window = new SearchInput { keyword = keyword, starttime = now.AddDays(-1), endtime = now.AddDays(1) };
            Assert.Equal(new[] { keyword + "a", keyword + "b", keyword + "c" }, repository.List(window).Select(l => l.Name));
            window.descend = true;
            Assert.Equal(new[] { keyword + "c", keyword + "b", keyword + "a" }, new ExpenseTypeRepository().List(window).Select(l => l.Name));
            window.size = 2;
            window.page = 2;
            Assert.Equal(new[] { keyword + "a" }, new ExpenseTypeRepository().List(window).Select(l => l.Name));
            Assert.Empty(new ExpenseTypeRepository().List(new SearchInput { keyword = keyword, starttime = now.AddDays(-3), endtime = now.AddDays(-2) }));
        }

        /// <summary>
        /// A key that is not a GUID is refused; a missing record reads as null through the
        /// adapter's conversions.
        /// </summary>
        [Fact]
        public void KeysAndAdapterNullCases()
        {
            Assert.Throws<FormatException>(() => new CategoryRepository().Read("not-a-key"));
            Assert.Null(new PlaceAdapterRepository().Read(Guid.NewGuid().ToString()));
            Assert.Empty(new PlaceAdapterRepository().List(new SearchInput { keyword = Guid.NewGuid().ToString("N") }));
        }

        /// <summary>
        /// An order's items list by the order key alone, and with no search input at all; a
        /// delete by key alone returns the removed record.
        /// </summary>
        [Fact]
        public void OrderItemsListByOrderAndDeleteByKey()
        {
            var order = new OrderRepository().Create(new Models.Order { Title = "rule" + Guid.NewGuid().ToString("N"), OrderTime = DateTime.UtcNow });
            var item = new OrderItemRepository().Create(new Models.OrderItem { OrderID = order.UID, ItemName = "item", Quantity = 1, Cost = 1 });

            Assert.Equal(item.UID, new OrderItemRepository().List(new SearchInput { key = order.UID.ToString() }).Single().UID);
            Assert.Contains(new OrderItemRepository().List(null), l => l.UID == item.UID);
            Assert.Equal(item.UID, new OrderItemRepository().Delete(null, item.UID.ToString()).UID);
        }

        /// <summary>
        /// Tokens count up per station and day; CreateWithOrder also places an order that carries
        /// the token, in the status GetPlacedOrderStatus reads.
        /// </summary>
        [Fact]
        public void StationTokensNumberPerStationAndDayAndPlaceAnOrder()
        {
            var station = Guid.NewGuid();
            var today = new DateTime(2026, 3, 1, 9, 0, 0);
            Func<Guid, DateTime, int> next = (s, d) => new StationTokenRepository().Create(new Models.StationToken { StationID = s, StationTitle = "Counter", TokenDate = d }).TokenNo;
            Assert.Equal(1, next(station, today));
            Assert.Equal(2, next(station, today.AddHours(5)));
            Assert.Equal(1, next(Guid.NewGuid(), today));
            Assert.Equal(1, next(station, today.AddDays(1)));

            new OrderStatusTypeRepository().Create(new Models.OrderStatusType { Name = "Order Placed" });
            Assert.Equal("Order Placed", new OrderStatusTypeRepository().GetPlacedOrderStatus());

            var token = new StationTokenRepository().CreateWithOrder(new Models.StationToken { StationID = station, StationTitle = "Counter", TokenDate = today });
            Assert.Equal(3, token.TokenNo);
            var order = new POSEntities().Orders.Single(l => l.Title == "Counter (Token: 3)");
            Assert.Equal(3, order.Token);
            Assert.Equal("Order Placed", order.Status);
        }
    }
}
