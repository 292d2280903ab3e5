/*
 * Drives the sell screen's cart, the OrderViewModel singleton, with goods seeded into the local
 * product store and looked up through ProductService the way scanning and typing do. Each test
 * starts a new order with Checkout.NewOrder, adds lines, and checks the quantities, amounts and
 * receivable total that the pricer recomputes after every change. The order view model, the
 * Pos.Instance data and the saved barcode settings are shared process state. For that reason the
 * constructor and Dispose clear orders and held orders, and Dispose also restores the till and
 * removes the saved barcode settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapster;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;
using ProductDb = Product.Data.Helper.DBHelper;

namespace MiveDor.Cashier.Tests.Sell
{
    /// <summary>
    /// Job 4: goods found in product.db through the program's product services the way the sell
    /// screen looks them up, and the cart of the sell screen (OrderViewModel over the order
    /// pricer): add, quantity, single discount, removal, held orders, scale labels, temporary goods.
    /// </summary>
    [Collection("Program")]
    public class SellTests : IDisposable
    {
        private const string Cola = "6901234567890";
        private const string Chips = "6909876543210";

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly ProductService _products = new ProductService();
        /// <summary>
        /// This is a single instance for the whole process, which is why leftovers are dropped at
        /// both the start and the end of every test.
        /// </summary>
        private readonly OrderViewModel _order = OrderViewModel.Instance;

        public SellTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            Checkout.ClearProducts();
            Checkout.PutProduct(101, 1101, Cola, "可口可乐", 3.5m, pinyin: "KKKL", subNo: "1001");
            Checkout.PutProduct(102, 1102, Chips, "乐事薯片", 8m, pinyin: "LSSP", subNo: "1002");
            // Drops any cart and held orders another test left behind, so counts such as
            // HangOrderCount start from zero.
            _order.DropOrder();
            _order.DeleteAllPosOrders();
        }

        public void Dispose()
        {
            _order.DropOrder();
            _order.DeleteAllPosOrders();
            Checkout.LoadTill();
            // Cleared so that one label test's barcode settings do not reach later tests.
            Pos.Instance.Data.BarCodeConfig = null;
            // Removes the settings saved by the barcode-settings test, so the next
            // LoadBarCodeConfig falls back to the defaults.
            new DictionaryService().DeleteByKey(nameof(BarCodeConfig));
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void Scanned_goods_fill_the_cart_and_quantity_discount_and_removal_reprice_it()
        {
            _order.StartWith(Checkout.NewOrder());

            _order.AddOrderItem(Scan(Cola), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            _order.AddOrderItem(Scan(Cola), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            _order.AddOrderItem(Scan(Chips), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);

            // the same goods scanned again add to their line
            var cart = _order.CurrentEntireOrder;
            // The two cola scans merge into one line of 2, giving a total of 2 × 3.5 + 8 = 15.
            Assert.Equal(new[] { 2m, 1m }, cart.OrderItems.Select(o => o.Quantity));
            Assert.Equal(15m, cart.ReceivableAmount);

            _order.ChangeQuantity(cart.OrderItems[0], 4, null);
            // With quantity 4 on the cola line, the total is 4 × 3.5 + 8 = 22.
            Assert.Equal(22m, _order.CurrentEntireOrder.ReceivableAmount);

            // the chips line selected, at 80% as SingleDiscountView hands on what was typed
            _order.SelectOrderItem(1);
            // 80 means 80% of the price: 8 × 0.8 = 6.4, so the total becomes 14 + 6.4 = 20.4.
            _order.ManualChangeItemDiscount(80, null);
            var chips = _order.CurrentEntireOrder.OrderItems.Single(o => o.Barcode == Chips);
            Assert.Equal(6.4m, chips.Price);
            Assert.Equal(6.4m, chips.Amount);
            Assert.Equal(20.4m, _order.CurrentEntireOrder.ReceivableAmount);

            // the cola line's price changed by hand (SingleChangePriceView)
            _order.SelectOrderItem(0);
            _order.ManualChangeItemPrice(3m, null);
            // The new price replaces 3.5 for all four units: 4 × 3 = 12, so the total is 12 + 6.4
            // = 18.4.
            Assert.Equal(12m, _order.CurrentEntireOrder.OrderItems[0].Amount);
            Assert.Equal(18.4m, _order.CurrentEntireOrder.ReceivableAmount);

            _order.DeleteOrderItem(chips, null);
            Assert.Equal(new[] { Cola }, _order.CurrentEntireOrder.OrderItems.Select(o => o.Barcode));
            Assert.Equal(12m, _order.CurrentEntireOrder.ReceivableAmount);

            // removing the last line ends the order
            _order.DeleteOrderItem(_order.CurrentEntireOrder.OrderItems[0], null);
            Assert.True(_order.IsEmptyOrder);
        }

        [Fact]
        public void A_member_pays_the_promotion_price_where_it_is_below_the_member_price()
        {
            // cola 3.50, 3.00 for members; a promotion of 8 折 on cola makes it 2.80
            Checkout.PutProduct(101, 1101, Cola, "可口可乐", 3.5m, pinyin: "KKKL", subNo: "1001", vipPrice: 3m);
            var data = Pos.Instance.Data;
            // This level prices members at the member price with rate 100, so without the
            // promotion a member would pay 3.
            data.AllMemberLevels = new List<PosMemberLevel>
            {
                new PosMemberLevel { ID = 51, Mlname = "金卡", Discountmode = ((int)MemberLevelPriceType.VipPrice).ToString(), Discountrate = 100 }
            };
            var item = new PromotionItem { Id = 91, PromotionId = 9, Mode = PromotionMode.DirectDiscount, Scope = ProductScope.Product, SpecId = 1101, ItemDiscount = 80 };
            data.AllPromotionSchemes = new List<PromotionScheme>
            {
                new PromotionScheme
                {
                    // The dates span yesterday to tomorrow and every weekday is enabled, so the
                    // promotion is active whenever the test runs.
                    PromotionId = 9, PromotionName = "可乐8折", Mode = PromotionMode.DirectDiscount, Scope = ProductScope.Product, MemberLevelALL = true,
                    PromotionStartDate = DateTime.Today.AddDays(-1), PromotionEndDate = DateTime.Today.AddDays(1), ConfirmDate = DateTime.Today,
                    PromotionWeekday = "{\"1\":true,\"2\":true,\"3\":true,\"4\":true,\"5\":true,\"6\":true,\"7\":true}",
                    AllItems = new List<PromotionItem> { item }, IncludedItems = new List<PromotionItem> { item }, ExcludedItems = new List<PromotionItem>()
                }
            };
            // Called after the member levels and promotions are assigned, so the pricer is
            // configured with them.
            _order.ConfigPricerData();

            _order.StartWith(Checkout.NewOrder());
            _order.AddOrderItem(Scan(Cola), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            _order.AddOrderItem(Scan(Chips), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            _order.ApplyOrderMember(new QueryMemberModel { id = 7001, memberNo = "M7001", mname = "王会员", memberLevelId = 51 });

            var cola = _order.CurrentEntireOrder.OrderItems.Single(o => o.Barcode == Cola);
            Assert.Equal(2.8m, cola.Price);
            // The promotion gives 3.5 × 0.8 = 2.8, which is below the member price of 3, so the
            // cola costs 2.8. The chips stay at 8, for a total of 10.8.
            Assert.Equal(10.8m, _order.CurrentEntireOrder.ReceivableAmount);
        }

        [Fact]
        public void Goods_are_found_by_barcode_self_code_extra_code_and_pinyin_initials()
        {
            Checkout.PutProduct(103, 1103, "6900000000003", "停售饮料", 5m, pinyin: "TSYL");
            // Setting PStatus 2 directly in product.db is what puts product 103 out of sale for
            // the lookups below.
            GlobalContainer.Resolve<ProductDb>().ExecuteNonQuery("UPDATE pos_product SET PStatus = 2 WHERE Id = 103");
            // An extra code row with DataStatus 1 links a second barcode to the cola's spec 1101.
            GlobalContainer.Resolve<ProductDb>().ExecuteNonQuery(
                "INSERT INTO pos_product_code (Id, ProductId, SpecId, BarCode, DataStatus) VALUES (1, 101, 1101, '6901111111111', 1)");

            // the exact look-up of an entered code (barcode, self code, extra code of the goods)
            Assert.Equal(Cola, Exact(Cola).Single().barCode);
            // 1001 is the self code passed as subNo when the cola was seeded.
            Assert.Equal(Cola, Exact("1001").Single().barCode);
            Assert.Equal(Cola, Exact("6901111111111").Single().barCode);
            // goods no longer on sale are not found
            Assert.Empty(Exact("6900000000003"));
            Assert.Empty(_products.GetProductModelsByBarcode("6900000000003", true, EnumShowMode.Pay, false));

            // the search as you type: pinyin initials, part of the name, the start of a barcode
            Assert.Equal(new[] { Cola }, Search("KKKL"));
            Assert.Equal(new[] { Chips }, Search("ls"));
            Assert.Equal(new[] { Chips }, Search("薯片"));
            // A barcode prefix matches both goods, and Search sorts the barcodes so the expected
            // order is fixed.
            Assert.Equal(new[] { Cola, Chips }, Search("690"));
        }

        [Fact]
        public void A_barcode_shared_by_two_specs_offers_both_and_the_chosen_spec_is_sold()
        {
            Checkout.PutProduct(104, 1104, "6900000000104", "矿泉水", 2m, specName: "550ml");
            Checkout.PutProduct(105, 1105, "6900000000104", "矿泉水", 3.5m, specName: "1.5L");

            var choices = _products.GetProductModelsByBarcode("6900000000104", true, EnumShowMode.Pay, false);
            // Two separate products share this barcode and both are offered. They are sorted by
            // price here because the lookup's own order is not what is checked.
            Assert.Equal(new[] { "550ml", "1.5L" }, choices.OrderBy(o => o.salePrice).Select(o => o.specName));

            _order.StartWith(Checkout.NewOrder());
            // The line takes the chosen spec's id and its price: 1 × 3.5.
            _order.AddOrderItem(choices.Single(o => o.specName == "1.5L"), 0, WeightStatus.Stable, OrderItemAddSource.Select);
            var line = _order.CurrentEntireOrder.OrderItems.Single();
            Assert.Equal(1105, line.SpecID);
            Assert.Equal(3.5m, line.Amount);
        }

        [Fact]
        public void The_specs_of_one_product_sharing_a_barcode_go_to_the_spec_chooser_and_the_chosen_one_is_sold()
        {
            Checkout.PutProduct(110, 1110, "6900000000110", "矿泉水", 2m, specName: "550ml");
            Checkout.PutProduct(110, 1111, "6900000000110", "矿泉水", 3.5m, specName: "1.5L");
            var specs = _products.GetProductModelsByBarcode("6900000000110", true, EnumShowMode.Pay, false);
            // Unlike the pair in the previous test, both specs here belong to product 110, which
            // IsMultiSpecProduct reports so that the spec chooser is used.
            Assert.True(ProductHelper.IsMultiSpecProduct(specs));

            // PayMentViewModel.AddProductByBarcode: the chooser starts on the first spec; the
            // cashier moves to the next one and takes it
            var chooser = new MultiSpecProductChooseViewModel { ProductName = specs[0].name, Products = specs.Adapt<List<SelectableProductModel>>() };
            chooser.SelectFirstItem();
            // Moving right from the first item selects the second spec, specs[1], which the
            // assertion below expects.
            chooser.MoveRightCommand.Execute(null);
            _order.StartWith(Checkout.NewOrder());
            _order.AddOrderItem(chooser.SelectedProduct, 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);

            var line = _order.CurrentEntireOrder.OrderItems.Single();
            Assert.Equal((specs[1].specId, specs[1].salePrice), (line.SpecID, line.Amount));
        }

        /// <summary>
        /// The cart's 挂单 button (PayMentViewModel.HangOrRecallOrder, which needs WPF) hangs the sale
        /// in hand, and with the cart empty opens 取单 (GetOrderView), whose pick recalls one.
        /// </summary>
        [Fact]
        public void A_held_order_is_kept_for_its_cashier_and_recalled_into_the_cart()
        {
            _order.StartWith(Checkout.NewOrder());
            _order.AddOrderItem(Scan(Cola), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            _order.AddOrderItem(Scan(Chips), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            // The order number is taken before holding, so the recalled order can be matched to it
            // later.
            var heldNo = _order.CurrentEntireOrder.OrderNo;

            _order.HangOrder();

            Assert.True(_order.IsEmptyOrder);
            Assert.Equal(1, _order.HangOrderCount);
            // kept in pos.db for this cashier and store
            var stored = new HangOrderService().GetCurrentUserHangOrders().Single();
            Assert.Equal(heldNo, stored.OrderNo);
            Assert.Equal(new[] { Cola, Chips }, stored.OrderItems.Select(o => o.Barcode));

            // a new sale, then the held order is recalled: the sale in hand is held in its place
            _order.StartWith(Checkout.NewOrder());
            _order.AddOrderItem(Scan(Chips), 0, WeightStatus.Stable, OrderItemAddSource.ScanBarcode);
            // Recalling while the cart holds the chips sale swaps the two: the held order (3.5 + 8
            // = 11.5) comes back with its number, and the chips sale of 8 becomes the only held
            // order.
            _order.CheckOutPosOrderItem(_order.HangOrders.Single());

            Assert.Equal(heldNo, _order.CurrentEntireOrder.OrderNo);
            Assert.Equal(11.5m, _order.CurrentEntireOrder.ReceivableAmount);
            Assert.Equal(new[] { 8m }, _order.HangOrders.Select(o => o.Receivableamount));
            // After the swap, the store also holds just one order for this cashier.
            Assert.Single(new HangOrderService().GetCurrentUserHangOrders());
        }

        [Fact]
        public void Scale_labels_are_read_into_weight_or_amount_of_the_weighed_goods()
        {
            // weighed goods whose scale code (PLU) is 12345, 10.00 a kilogram; the scale prints
            // 13-digit labels starting with "2" (the test sets the till's barcode settings where
            // the sell screen reads them)
            Checkout.PutProduct(106, 1106, "12345", "五花肉", 10m, unit: "kg", weightWay: 1);
            // BarCodeIdentification "2" marks codes starting with 2 as labels, and CODE_13_AMOUNT
            // reads the value part of the label as an amount.
            Pos.Instance.Data.BarCodeConfig = new BarCodeConfig { BarCodeIdentification = "2", BarCodeType = BarCodeType.CODE_13_AMOUNT };
            _order.StartWith(Checkout.NewOrder());

            // 2 0 12345 01234 8: an amount label of 12.34
            var amountLabel = "2012345012348";
            Assert.Equal(EnumAnalyzeCodeType.PackagedProduct, LocalBarcodeHelper.ResolveCodeType(amountLabel));
            // An amount of 12.34 at 10 a kilogram gives a quantity of 12.34 / 10 = 1.234 kg.
            AddLabel(amountLabel);

            // the same goods on a weight label of 0.500 kg
            Pos.Instance.Data.BarCodeConfig.BarCodeType = BarCodeType.CODE_13_WEIGHT;
            // Changing the type on the same settings object changes how the next label is read:
            // 00500 becomes 0.500 kg, and 0.5 × 10 = 5.
            AddLabel("2012345005007");

            var lines = _order.CurrentEntireOrder.OrderItems;
            Assert.Equal(new[] { 1.234m, 0.5m }, lines.Select(o => o.Quantity));
            Assert.Equal(new[] { 12.34m, 5m }, lines.Select(o => o.Amount));
            // Each line keeps its whole label as the packing code, and the two labels end up on
            // two lines of the same goods.
            Assert.Equal(new[] { amountLabel, "2012345005007" }, lines.Select(o => o.PackingCode));

            // a plain code of the same length is a barcode
            Assert.Equal(EnumAnalyzeCodeType.BarCode, LocalBarcodeHelper.ResolveCodeType("6912345012348"));
        }

        [Fact]
        public void A_17_digit_weight_and_amount_label_is_read_like_an_18_digit_one_without_its_check_digit()
        {
            Checkout.PutProduct(112, 1112, "34567", "牛腩", 10m, unit: "kg", weightWay: 1);
            Pos.Instance.Data.BarCodeConfig = new BarCodeConfig { BarCodeIdentification = "2", BarCodeType = BarCodeType.CODE_18_WEIGHT_AMOUNT };
            _order.StartWith(Checkout.NewOrder());

            // 2 0 34567 01234 01234: 1.234 kg for 12.34
            AddLabel("20345670123401234");

            var line = _order.CurrentEntireOrder.OrderItems.Single();
            // 1.234 kg at 10 a kilogram is 12.34, which matches the amount part of the label.
            Assert.Equal(1.234m, line.Quantity);
            Assert.Equal(12.34m, line.Amount);
        }

        [Fact]
        public void The_barcode_settings_loaded_after_login_decide_which_codes_are_scale_labels()
        {
            // weighed goods whose scale code (PLU) is 23456, 40.00 a kilogram
            Checkout.PutProduct(109, 1109, "23456", "牛肉", 40m, unit: "kg", weightWay: 1);
            _order.StartWith(Checkout.NewOrder());

            // none saved: the settings' own defaults, 13-digit amount labels starting with "7"
            Pos.Instance.LoadBarCodeConfig();
            var amountLabel = "7023456025009";
            Assert.Equal(EnumAnalyzeCodeType.PackagedProduct, LocalBarcodeHelper.ResolveCodeType(amountLabel));
            // An amount of 25.00 at 40 a kilogram gives 25 / 40 = 0.625 kg.
            AddLabel(amountLabel);

            // saved ones: weight labels starting with "2"; a "7" code is a barcode again
            new DictionaryService().SaveConfigJson(nameof(BarCodeConfig), new BarCodeConfig { BarCodeIdentification = "2", BarCodeType = BarCodeType.CODE_13_WEIGHT });
            Pos.Instance.LoadBarCodeConfig();
            Assert.Equal(EnumAnalyzeCodeType.BarCode, LocalBarcodeHelper.ResolveCodeType(amountLabel));
            // Read as a weight of 0.750 kg, costing 0.75 × 40 = 30.
            AddLabel("2023456007503");

            var lines = _order.CurrentEntireOrder.OrderItems;
            Assert.Equal(new[] { 0.625m, 0.75m }, lines.Select(o => o.Quantity));
            Assert.Equal(new[] { 25m, 30m }, lines.Select(o => o.Amount));
        }

        [Fact]
        public void Weighed_goods_are_sold_by_a_stable_weight_only()
        {
            Checkout.PutProduct(107, 1107, "6900000000107", "苹果", 6m, unit: "kg", weightWay: 1);
            var apple = Scan("6900000000107");
            _order.StartWith(Checkout.NewOrder());

            // An unstable weight is refused, and so is a zero weight even when it is stable. Both
            // throw ServiceException, and only the later valid add produces a line.
            Assert.Throws<ServiceException>(() => _order.AddOrderItem(apple, 0.8m, WeightStatus.Unstable));
            Assert.Throws<ServiceException>(() => _order.AddOrderItem(apple, 0, WeightStatus.Stable));
            _order.AddOrderItem(apple, 0.8m, WeightStatus.Stable);

            var line = _order.CurrentEntireOrder.OrderItems.Single();
            Assert.Equal(0.8m, line.Quantity);
            // 0.8 kg at 6 a kilogram: 0.8 × 6 = 4.8.
            Assert.Equal(4.8m, line.Amount);
        }

        [Fact]
        public void Temporary_goods_are_sold_at_the_price_entered_each_on_its_own_line()
        {
            // Seeded at price 0. The price the cashier enters is set on the model returned by the
            // lookup before adding it.
            Checkout.PutProduct(108, 1108, "999999", "临时商品", 0m);
            _order.StartWith(Checkout.NewOrder());

            foreach (var price in new[] { 12m, 3.5m })
            {
                // Each pass looks the product up again and sets its price on what comes back. Only
                // 999999 of the two codes is seeded, so Single holds.
                var temporary = _products.GetTemporaryProduct(new[] { "999999", "999998" }, true, EnumShowMode.Pay, false).Single();
                temporary.salePrice = price;
                _order.AddOrderItem(temporary, 0, WeightStatus.Stable);
            }

            var lines = _order.CurrentEntireOrder.OrderItems;
            Assert.Equal(new[] { 12m, 3.5m }, lines.Select(o => o.Amount));
            Assert.All(lines, o => Assert.True(o.IsNoBarCodeProduct));
            // Temporary goods are not merged into one line: two lines, 12 + 3.5 = 15.5.
            Assert.Equal(15.5m, _order.CurrentEntireOrder.ReceivableAmount);
        }

        /// <summary>
        /// Scanning helper: the barcode lookup must return exactly one model, or Single throws.
        /// </summary>
        private PosProductModelDto Scan(string barcode)
        {
            return _products.GetProductModelsByBarcode(barcode, true, EnumShowMode.Pay, false).Single();
        }

        /// <summary>
        /// The sell screen's exact code search, limited to goods on sale. It is used here with
        /// barcodes, self codes and extra codes.
        /// </summary>
        private System.Collections.Generic.List<PosProductModelDto> Exact(string code)
        {
            return _products.SearchProductModels(new ProductSearchParam { Keyword = code, OnlySalableStatus = true },
                ProductSortType.BarcodeAsc, true, EnumShowMode.Pay, false);
        }

        /// <summary>
        /// The same search in vague mode, returning barcodes sorted so the assertions do not depend
        /// on the search's own order.
        /// </summary>
        private string[] Search(string keyword)
        {
            return _products.SearchProductModels(new ProductSearchParam { Keyword = keyword, KeywordAccuracy = SearchAccuracy.Vague, OnlySalableStatus = true },
                ProductSortType.BarcodeAsc, true, EnumShowMode.Pay, false).Select(o => o.barCode).OrderBy(o => o).ToArray();
        }

        /// <summary>
        /// A scale label entered on the sell screen (PayMentViewModel.AddPackagedProduct).
        /// </summary>
        private void AddLabel(string code)
        {
            // The goods are found by the PLU cut out of the label. The label is then resolved into
            // weight or amount using the goods' weighing mode, price and unit.
            var product = _products.GetProductModelsByBarcode(LocalBarcodeHelper.ResolveBarcodeInPackagedCode(code), true, EnumShowMode.Pay, false).Single();
            var packagedCode = LocalBarcodeHelper.ResolvePackagedCode(code, product.WeightWayEnum, product.salePrice, product.puName);
            // The resolved packaged code goes with the line, and ScanPackingCode tells the order
            // that the line came from a label.
            _order.AddOrderItem(product, 0, WeightStatus.Stable, OrderItemAddSource.ScanPackingCode, packagedCode);
        }
    }
}
