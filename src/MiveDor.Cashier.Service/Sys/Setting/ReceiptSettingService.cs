/*
 * Chooses the receipt template used for printing: a locally saved template, one derived from cloud
 * settings, or a built-in default. Local templates are stored as JSON under "TicketTeplate". When
 * read, they are merged onto the default row list so that they carry the current rows in the
 * current order. Cloud settings become a template by taking the default receipt and switching rows
 * by their fixed positions from ReceiptDefault.Build. GetReceiptSettingForUse ranks the sources in
 * this order: a local template flagged as default, then cloud, then any local template, then the
 * built-in default.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Common.Context;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Sys.Setting
{
    /// <summary>
    /// 小票模板
    /// </summary>
    public class ReceiptSettingService : SettingServiceBase
    {
        /// <summary>
        /// 获取本地小票设置
        /// </summary>
        /// <returns></returns>
        public PayTicket GetLocalReceiptSetting(bool withDefaultNotFound)
        {
            var model = DictionaryService.GetConfigModel<PayTicket>("TicketTeplate");
            if (model != null)
            {
                // Stored rows are keyed by TicketKeyType so that each default row can find its
                // saved counterpart.
                var dic = model.Contents.ToDictionaryUnique(o => o.TicketKeyType, o => o);
                var c = GetDefaultReceipt().Contents;
                var list = new List<ContentTemplate>();
                // Walks the default rows in order. A saved row with the same key replaces the
                // default row; otherwise the default row is kept. For example, a stored template
                // with no NormalAmount row gains the unchecked default one at the end, and saved
                // rows whose key is not in the default list are dropped.
                foreach (var item in c)
                {
                    if (dic.ContainsKey(item.TicketKeyType))
                    {
                        list.Add(dic[item.TicketKeyType]);
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                model.Contents = list;
            }
            else
            {
                // The default is returned only when requested. Otherwise a missing template
                // returns null, which GetReceiptSettingForUse uses to tell whether a local
                // template exists.
                if (withDefaultNotFound)
                {
                    model = GetDefaultReceipt();
                }
            }
            return model;
        }
        /// <summary>
        /// 保存本地的小票设置
        /// </summary>
        /// <param name="payTicket"></param>
        public void SaveLocalReceiptSetting(PayTicket payTicket) => DictionaryService.SaveConfigJson("TicketTeplate", payTicket);

        /// <summary>
        /// 获取在销售中使用的小票设置
        /// </summary>
        public PayTicket GetReceiptSettingForUse()
        {
            // Passing false makes a missing local template show up as null. The built-in default
            // always has IsDefaultTemplate = true, so with true it would win the first check and
            // the cloud path would never be reached.
            var localTemplate = GetLocalReceiptSetting(false);

            // A local template whose IsDefaultTemplate flag is set takes priority over cloud
            // settings.
            if (localTemplate?.IsDefaultTemplate == true)
            {
                if (_logger.IsDebugEnabled) _logger.Debug("由于勾选了默认模板，故使用本机小票设置");
                return localTemplate;
            }

            // Cloud settings are consulted only when the local template is absent or not flagged.
            var cloudTemplate = GetCloudReceiptSetting();

            //本地勾选使用云端模板 或者 本地从未设置过（包括原先设置的和不是第一次进入设置界面）
            if (cloudTemplate != null)
            {
                if (_logger.IsDebugEnabled)
                {
                    string reason = localTemplate == null ? "本机未设置过小票模板" : "本机小票模板未勾选为默认模板";
                    _logger.Debug($"{reason}，且后台设置过，故使用后台小票设置");
                }
                return cloudTemplate;
            }

            // Reached when the cloud has nothing: an unflagged local template still takes priority
            // over the built-in default.
            if (localTemplate != null)
            {
                if (_logger.IsDebugEnabled) _logger.Debug("本机已设置过小票模板，故使用本机小票设置。当前后台未设置");
                return localTemplate;
            }

            //本地云端设置均无：直接用默认设置
            if (_logger.IsDebugEnabled) _logger.Debug("本机与后台均未设置过小票模板，将使用默认设置");

            return GetDefaultReceipt();
        }

        /// <summary>
        /// 获取云端小票设置
        /// </summary>
        private PayTicket GetCloudReceiptSetting()
        {
            // Returns null when "sale_receipt_setting" is absent, which sends
            // GetReceiptSettingForUse on to the next source.
            var cloudSetting = CloudSettingService.GetConfigModel<Model.Sys.Setting.CloudSaleReceiptSetting>("sale_receipt_setting");
            if (cloudSetting == null) return null;

            var localTemplate = GetDefaultReceipt();
            // type 1 maps to 80 mm, 3 to the order layout, and any other value, including 0, to 58
            // mm. The Size_*_isChecked flags keep the values the default set.
            switch (cloudSetting.type)
            {
                case 1:
                    localTemplate.pageType = PagerType._80mmTicket;
                    break;
                case 3:
                    localTemplate.pageType = PagerType._Ordertype;
                    break;
                default:
                    localTemplate.pageType = PagerType._58mmTicket;
                    break;
            }
            localTemplate.WeightProductShowKG = cloudSetting.show_weight;
            // A logo is enabled only when its flag is on and its path is non-empty. Otherwise the
            // default's disabled logo and empty path remain.
            if (cloudSetting.show_head_logo && cloudSetting.logoPath.IsNotNullAndEmpty())
            {
                localTemplate.HeaderLogoChecked = true;
                localTemplate.HearderLogoPath = UserContextHelper.GetRemoteFileCacheWaiting(cloudSetting.logoPath);
            }

            if (cloudSetting.show_tail_logo && cloudSetting.qrCodePath.IsNotNullAndEmpty())
            {
                localTemplate.enderLogoChcked = true;
                localTemplate.EnderLogoPath = UserContextHelper.GetRemoteFileCacheWaiting(cloudSetting.qrCodePath);
            }

            // Contents are rebuilt by Build, and the index assignments below depend on its order.
            localTemplate.Contents = ReceiptDefault.Build(localTemplate);
            // 门店名称、单据类型 顶部配置参数对应默认FIGURE
            localTemplate.Contents[0].IsChecked = cloudSetting.top_shop_name;
            localTemplate.Contents[1].IsChecked = cloudSetting.top_order_type;
            localTemplate.Contents[2].IsChecked = cloudSetting.top_serial_num;
            // Zero or negative cloud values fall back to 1. For example, serialBit 0 gives
            // FlowPlace 1, while serialBit 4 keeps 4.
            localTemplate.FlowPlace = cloudSetting.serialBit > 0 ? cloudSetting.serialBit : 1;
            localTemplate.StartIndex = cloudSetting.serialStart > 0 ? cloudSetting.serialStart : 1;
            localTemplate.Contents[3].IsChecked = cloudSetting.top_order_no;
            localTemplate.Contents[4].IsChecked = cloudSetting.top_cashier;
            localTemplate.Contents[5].IsChecked = cloudSetting.top_sale_time;

            // 品名、货号 列中配置参数对应默认FIGURE
            localTemplate.Contents[6].IsChecked = cloudSetting.list_goods_name;
            localTemplate.Contents[7].IsChecked = cloudSetting.list_code;
            localTemplate.Contents[8].IsChecked = cloudSetting.list_origin_price;
            localTemplate.Contents[9].IsChecked = cloudSetting.list_quantity;
            localTemplate.Contents[10].IsChecked = cloudSetting.list_single_price;
            localTemplate.Contents[11].IsChecked = cloudSetting.list_total;

            // 共
            localTemplate.Contents[12].IsChecked = cloudSetting.bottom_receive_count;
            // 实付
            localTemplate.Contents[15].IsChecked = cloudSetting.bottom_receive;
            // 原价
            localTemplate.Contents[13].IsChecked = cloudSetting.bottom_origin_price;
            // 优惠
            localTemplate.Contents[14].IsChecked = cloudSetting.bottom_reduce;
            // 抹零
            localTemplate.Contents[16].IsChecked = cloudSetting.is_fraction_trimed_amount_enabled;

            // 支付方式
            localTemplate.Contents[17].IsChecked = cloudSetting.bottom_pay_detail;

            // 会员号
            localTemplate.Contents[18].IsChecked = cloudSetting.vip_no;
            // 会员本次积分
            localTemplate.Contents[19].IsChecked = cloudSetting.vip_current_point;
            // 会员剩余积分
            localTemplate.Contents[20].IsChecked = cloudSetting.vip_point;
            // 会员余额
            localTemplate.Contents[21].IsChecked = cloudSetting.vip_money;

            // 小票条码
            localTemplate.Contents[22].IsChecked = cloudSetting.show_ticket_no;

            //联系电话
            localTemplate.Contents[23].IsChecked = cloudSetting.bottom_phone;

            //备注
            localTemplate.Contents[24].IsChecked = cloudSetting.bottom_memo_info.IsNotNullAndEmpty();

            //牌号、营业员
            localTemplate.Contents[25].IsChecked = cloudSetting.show_table_no;
            // By the end of this block, every one of the 29 rows from 0 to 28 has had IsChecked
            // set from a cloud field.
            localTemplate.Contents[26].IsChecked = cloudSetting.top_assistant;

            //剩余优惠券
            localTemplate.Contents[27].IsChecked = cloudSetting.show_member_coupons;
            //正价金额
            localTemplate.Contents[28].IsChecked = cloudSetting.is_normal_price_amount_enabled;

            // The memo text is kept on the ticket itself. Row 24's check state above already
            // follows whether bottom_memo_info is non-empty.
            localTemplate.Memo = cloudSetting.bottom_memo_info;
            return localTemplate;
        }

        /// <summary>
        /// Returns a fresh instance on each call, so callers such as GetCloudReceiptSetting can
        /// change it freely. It uses 58 mm paper, FlowPlace and StartIndex 1, and no logos, and it
        /// is flagged as the default template.
        /// </summary>
        public PayTicket GetDefaultReceipt() => new PayTicket
        {
            FlowPlace = 1,
            StartIndex = 1,
            IsDefaultTemplate = true,
            pageType = PagerType._58mmTicket,
            Size_58_isChecked = true,
            Size_76_isChecked = false,
            Size_80_isChecked = false,
            BarCodeChecked = true,
            OrderNo = "38918239831923131",
            WeightProductShowKG = false,
            HeaderLogoChecked = false,
            HearderLogoPath = "",
            enderLogoChcked = false,
            EnderLogoPath = "",

            Contents = ReceiptDefault.Build(new PayTicket())
        };
    }
}
