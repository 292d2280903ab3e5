/*
 * Builds combo product groups for a set of parent spec ids. It fetches every contact row linking a
 * master spec to its slave specs, loads all child product models in a single batch, and then pairs
 * each contact with its child product. Parents that have no contacts are logged and left out of
 * the result. Contacts whose child product cannot be found are logged and skipped, so a parent can
 * appear with fewer children than it has contacts, or with none. The output follows the order of
 * the input ids, so a duplicated input id produces a duplicated group.
 */
using NLog;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using Product.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.Product
{
    /// <summary>
    /// 商品关联服务
    /// </summary>
    public class ProductContactService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly EntityBaseDAL<MiveDor.Cashier.Model.DbEntity.PosProductContact> _contactDal = new EntityBaseDAL<MiveDor.Cashier.Model.DbEntity.PosProductContact>
       ();
        /// <summary>
        /// Supplies the child product models, which are loaded once per call for all children
        /// together.
        /// </summary>
        private readonly ProductService _productService = new ProductService();

        /// <summary>
        /// 根据父商品规格ID列表，获取组合列表
        /// </summary>
        /// <param name="parentSpecIds"></param>
        /// <returns></returns>
        public List<ChildrenContactedProductDto> GetContactedProductsBySpecIds(IEnumerable<long> parentSpecIds)
        {
            var contactedProducts = new List<ChildrenContactedProductDto>();
            // Null or empty input returns an empty list without resolving any service.
            if (parentSpecIds.IsNullOrEmpty())
            {
                return contactedProducts;
            }
            var contactItems = GlobalContainer.Resolve<IProductDetailInfoService>().GetContactedProductsBySpecIds(parentSpecIds);
            // Child spec ids are gathered from every contact row, so a child shared by two parents
            // appears twice in this list.
            var childrenSpecIds = contactItems.Select(o => o.SlaveSpecId).ToList();
            // A single batch lookup avoids one query per child; the matching by spec id happens
            // below in memory.
            var childrenProducts = this._productService.GetProductModelsBySpecs(childrenSpecIds, EnumShowMode.Pay, false);
            foreach (var parentId in parentSpecIds)
            {
                // The contacts for this parent are those whose MasterSpecId equals the parent's
                // spec id.
                var childrenContacts = contactItems.FindAll(o => o.MasterSpecId == parentId);
                if (childrenContacts.IsNullOrEmpty())
                {
                    _logger.Warn($"组合商品数据异常，无法找到任何子商品,父商品specId={parentId}");
                    continue;
                }
                var contactedProductDtoList = new List<ContactedProductDto>();
                foreach (var childContact in childrenContacts)
                {
                    // Find takes the first product whose specId matches, so if there are duplicate
                    // models only one is used.
                    var childProduct = childrenProducts.Find(o => o.specId == childContact.SlaveSpecId);
                    if (childProduct == null)
                    {
                        _logger.Warn($"组合商品数据异常，子商品不存在，父商品specId={parentId}，子商品SpecId={childContact.SlaveSpecId}");
                        continue;
                    }
                    contactedProductDtoList.Add(new ContactedProductDto()
                    {
                        Contact = childContact,
                        Product = childProduct,
                    });
                }

                // Children can be empty here when every child product was missing, yet the group
                // is still added.
                contactedProducts.Add(new ChildrenContactedProductDto()
                {
                    ParentId = parentId,
                    Children = contactedProductDtoList,
                });
            }
            return contactedProducts;
        }
    }
}
