/*
 * These tests cover product management against the local catalog that ProductCatalog seeds and the
 * goods data that the back end `_server` holds. xUnit builds a new class instance for every test.
 * So each test gets its own server and login, and starts with an empty catalog and a null
 * inventory cache. Dispose ends the session before it disposes the server. The list tests go
 * through Search, which builds the list screen's query and returns one page, with the match count
 * passed back through `out`. The other tests call the services resolved from GlobalContainer and
 * check both the local tables and the server's goods data. Membership in the "Program" collection
 * keeps these tests from running in parallel with the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Tests.Support;
using Product.Core.Interfaces;
using Product.Infrastructure.Enums;
using Product.Main.CommonHelper;
using Product.Model;
using Product.Model.Pack;
using SaasBackEnd;
using Xunit;
using CategoryVo = MiveDor.Cashier.Model.ProductCategoryVo;
using CategoryDelReq = MiveDor.Cashier.Model.ProductCategoryDelReq;

namespace MiveDor.Cashier.Tests.Products
{
    /// <summary>
    /// Job 11: product management (ProductMainModule's services over product.db, and the goods
    /// service of the back-end stand-in where they upload): the product list and its search, adding
    /// and editing a product as AddProductViewModel uploads it, categories as
    /// ClassificationViewModel adds them, packs.
    /// </summary>
    [Collection("Program")]
    public class ProductManagementTests : IDisposable
    {
        /// <summary>
        /// A new server is started for every test, because xUnit builds a new instance of this
        /// class for each test method.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        /// <summary>
        /// The services come from the shared global container, so every test in the collection uses
        /// the same registrations.
        /// </summary>
        private readonly IProductMainService _mainService = GlobalContainer.Resolve<IProductMainService>();
        private readonly IProductAdd _addService = GlobalContainer.Resolve<IProductAdd>();
        private readonly IProductCategoryService _categoryService = GlobalContainer.Resolve<IProductCategoryService>();

        public ProductManagementTests()
        {
            // The constructor cannot await, so it blocks on the login. The uploads in the tests
            // depend on the session this login opens.
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // The cache is reset along with the catalog rows, so each test starts only from the
            // rows it adds itself.
            Global.InventoryCache = null;
            ProductCatalog.Clear();
        }

        public void Dispose()
        {
            // The session is ended while the server is still running, and only then is the server
            // disposed.
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void The_product_list_searches_name_pinyin_and_barcodes_and_filters_by_shelf_and_category()
        {
            ProductCatalog.AddCategory(10, "饮料");
            ProductCatalog.AddCategory(11, "碳酸饮料", parentId: 10);
            ProductCatalog.AddCategory(20, "零食");
            ProductCatalog.AddUnit(1, "瓶");
            var now = DateTime.Now;
            // The create dates set the newest-first order: 薯片 (−1 min), 农夫山泉 (−2), 百事可乐 (−3), 可口可乐
            // (−4). Only category 11 is a second-level category under 10.
            ProductCatalog.AddProduct(1001, 2001, "可口可乐", "6901001", 3.5m, categoryId: 11, unitId: 1, pinYin: "KKKL", createDate: now.AddMinutes(-4));
            ProductCatalog.AddProduct(1002, 2002, "百事可乐", "6901002", 3m, categoryId: 11, unitId: 1, pinYin: "BSKL", createDate: now.AddMinutes(-3));
            ProductCatalog.AddProduct(1003, 2003, "农夫山泉", "6901003", 2m, categoryId: 10, pinYin: "NFSQ", createDate: now.AddMinutes(-2));
            ProductCatalog.AddProduct(1004, 2004, "薯片", "6901004", 6m, categoryId: 20, pinYin: "SP", createDate: now.AddMinutes(-1));
            // This is an extra barcode for product 1004, in addition to its main barcode 6901004.
            ProductCatalog.AddBarCode(5001, 1004, 2004, "2000001");
            // spStatus 0 leaves this product unshelved. It therefore drops out of the shelved
            // total of 4 and out of the "可乐" name search, and it is the only product in the
            // unshelved list.
            ProductCatalog.AddProduct(1005, 2005, "可乐糖", "6901005", 1m, categoryId: 20, pinYin: "KLT", spStatus: 0);

            // the shelved list, newest first, a page of 2 of 4
            var page = Search(null, pageSize: 2, pageIndex: 1, out var total);
            // The total counts every shelved match, not just the 2 rows on this page.
            Assert.Equal(4, total);
            Assert.Equal(new[] { "薯片", "农夫山泉" }, page.Select(p => p.PName));
            Assert.Equal(new[] { "百事可乐", "可口可乐" }, Search(null, pageSize: 2, pageIndex: 2, out _).Select(p => p.PName));

            // the name matches anywhere, the pinyin from its start, any barcode of the product
            Assert.Equal(Sorted("百事可乐", "可口可乐"), Sorted(Search("可乐", 20, 1, out total).Select(p => p.PName).ToArray()));
            // 可乐糖 also contains "可乐", but it is unshelved, so the total is 2.
            Assert.Equal(2, total);
            // "KK" only starts KKKL. BSKL contains "KL", not "KK", so it does not match.
            Assert.Equal(new[] { "可口可乐" }, Search("KK", 20, 1, out _).Select(p => p.PName));
            // The extra barcode finds the product. CodeString then holds only the extra barcode,
            // not the main one, 6901004.
            var crisps = Assert.Single(Search("2000001", 20, 1, out _));
            Assert.Equal("薯片", crisps.PName);
            Assert.Equal(new[] { "2000001" }, crisps.CodeString);
            var cola = Search("6901001", 20, 1, out _).Single();
            // The unit name is joined in from unit 1, and the spec id comes back as 2001.
            Assert.Equal(("瓶", 3.5m, 2001L), (cola.PuName, cola.SalePrice, cola.SpecId));

            // a first-level category lists its subcategories' products, a second-level one its own
            Assert.Equal(Sorted("百事可乐", "可口可乐"), Sorted(Search(null, 20, 1, out _, typeId: 10, level: 1).Select(p => p.PName).ToArray()));
            // At level 2, category 10 lists only products whose own category is 10. The 11
            // products, which level 1 included, are left out.
            Assert.Equal(new[] { "农夫山泉" }, Search(null, 20, 1, out _, typeId: 10, level: 2).Select(p => p.PName));

            // a label's products
            ProductCatalog.AddCategory(30, "新品", pcType: 1);
            // pcType 1 marks category 30 as a label. The relation row ties product 1004 and spec
            // 2004 to it.
            ProductCatalog.AddCategoryRelation(6001, 1004, 2004, 30);
            // The label id is passed as a string, unlike the numeric TypeId.
            Assert.Equal(new[] { "薯片" }, Search(null, 20, 1, out _, labelId: "30").Select(p => p.PName));

            // the unshelved list
            Assert.Equal(new[] { "可乐糖" }, Search(null, 20, 1, out total, status: ProductStatus.Unshelved).Select(p => p.PName));
            // The unshelved total counts only 可乐糖.
            Assert.Equal(1, total);
        }

        [Fact]
        public void A_later_page_of_the_product_list_still_counts_every_product()
        {
            ProductCatalog.AddProduct(1001, 2001, "可口可乐", "6901001", 3.5m);
            ProductCatalog.AddProduct(1002, 2002, "百事可乐", "6901002", 3m);
            ProductCatalog.AddProduct(1003, 2003, "农夫山泉", "6901003", 2m);

            // Three products in pages of 2 leave one row on page 2, yet the total is still 3.
            Assert.Single(Search(null, pageSize: 2, pageIndex: 2, out var total));
            Assert.Equal(3, total);
            // With pages of 1, page 2 of the two "可乐" matches holds one row, and the total stays
            // 2.
            Assert.Single(Search("可乐", pageSize: 1, pageIndex: 2, out total));
            Assert.Equal(2, total);
        }

        [Fact]
        public async Task Adding_and_editing_a_product_uploads_it_and_a_barcode_in_use_is_caught_and_refused()
        {
            // (the local copy, ProductAddService.SaveDb, can't run here: its signature names
            // ProductInfo, a model with a WPF-typed property)
            ProductCatalog.AddProduct(1001, 2001, "可口可乐", "6901001", 3.5m);
            // This gives product 1001 an extra barcode, so ExistBarCode can be checked on extra
            // barcodes as well as main ones.
            ProductCatalog.AddBarCode(5001, 1001, 2001, "2000001");
            ProductCatalog.AddProduct(1002, 2002, "已删除", "6901009", 1m);
            // pStatus 99 marks the product as deleted, so its barcode 6901009 counts as free.
            ProductCatalog.Execute("UPDATE pos_product SET pStatus=99 WHERE id=1002");
            // The back end also holds 1001. This is what lets the later add using 6901001 be
            // refused there.
            _server.Data.Goods.PutProduct(1001, 2001, "可口可乐", "6901001", 3.5m);

            // AddProductViewModel checks a barcode against the main and extra barcodes of the
            // products not deleted
            Assert.True(_addService.ExistBarCode("6901001"));
            Assert.True(_addService.ExistBarCode("2000001"));
            Assert.False(_addService.ExistBarCode("6901009"));
            Assert.False(_addService.ExistBarCode("6902001"));

            var product = new ProductAddAndEditModel
            {
                pName = "雪碧",
                barCodeList = new List<string> { "6902001", "6902002" },
                categoryId = 11,
                unitId = 1,
                salePrice = 3m,
                vipPrice = 2.8m,
                purPrice = 2m,
                invNum = 24,
                pStatus = 1,
                productTypeEnum = "COMMON",
                weightWay = "COMMON",
                tagList = new List<ProductTagVo> { new ProductTagVo { tagId = 30, tagName = "新品" } }
            };
            // The new product has two barcodes, category 11 and one tag. These give the two code
            // rows and two relation rows checked below.
            var added = await _addService.AddOrEditProduct(product, MivedorProductType.Common);

            Assert.True(added.Success, added.Message);
            var cloud = _server.Data.Goods.ProductByBarCode("6902002");
            // The stock is looked up by the spec id the back end assigned, and it must equal
            // invNum, 24.
            Assert.Equal(("雪碧", 3m, 24m), ((string)cloud["pName"], (decimal)cloud["salePrice"], _server.Data.Goods.StockOf((long)cloud["specId"])));
            // the keys SaveDb writes the local rows under: the product, its spec, one row a
            // barcode and a category or label
            var keys = added.ResponseData.ToLookup(k => k.tableName, k => long.Parse(k.dataId));
            // Each key list must hold exactly the back end's ids: one product and one spec.
            Assert.Equal((long)cloud["productId"], keys["pos_product"].Single());
            Assert.Equal((long)cloud["specId"], keys["pos_product_spec"].Single());
            Assert.Equal(2, keys["pos_product_code"].Count());
            // There are two relation rows, one for category 11 and one for tag 30.
            Assert.Equal(2, keys["product_category_relation"].Count());

            // an edit (a product id given) changes the back end's product
            product.productId = (long)cloud["productId"];
            // Setting the product and spec ids makes AddOrEditProduct treat this call as an edit.
            product.productSpecId = (long)cloud["specId"];
            product.pName = "雪碧 330ml";
            product.salePrice = 3.5m;
            // Dropping 6902002 from the list is expected to remove that barcode at the back end.
            product.barCodeList = new List<string> { "6902001" };
            var edited = await _addService.AddOrEditProduct(product, MivedorProductType.Common);
            Assert.True(edited.Success, edited.Message);
            // `cloud` is not fetched again, so the test expects the edit to update the same stored
            // product.
            Assert.Equal(("雪碧 330ml", 3.5m), ((string)cloud["pName"], (decimal)cloud["salePrice"]));
            // The barcode removed in the edit no longer finds any product.
            Assert.Null(_server.Data.Goods.ProductByBarCode("6902002"));

            // a barcode of another product is refused with the back end's message
            var copy = new ProductAddAndEditModel { pName = "假可乐", barCodeList = new List<string> { "6901001" }, salePrice = 1m, pStatus = 1 };
            // 6901001 already belongs to product 1001 at the back end.
            var refused = await _addService.AddOrEditProduct(copy, MivedorProductType.Common);
            Assert.False(refused.Success);
            Assert.Equal("条码6901001已存在", refused.Message);
            // A refused upload returns no keys, so no local rows would be written.
            Assert.Null(refused.ResponseData);
            // Only 1001 and 雪碧 exist at the back end, so the refused product was not created.
            Assert.Equal(2, _server.Data.Goods.Products.Count);
        }

        [Fact]
        public async Task Categories_are_added_at_the_back_end_then_locally_and_a_removed_one_drops_out()
        {
            // This is the service that uploads categories. `_categoryService` writes the matching
            // local rows.
            var categoryUpload = GlobalContainer.Resolve<ICategoryService>();

            // as ClassificationViewModel.AddType: first level, then a subcategory under it
            var top = await categoryUpload.AddCategory(new CategoryVo { PcName = "水果", ShowNumber = 6 });
            Assert.True(top.Success, top.Message);
            // The back end returns the new id in brackets, for example "[123]", which becomes
            // "123".
            var topId = top.Data.Replace("[", "").Replace("]", "");
            // The local top-level row takes its own id as its path, "0" as its parent and level 1.
            _categoryService.AddCategory(topId, "水果", 6, topId, "0", 1);
            // The subcategory is uploaded with its parent's id and level 2.
            var child = await categoryUpload.AddCategory(new CategoryVo { PcName = "苹果", ShowNumber = 1 }, topId, 2);
            Assert.True(child.Success, child.Message);
            var childId = child.Data.Replace("[", "").Replace("]", "");
            // The subcategory's path is its own id, a comma, then its parent's id.
            _categoryService.AddCategory(childId, "苹果", 1, childId + "," + topId, topId, 2);

            // Reusing a name at the first level is refused by the back end.
            var again = await categoryUpload.AddCategory(new CategoryVo { PcName = "水果", ShowNumber = 7 });
            Assert.False(again.Success);
            Assert.Equal("分类名称已存在", again.Message);

            var categories = _categoryService.GetAllCategoryItemsByTenanId(0).ToDictionary(c => c.PcName);
            Assert.Equal(Sorted("水果", "苹果"), Sorted(categories.Keys.ToArray()));
            // The top level's parent "0" reads back as 0, and its ShowNumber stays 6.
            Assert.Equal((1, 0L, 6), (categories["水果"].PcLevel, categories["水果"].ParentId, categories["水果"].ShowNumber));
            Assert.Equal((2, long.Parse(topId)), (categories["苹果"].PcLevel, categories["苹果"].ParentId));
            Assert.Equal(childId + "," + topId, _categoryService.GetCategoryById(long.Parse(childId)).CategoryPath);

            // a product of the subcategory is listed under the first level
            ProductCatalog.AddProduct(1001, 2001, "红富士", "2100001", 9.9m, categoryId: long.Parse(childId));
            // The product sits in the subcategory, yet it is listed under the top category at
            // level 1.
            Assert.Equal(new[] { "红富士" }, Search(null, 20, 1, out _, typeId: long.Parse(topId), level: 1).Select(p => p.PName));

            // as ClassificationViewModel.Update, ClassicalSortOrShowViewModel.SaveCategory and Deleted
            Assert.True((await categoryUpload.UpdateCategory(new ProductCategoryPutReq { Id = long.Parse(childId), PcName = "青苹果", ShowNumber = 1 })).Success);
            // The sort request sets both the show number and the data status of the top category
            // to 0.
            var sort = new ProductCategorySortReq { Level = new List<ProductCategorySortBean> { new ProductCategorySortBean { Id = long.Parse(topId), DataStatus = 0, ShowNumber = 0 } } };
            Assert.True((await categoryUpload.SortCategory(sort)).Success);
            var cloudTop = _server.Data.Goods.Categories.Single(c => (long)c["id"] == long.Parse(topId));
            // The back end stores showNumber as a decimal and dataStatus as an int.
            Assert.Equal((0m, 0), ((decimal)cloudTop["showNumber"], (int)cloudTop["dataStatus"]));
            Assert.True((await categoryUpload.DelectedCategory(new CategoryDelReq { Ids = new List<long> { long.Parse(childId) } })).Success);
            // A second delete of the same id returns the back end's not-found message.
            Assert.Equal("分类不存在", (await categoryUpload.DelectedCategory(new CategoryDelReq { Ids = new List<long> { long.Parse(childId) } })).Message);

            // a deleted category is kept with status 99 and no longer listed
            _categoryService.UpdateCategory(childId, "苹果", 1, 99);
            // The child row is kept with status 99, and the listing leaves it out.
            Assert.Equal(new[] { "水果" }, _categoryService.GetAllCategoryItemsByTenanId(0).Select(c => c.PcName));
        }

        [Fact]
        public void Moving_the_last_category_down_or_the_first_up_on_the_sort_screen_keeps_the_order()
        {
            // The show numbers 0 and 1 set the starting order: 水果, then 蔬菜.
            _categoryService.AddCategory("11", "水果", 0, "11", "0", 1);
            _categoryService.AddCategory("12", "蔬菜", 1, "12", "0", 1);
            // Only the category service is passed in. The other constructor parameters are null.
            var screen = new MiveDor.Cashier.Client.ViewModels.ClassicalSortOrShowViewModel(null, _categoryService, null, null);
            // Navigating to the screen loads ClassicalInfos from the local categories.
            screen.OnNavigatedTo(null);

            // Moving the last entry down and the first entry up are both at the edges, so neither
            // changes the order.
            screen.MoveDownCommand.Execute(screen.ClassicalInfos[1]);
            screen.MoveUpCommand.Execute(screen.ClassicalInfos[0]);
            Assert.Equal(new[] { "水果", "蔬菜" }, screen.ClassicalInfos.Select(c => c.Name));
        }

        [Fact]
        public void Subcategories_moved_on_the_sort_screen_and_left_unsaved_are_back_in_their_order_on_the_next_visit()
        {
            _categoryService.AddCategory("11", "水果", 0, "11", "0", 1);
            _categoryService.AddCategory("111", "苹果", 0, "11/111", "11", 2);
            _categoryService.AddCategory("112", "梨", 1, "11/112", "11", 2);
            var screen = new MiveDor.Cashier.Client.ViewModels.ClassicalSortOrShowViewModel(null, _categoryService, null, null);
            screen.OnNavigatedTo(null);
            // This loads the children of the category picked on the screen, here 水果.
            screen.ChildrenSortCommand.Execute();
            // This moves 梨 to the top but is never saved.
            screen.ChildTopCommand.Execute(screen.Children[1]);

            // 取消, then the screen again
            screen.OnNavigatedTo(null);
            // Navigating again reloads the children from the database, so the unsaved move is
            // gone.
            screen.ChildrenSortCommand.Execute();
            Assert.Equal(new[] { "苹果", "梨" }, screen.Children.Select(c => c.Name));
        }

        [Fact]
        public void The_add_screens_services_resolve_with_the_category_service_their_helper_creates_categories_through()
        {
            // the parameters of AddProductViewModel and FastAddProductViewModel that need no WPF;
            // AddTypeHelper adds a cloud product's unknown category (CategoryManagementService.AddCategory
            // names a WPF toast type, so it can't run here)
            Assert.IsType<CategoryManagementService>(GlobalContainer.Resolve<ICategoryManagementService>());
            // AddTypeHelper must resolve even though its AddCategory path cannot run here.
            Assert.NotNull(GlobalContainer.Resolve<AddTypeHelper>());
            // Each of these must resolve from the container that the add screens are built from.
            Assert.All(new[] { typeof(IProductAdd), typeof(IProductDetailInfoService), typeof(IProductService), typeof(IProductCategoryService) },
                t => Assert.NotNull(GlobalContainer.ContainerProvider.Resolve(t)));
        }

        [Fact]
        public void A_pack_links_a_box_to_its_units_and_deleting_it_unflags_both()
        {
            var packs = GlobalContainer.Resolve<IProductPackService>();
            ProductCatalog.AddUnit(1, "箱");
            ProductCatalog.AddUnit(2, "瓶");
            // The box product, stock 3, becomes the pack's master. The bottle, stock 10, becomes
            // its slave.
            ProductCatalog.AddProduct(1001, 2001, "可乐整箱", "6901100", 40m, unitId: 1, stock: 3);
            ProductCatalog.AddProduct(1002, 2002, "可乐", "6901001", 3.5m, unitId: 2, stock: 10);
            ProductCatalog.AddProduct(1003, 2003, "雪碧", "6902001", 3.5m, unitId: 2);

            var pack = new PackProductInfo { Id = 7001, MasterId = 1001, MasterSpecId = 2001, SlaveId = 1002, SlaveSpecId = 2002, SlaveNum = "12" };
            // A result above 0 is taken as the pack row being written.
            Assert.True(packs.AddPackInfo(pack) > 0);

            var listed = Assert.Single(packs.GetProductPack(out var total, 20, 1));
            Assert.Equal(1, total);
            // The names and units are joined in from the two products and their units. SlaveNum
            // stays the string "12".
            Assert.Equal(("可乐整箱", "箱", "可乐", "瓶", "12"), (listed.MasterName, listed.MasterUnit, listed.SlaveName, listed.SlaveUnit, listed.SlaveNum));
            // The master spec is flagged with packageType 2 and the slave spec with 1.
            Assert.Equal(2, ProductCatalog.Value<int>("SELECT packageType FROM pos_product_extra WHERE specId=2001"));
            Assert.Equal(1, ProductCatalog.Value<int>("SELECT packageType FROM pos_product_extra WHERE specId=2002"));

            // another unit product in the same box
            packs.EditPackInfo(new PackProductInfo { Id = 7001, MasterId = 1001, MasterSpecId = 2001, SlaveId = 1003, SlaveSpecId = 2003, SlaveNum = "6" }, 2001, 2002);
            // The edit passes the old master and slave spec ids, 2001 and 2002, so the old slave
            // can be unflagged.
            listed = Assert.Single(packs.GetProductPack(out _, 20, 1));
            Assert.Equal(("雪碧", "6"), (listed.SlaveName, listed.SlaveNum));
            // 2002 is no longer in a pack, so its flag is back to 0.
            Assert.Equal(0, ProductCatalog.Value<int>("SELECT packageType FROM pos_product_extra WHERE specId=2002"));

            // Deleting passes both spec ids, so the flags of both the master and the slave are
            // cleared.
            packs.DeletePackInfo(new PackProductInfo { Id = 7001, MasterSpecId = 2001, SlaveSpecId = 2003 });
            Assert.Empty(packs.GetProductPack(out total, 20, 1));
            Assert.Equal(0, total);
            // The master's flag is reset to 0 as well.
            Assert.Equal(0, ProductCatalog.Value<int>("SELECT packageType FROM pos_product_extra WHERE specId=2001"));
        }

        [Fact]
        public void A_multi_spec_group_links_a_spec_item_picked_by_its_product_id_to_that_product()
        {
            var packs = GlobalContainer.Resolve<IProductPackService>();
            ProductCatalog.AddProduct(1001, 2001, "可乐", "6901001", 3.5m);
            ProductCatalog.AddProduct(1002, 2002, "可乐大瓶", "6901002", 6m);
            var group = new MultiSpecProductInfo
            {
                MasterId = 1001,
                MasterSpecId = 2001,
                SlaveSpecIds = "2002",
                SlaveProductList = new System.Collections.ObjectModel.ObservableCollection<MiveDor.Cashier.Dtos.Product.SelectProductModelDto>
                {
                    new MiveDor.Cashier.Dtos.Product.SelectProductModelDto { ProductId = 1002, SpecId = 2002 }
                }
            };

            // The response ties contact row 8001 to slave product "1002", the ProductId of the
            // selected item.
            Assert.True(packs.AddMultiSpecInfo(group, new List<global::Product.Model.Response.PackRes.SpecCreateOrUpdateResp>
            {
                new global::Product.Model.Response.PackRes.SpecCreateOrUpdateResp { Id = "8001", SlaveId = "1002" }
            }) > 0);
            // The stored slaveId is that product id, 1002, not the spec id 2002.
            Assert.Equal(1002L, ProductCatalog.Value<long>("SELECT slaveId FROM pos_product_contact WHERE id=8001"));
        }

        /// <summary>
        /// This orders names by ordinal comparison, so result sets with no fixed order can be
        /// compared.
        /// </summary>
        private static string[] Sorted(params string[] names)
        {
            return names.OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The list's query as ProductListViewModel.RequestProducts makes it.
        /// </summary>
        private List<ProductListInfo> Search(string text, int pageSize, int pageIndex, out int total, long typeId = 0, int level = 1,
            ProductStatus status = ProductStatus.Shelved, string labelId = null)
        {
            // The sort is fixed at 0 and the default type at None, so only the arguments vary
            // between tests.
            return _mainService.SearchProductsPageing(pageSize, pageIndex, new ProductMainSearchParam
            {
                ProductStatus = status,
                LabelId = labelId,
                SortName = 0,
                TypeId = typeId,
                SearchText = text,
                CategoryLevel = level,
                PrudouctDefultType = PrudouctDefultType.None
            }, out total);
        }
    }
}
