/*
 * Declares the Prism PubSubEvent types that the product module publishes and subscribes to through
 * the event aggregator. Each event's generic argument is the payload passed from publisher to
 * subscribers, and the events without one carry no data. The classes hold no logic, so a publisher
 * and its subscribers must agree on the payload's type and meaning.
 */
using System;
using System.Collections.Generic;
using Prism.Events;
using Product.Infrastructure.Enums;
using Product.Model.Product;
using Product.Model.Request;
using Product.Model.Response;
using Product.Model.Stock;
using MiveDor.Cashier.Dtos.LabelPrint;

namespace Product.Core.Events
{
    /// <summary>
    /// A PubSubEvent carries a single payload, so the label print list and an int travel together
    /// in one Tuple.
    /// </summary>
    public class PritingProductsEvent : PubSubEvent<Tuple<List<LabelPrintDto>,int>>
    {
    }

    /// <summary>
    /// 下载或更新成功事件
    /// </summary>
    public class DownLoadNotifyEvent : PubSubEvent<(bool IsSuccessed, int DownloadType)> { }   //false表示失败
    /// <summary>
    /// 从扫码枪或USB读取条码的时间
    /// </summary>
    public class ScanBarCodeEvent : PubSubEvent<string> { }

    /// <summary>
    /// 抽屉文案更改事件
    /// </summary>
    public class DetailViewChangeTextEvent : PubSubEvent<BusinessTypeEnum> { }

    /// <summary>
    /// Unlike the two record-detail events below, which carry a string, this one carries an
    /// InOutStockTotalInfo object.
    /// </summary>
    public class QueryInStockRecordsDetailEvent : PubSubEvent<InOutStockTotalInfo> { }
    public class QueryInCheckRecordsDetailEvent : PubSubEvent<string> { }
    public class QueryWasteRecordsDetailEvent : PubSubEvent<string> { }

    /// <summary>
    /// The payload is typed object, so subscribers must cast it to whatever the publisher sent.
    /// </summary>
    public class StockCheckPrintEvent : PubSubEvent<object> { }

    /// <summary>
    /// 更新导航条事件
    /// </summary>
    public class ProductNavEvent { }


    /// <summary>
    /// 更新产品列表事件
    /// </summary>
    public class RefreshProductListEvent : PubSubEvent<bool> { }

    /// <summary>
    /// 更新产品详情弹框事件
    /// </summary>
    public class RefreshScorllerEvent : PubSubEvent { }


    /// <summary>
    /// 商品盘点页面
    /// </summary>
    public class UpdateListSingleDataEvent : PubSubEvent<InvBatchExpireResp> { }


    /// <summary>
    /// 更新库存
    /// </summary>
    public class StockRefreshScorllerEvent : PubSubEvent<StockTitleEmun> { }

    /// <summary>
    /// 获取光标事件
    /// </summary>
    public class StockGetFocusEvent : PubSubEvent<StockTitleEmun> { }


    /// <summary>
    /// 更新拆装列表
    /// </summary>
    public class RefreshPackListEvent : PubSubEvent { }

    /// <summary>
    /// 刷新拆装数量
    /// </summary>
    public class RefrashPackCountEvent: PubSubEvent<int> { }

    /// <summary>
    /// 更新组合列表
    /// </summary>
    public class RefrashMultipleSpecListEvent : PubSubEvent { }

    /// <summary>
    /// 刷新组合数量
    /// </summary>
    public class RefrashMultipleSpecCountEvent : PubSubEvent<int> { }

}
