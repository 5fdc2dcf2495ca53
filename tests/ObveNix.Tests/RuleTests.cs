using System;
using System.Collections.Generic;
using System.Linq;
using LormeDor.ObveNix;
using LormeDor.ObveNix.Dto;
using LormeDor.ObveNix.Properties;
using Moq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Xunit;

namespace ObveNix.Tests
{
    /// <summary>
    /// The rules that the receipt and the calls rest on, with order shapes that the front stand-in
    /// does not make.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// DefaultValue.Mock makes unset members of mockable types such as interfaces return mocks
        /// themselves, so a path like o.Client.Name needs no setup at each level.
        /// </summary>
        private static Mock<T> Mocked<T>() where T : class => new Mock<T> { DefaultValue = DefaultValue.Mock };

        /// <summary>
        /// The IOrder constraint lets the same helper build an IDeliveryOrder.
        /// </summary>
        private static Mock<T> ClosedOrder<T>(params IOrderRootItem[] items) where T : class, IOrder
        {
            var order = Mocked<T>();
            order.Setup(o => o.CloseTime).Returns(DateTime.Now);
            order.Setup(o => o.Items).Returns(items);
            return order;
        }

        private static Mock<IOrderProductItem> ProductItem(string name)
        {
            var item = Mocked<IOrderProductItem>();
            // Without its own id every mocked item would report Guid.Empty, and a combo could not
            // tell its items apart.
            item.Setup(i => i.Id).Returns(Guid.NewGuid());
            item.Setup(i => i.PrintTime).Returns(DateTime.Now);
            item.Setup(i => i.Product.Name).Returns(name);
            return item;
        }

        [Fact]
        public void DeliveryOrderTakesItsClientPhoneAndSource()
        {
            var order = ClosedOrder<IDeliveryOrder>();
            order.Setup(o => o.Client.Name).Returns("Anna");
            order.Setup(o => o.Phone).Returns("+100");
            order.Setup(o => o.OriginName).Returns("site");
            var result = new Order(order.Object);
            Assert.Equal(("Anna", "+100", "site"), (result.Customer.Name, result.Phone, result.SourceKey));
        }

        [Fact]
        public void FirstResolvingCustomerGivesMainElseFirstElseNoPhone()
        {
            // Three customer ids: the first has no setup and resolves to null, the second to a
            // client named found, the third to another client; Customer must come from the first
            // that resolves.
            string PhoneOf(params (string Value, bool IsMain)[] phones)
            {
                Guid unknown = Guid.NewGuid(), found = Guid.NewGuid(), later = Guid.NewGuid();
                var client = Mocked<IClient>();
                client.Setup(c => c.Name).Returns("found");
                client.Setup(c => c.Phones).Returns(phones
                    .Select(p => Mock.Of<IClientPhone>(x => x.Value == p.Value && x.IsMain == p.IsMain)).ToList());
                // This mock keeps Moq's default DefaultValue.Empty, so GetClientById returns null
                // for any id not set up.
                var operations = new Mock<IOperationService>();
                operations.Setup(o => o.GetClientById(found)).Returns(client.Object);
                operations.Setup(o => o.GetClientById(later)).Returns(Mocked<IClient>().Object);
                // Stays set after the test; a front built later sets it again.
                PluginContext.Operations = operations.Object;
                var order = ClosedOrder<IOrder>();
                order.Setup(o => o.CustomerIds).Returns(new[] { unknown, found, later });
                var result = new Order(order.Object);
                Assert.Equal("found", result.Customer.Name);
                return result.Phone;
            }

            // A phone marked main wins over an earlier one, without one the first phone is taken,
            // and with none Phone is empty rather than null.
            Assert.Equal("main", PhoneOf(("first", false), ("main", true)));
            Assert.Equal("first", PhoneOf(("first", false), ("second", false)));
            Assert.Equal("", PhoneOf());
        }

        [Fact]
        public void ComboItemsFollowTheOthersWithTheirComboIds()
        {
            Mock<IOrderProductItem> a = ProductItem("a"), b = ProductItem("b"), c = ProductItem("c");
            // a and c belong to the combo, in groups 1 and 2; b belongs to none.
            Guid comboId = Guid.NewGuid(), sourceId = Guid.NewGuid(), group1 = Guid.NewGuid(), group2 = Guid.NewGuid();
            var combo = Mocked<IOrderCombo>();
            combo.Setup(x => x.Id).Returns(comboId);
            combo.Setup(x => x.SourceActionId).Returns(sourceId);
            combo.Setup(x => x.OrderRootItemsByGroups).Returns(new[]
                { new KeyValuePair<Guid, Guid>(group1, a.Object.Id), new KeyValuePair<Guid, Guid>(group2, c.Object.Id) });
            var order = ClosedOrder<IOrder>(a.Object, b.Object, c.Object);
            order.Setup(o => o.Combos).Returns(new[] { combo.Object });

            var items = new Order(order.Object).Items;

            // Items outside every combo come first, then the combo's items in the order of its
            // group pairs, so a, b, c becomes b, a, c; only combo lines get ComboInformation.
            Assert.Equal(new[] { "b", "a", "c" }, items.Select(i => i.Product.Name));
            Assert.Null(items[0].ComboInformation);
            var combos = items.Skip(1).Select(i => (i.ComboInformation.ComboId, i.ComboInformation.ComboSourceId, i.ComboInformation.GroupId));
            Assert.Equal(new[] { (comboId, sourceId, group1), (comboId, sourceId, group2) }, combos);
        }

        [Fact]
        public void ServiceCompoundAndModifierLinesTakeTheirOwnFields()
        {
            var service = Mocked<IOrderServiceItem>();
            service.Setup(s => s.PrintTime).Returns(DateTime.Now);
            service.Setup(s => s.Price).Returns(30m);
            service.Setup(s => s.TaxPercent).Returns(10m);
            // As adds IOrderCookingItem to the mock, so a comment can be read through it although
            // IOrderServiceItem does not extend it; Moq allows As only before Object is first
            // read.
            service.As<IOrderCookingItem>().Setup(s => s.Comment.Comment).Returns("hot");

            var component = Mocked<IOrderCompoundItemComponent>();
            component.Setup(x => x.Price).Returns(40m);
            component.Setup(x => x.TaxPercent).Returns(20m);
            // The compound line's price, tax and comment are expected from its primary component,
            // its amount 2 from the compound item itself.
            component.As<IOrderCookingItem>().Setup(x => x.Comment.Comment).Returns("thin");
            var compound = Mocked<IOrderCompoundItem>();
            compound.Setup(x => x.PrintTime).Returns(DateTime.Now);
            compound.Setup(x => x.Amount).Returns(2m);
            compound.Setup(x => x.PrimaryComponent).Returns(component.Object);

            var modifier = Mocked<IOrderModifierItem>();
            modifier.Setup(x => x.Amount).Returns(3m);
            modifier.Setup(x => x.Price).Returns(5m);
            modifier.Setup(x => x.TaxPercent).Returns(0m);
            modifier.As<IOrderCookingItem>().Setup(x => x.Comment.Comment).Returns("no salt");
            // IOrderModifierItem declares no PrintTime, so the print time is set through
            // IOrderCookingItem.
            modifier.As<IOrderCookingItem>().Setup(x => x.PrintTime).Returns(DateTime.Now);

            var lines = new IOrderRootItem[] { service.Object, compound.Object, modifier.Object }
                .Select(item => new OrderItem(item))
                .Select(line => (line.Type, line.Amount, line.Price, line.Tax, line.Comment, line.WhenPrinted > DateTime.MinValue));
            // A service line has no Amount member and is expected to count 1.
            Assert.Equal(new[]
            {
                ("Service", 1m, 30m, (decimal?)10m, "hot", true),
                ("Compound", 2m, 40m, (decimal?)20m, "thin", true),
                ("Modifier", 3m, 5m, (decimal?)0m, "no salt", true)
            }, lines);
        }

        [Fact]
        public void DeletedLinesAndModifiersCarryTheirDeletionMethod()
        {
            // The nested expression makes RemovalType a mock whose Name is waste.
            var deletion = Mock.Of<IDeletionMethod>(d => d.Comment == "spilt" && d.RemovalType.Name == "waste");
            var modifier = Mocked<IOrderModifierItem>();
            modifier.Setup(m => m.Deleted).Returns(true);
            modifier.Setup(m => m.DeletionMethod).Returns(deletion);
            var item = ProductItem("tea");
            item.Setup(i => i.Deleted).Returns(true);
            item.Setup(i => i.DeletionMethod).Returns(deletion);
            item.Setup(i => i.AssignedModifiers).Returns(new[] { modifier.Object });

            var line = new OrderItem(item.Object);
            var live = new OrderItem(ProductItem("live").Object);

            Assert.Equal("spilt", line.Deleted.DeletionMethod.Comment);
            Assert.Equal("waste", line.Modifiers.Single().Deleted.DeletionMethod.RemovalType.Name);
            // A line built from a live ProductItem must give null for both Deleted and Modifiers.
            Assert.Null(live.Deleted);
            Assert.Null(live.Modifiers);
        }

        [Fact]
        public void PostRequestIsFalseOnlyOn404()
        {
            // A mock log and an initialized ApiClient, so the posts do not depend on a front built
            // by another test.
            PluginContext.Log = Mock.Of<ILog>();
            ApiClient.Initialize();
            Settings.Default["ApiUrl"] = Remote.Prefix + "unknown/";
            Assert.False(ApiClient.PostRequest(new { }));
            // Back on the real prefix the post must succeed; the setting is left there for later
            // tests.
            Settings.Default["ApiUrl"] = Remote.Prefix;
            Assert.True(ApiClient.PostRequest(new { }));
        }
    }
}
