/*
 * Holds purchase-related on/off switches, four of which depend on a parent switch. The quantity
 * and price locks for receipt warehousing read as false whenever IsMustPurchaseReceiptWarehousing
 * is false. The two return locks read as false whenever IsPressPurchaseReceiptOrderReturn is
 * false. Setters store the value without checking the parent, so a lock set while its parent is
 * off comes back once the parent is turned on. Unlike the other models here, the class does not
 * derive from BaseModel and raises no change notification.
 */
namespace MiveDor.Cashier.Model
{
   public class PurchaseSetting
    {
        /// <summary>
        /// 完全入库
        /// </summary>
        public bool IsMustPurchaseReceiptWarehousing { get; set; }

        bool isMustPurchaseReceiptWarehousingQuantity=false;
        /// <summary>
        /// 数量不可修改
        /// </summary>
        public bool IsMustPurchaseReceiptWarehousingQuantity
        {
            get
            {
                // This branch runs only when the parent flag is false, so returning the parent
                // flag here yields false. For example, with the parent false and the field true
                // the getter reads false; after the parent becomes true, the same getter returns
                // true.
                if (IsMustPurchaseReceiptWarehousing==false)
                {
                    return IsMustPurchaseReceiptWarehousing;
                }
                return isMustPurchaseReceiptWarehousingQuantity;
            }

            set { isMustPurchaseReceiptWarehousingQuantity = value; }
        }

        bool isMustPurchaseReceiptWarehousingPrice=false;
        /// <summary>
        /// 价格不可修改
        /// </summary>
        public bool IsMustPurchaseReceiptWarehousingPrice {
            get
            {
                if (IsMustPurchaseReceiptWarehousing == false)
                {
                    return IsMustPurchaseReceiptWarehousing;
                }
                return isMustPurchaseReceiptWarehousingPrice;
            }

            set { isMustPurchaseReceiptWarehousingPrice = value; }
        }

        /// <summary>
        /// 采购退货
        /// </summary>
        public bool IsPressPurchaseReceiptOrderReturn { get; set; }

        /// <summary>
        /// This field is public, so reading it directly returns the stored value without the
        /// IsPressPurchaseReceiptOrderReturn gate that the property applies.
        /// </summary>
        public bool isPressPurchaseReceiptOrderReturnPrice=false;
        /// <summary>
        /// 采购退货价格不能修改
        /// </summary>
        public bool IsPressPurchaseReceiptOrderReturnPrice {
            get
            {
                if (IsPressPurchaseReceiptOrderReturn==false)
                {
                    return IsPressPurchaseReceiptOrderReturn;
                }
                return isPressPurchaseReceiptOrderReturnPrice;
            }

            set { isPressPurchaseReceiptOrderReturnPrice = value; }
        }

        public bool isPressPurchaseReceiptOrderReturnQuantity=false;
        /// <summary>
        /// 采购退货数量不能修改
        /// </summary>
        public bool IsPressPurchaseReceiptOrderReturnQuantity {

            get
            {
                if (IsPressPurchaseReceiptOrderReturn==false)
                {
                    return IsPressPurchaseReceiptOrderReturn;
                }
                return isPressPurchaseReceiptOrderReturnQuantity;
            }
            set { isPressPurchaseReceiptOrderReturnQuantity = value; }
        }

        /// <summary>
        /// 完全过期
        /// </summary>
        public bool IsProductShelfLifeGtZeroTips { get; set; }

        /// <summary>
        /// 采购订单审核生成费用
        /// </summary>
        public bool IsPurchaseReceiptAuditCreateAdjustPrice { get; set; }

        /// <summary>
        /// 采购指定供应商
        /// </summary>
        public bool PurchaseAppointSpplier { get; set; }
    }
}
