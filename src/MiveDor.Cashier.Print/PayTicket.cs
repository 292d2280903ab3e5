/*
 * Turns one finished sale or refund order into the rows of a printed checkout receipt. InitData
 * reads the order and fills base.values with key/value entries: header fields, mall fee and
 * delivery data, an item table, receivable and promotion figures, payment lines and the remark. It
 * also changes weighed order items in place when jin pricing applies. BuildTemplateData later
 * rebuilds RowTemplateDatas from those values and the Contents settings, in printed order. The
 * AppendRow and AppendLeftRightRow helpers either check whether a content entry is ticked or
 * append unconditionally, and every helper drops rows whose value text is empty.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion.Activities;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Print.TicketTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Model;
namespace MiveDor.Cashier.Print;
/// <summary>
/// 结账单的打印模板
/// </summary>
public class PayTicket : TicketBase
{
	/// <summary>
	/// The 70/30 pair sizes member-coupon rows and the Percent/Percent2 of payment rows. The 50/50
	/// pair sizes left-right amount rows and the two payment columns.
	/// </summary>
	private const int DoubleColumnsLeftPercent = 70;

	private const int DoubleColumnsRightPercnet = 30;

	private const int ColumnPercent1 = 50;

	private const int ColumnPercent2 = 50;

	/// <summary>
	/// These four fields are set by InitData. BuildTemplateData reads them later for the
	/// normal-price row, the member coupon list and the reward coupons.
	/// </summary>
	private EntireOrder _entireOrder;

	private List<PosStoreInfo> _allStores;

	private List<MemberCouponItem> _usableMemberCoupons;

	private bool _isNormalPriceAmountEnabled;

	/// <summary>
	/// For mall orders, BuildTemplateData prints the order barcode only when this is not 0, 1 or 2.
	/// The default of 3 allows the barcode.
	/// </summary>
	public int MallOrderStatus { get; set; } = 3;


	/// <summary>
	/// Assigning OrderType here also sets base.Title through the property setter.
	/// </summary>
	public PayTicket()
	{
		base.TicketType = PrintTicketEnum.Normal;
		OrderType = "结账单";
	}

	private string _orderType;

	/// <summary>
	/// 订单类型：结账单、退款单等
	/// </summary>
	public string OrderType
	{
		get
		{
			return _orderType;
		}
		// Every assignment is mirrored into base.Title, so the title always matches the last order
		// type set.
		set
		{
			_orderType = value;
			base.Title = value;
		}
	}

	public bool BarCodeChecked { get; set; }

	public string OrderNo { get; set; }

	public bool Size_58_isChecked { get; set; }

	public bool Size_76_isChecked { get; set; }

	public bool Size_80_isChecked { get; set; }

	/// <summary>
	/// When this is above 1, BuildFlowNo shifts the printed serial by StartIndex - 1.
	/// </summary>
	public int StartIndex { get; set; }

	public MallOrderType MallOrderType { get; set; }

	/// <summary>
	/// When true, weighed items (Weightway not 0) get their unit name after the quantity and "元"
	/// after the unit price in the item table.
	/// </summary>
	public bool WeightProductShowKG { get; set; }

	/// <summary>
	/// Printed near the end as a plain row with no title. AppendRowCore skips it when empty.
	/// </summary>
	public string Memo { get; set; }

	public PayTicketItemContainer ItemContainer { get; private set; }

	/// <summary>
	/// ItemContainer is rebuilt from the new list every time the contents change.
	/// </summary>
	protected override void OnContentChanged(List<ContentTemplate> newContents)
	{
		ItemContainer = new PayTicketItemContainer(newContents);
	}

	/// <summary>
	/// All work runs inside one try block, and base.values is assigned only at the very end. If any
	/// step throws, the exception goes to ExceptionHandler and base.values keeps whatever it held
	/// before. The order items are changed in place, so the caller's EntireOrder sees the jin
	/// conversion.
	/// </summary>
	public void InitData(PrinterObject printerObject, EntireOrder orderModel, PosStoreInfo store, ProductShowInfo productShowInfo, bool testPrint, bool shouldShowJinPrice, List<PosStoreInfo> allStores, bool IsPracticeModel, List<MemberCouponItem> usableMemberCoupons, bool isNormalPriceAmountEnabled)
	{
		try
		{
			_entireOrder = orderModel;
			_allStores = allStores;
			_usableMemberCoupons = usableMemberCoupons;
			_isNormalPriceAmountEnabled = isNormalPriceAmountEnabled;
			List<VariableValueTemplate> variableValues = new List<VariableValueTemplate>();
			// Only ticked TitleContent entries produce header values. Unticked keys get no entry,
			// so AppendRowCore finds no value and prints nothing for them.
			List<ContentTemplate> titleContents = (from o in base.Contents
				where o.IsChecked && o.DataSource == DataSource.TitleContent
				select o).ToList();
			VariableValueTemplate titleValue = null;
			PosOrder info = orderModel.OrderInfo;
			// BuildTemplateData reads IsLoginMember to decide whether to print the member section.
			base.IsLoginMember = info.Ismember == 1;
			// When jin pricing is on and the order is not in practice mode, each Weightway 1 item
			// is converted in place: its three prices are halved and its quantities doubled.
			// Example: Price 20.00 with Quantity 1.5 becomes 10.00 with 3.000. IsJinPrice marks
			// the item so a second InitData call on the same order does not halve it again.
			// TotalQuantity is recomputed from the new parts.
			orderModel.OrderItems.ForEach(delegate(PosOrderItem o)
			{
				if (!IsPracticeModel && o.Weightway == 1 && shouldShowJinPrice && !o.IsJinPrice)
				{
					o.Price = PriceHelper.RoundPrice(o.Price / 2m);
					o.Saleprice = PriceHelper.RoundPrice(o.Saleprice / 2m);
					o.RawSalePrice = PriceHelper.RoundPrice(o.RawSalePrice / 2m);
					o.Quantity = PriceHelper.RoundQuantity(o.Quantity * 2m);
					o.Giftquantity = PriceHelper.RoundQuantity(o.Giftquantity * 2m);
					o.TotalQuantity = o.Quantity + o.Giftquantity;
					o.IsJinPrice = true;
				}
			});
			foreach (ContentTemplate item in titleContents)
			{
				// Each entry is keyed by the enum name so later lookups can match
				// TicketKeyType.ToString(). The Value can be a decimal or another type even though
				// DataType says String.
				titleValue = new VariableValueTemplate
				{
					DataType = DataType.String,
					Key = item.TicketKeyType.ToString()
				};
				switch (item.TicketKeyType)
				{
				case TicketKeyType.StoreName:
					titleValue.Value = Global.UserInfo.user_info.storeName;
					break;
				case TicketKeyType.OrderType:
					// The text depends on the order's own type, not on the OrderType property.
					titleValue.Value = ((info.OrderType == SaleOrderType.Refund) ? "退款单" : "结账单");
					break;
				case TicketKeyType.SerialNo:
					// Test prints always show serial "1".
					titleValue.Value = (testPrint ? "1" : info.SerialNo.ToString());
					break;
				case TicketKeyType.OperatorUser:
					titleValue.Value = "[" + info.Createuser + "]";
					break;
				case TicketKeyType.SalesmanUser:
					titleValue.Value = (string.IsNullOrEmpty(info.SalesmanNo) ? "" : ("[" + info.SalesmanNo + "]"));
					break;
				case TicketKeyType.OrderNo:
					titleValue.Value = info.Orderno;
					break;
				case TicketKeyType.SaleTime:
					titleValue.Value = info.Finishdate;
					break;
				case TicketKeyType.ClubCardNo:
					titleValue.Value = CommonMethods.MobileReplace(info.MemberIdentity);
					break;
				case TicketKeyType.AddedIntegral:
					titleValue.Value = info.Addpoint;
					break;
				case TicketKeyType.TotalScore:
					titleValue.Value = info.Aftpoint;
					break;
				// Both keys show the same Aftamount value.
				case TicketKeyType.RenewalAmount:
				case TicketKeyType.Eelectricity:
					titleValue.Value = info.Aftamount;
					break;
				case TicketKeyType.StoreMobile:
					titleValue.Value = ((store == null) ? "" : store.Mobile);
					break;
				case TicketKeyType.TotalProductCount:
					titleValue.Value = info.Totalquantity;
					break;
				case TicketKeyType.ActualTotalAmount:
					titleValue.Value = info.Receivedamount;
					break;
				case TicketKeyType.ReceivableAmount:
					titleValue.Value = info.Amount;
					break;
				case TicketKeyType.Promotion:
					// Sign handling: a positive discount prints "-x", zero prints the decimal 0,
					// and a negative discount prints "+|x|" (e.g. -3 becomes "+3"). The Promotion
					// value is replaced further down in any case.
					if (info.Discountamount > decimal.Zero)
					{
						titleValue.Value = $"-{info.Discountamount}";
					}
					else if (info.Discountamount == decimal.Zero)
					{
						titleValue.Value = info.Discountamount;
					}
					else
					{
						titleValue.Value = $"+{Math.Abs(info.Discountamount)}";
					}
					break;
				case TicketKeyType.OrderBarcode:
					titleValue.Value = info.Orderno;
					break;
				case TicketKeyType.QueueNumber:
					titleValue.Value = info.QueueNumber;
					break;
				// continue skips the Add, so PayOrderNo never gets an entry. Keys that match no
				// case are still added, with a null Value.
				case TicketKeyType.PayOrderNo:
					continue;
				}
				variableValues.Add(titleValue);
			}
			// Coupon, delivery, contact and real-payment entries exist only for mall orders.
			if (info.Ordersource == OrderSource.Mall)
			{
				BuildMallOrderSpecificFeeAndDeliveryData(variableValues, orderModel, info);
			}
			// Lines with Producttype 4 or 6 are left out of both the printed table and
			// originalAmount.
			List<PosOrderItem> printedItems = orderModel.OrderItems.Where((PosOrderItem o) => o.Producttype != 4 && o.Producttype != 6).ToList();
			// itemTable is null when no OrderItemContent entry is ticked. In that case
			// originalAmount is zero.
			var (itemTable, originalAmount) = BuildOrderItems(printerObject, printedItems, productShowInfo, shouldShowJinPrice);
			variableValues.AddIfNotNull(itemTable);
			decimal receivableAmount = 0m;
			string promotionText = "0";
			// With no table, receivable falls back to the order Amount. A positive discount prints
			// as "-discount"; otherwise the else-if branch always runs and promotionText stays
			// "0".
			if (itemTable == null)
			{
				receivableAmount = info.Amount;
				if (info.Discountamount > decimal.Zero)
				{
					promotionText = $"-{info.Discountamount}";
				}
				else if (info.Discountamount <= decimal.Zero)
				{
					promotionText = "0";
				}
			}
			else
			{
				// With an item table, receivable is the sum of Max(Price, Saleprice) x
				// TotalQuantity per line. Promotion is its excess over the received amount.
				// Example: 105.00 original and 98.50 received gives "-6.50". When the difference
				// is not positive, promotionText stays "0".
				receivableAmount = originalAmount;
				if (receivableAmount - info.Receivedamount > decimal.Zero)
				{
					promotionText = $"-{receivableAmount - info.Receivedamount}";
				}
			}
			// These overwrite any ReceivableAmount or Promotion value set in the loop above, so
			// the printed figures always come from receivableAmount and promotionText.
			VariableValueTemplate receivableValue = variableValues.Where((VariableValueTemplate x) => x.Key == TicketKeyType.ReceivableAmount.ToString()).FirstOrDefault();
			VariableValueTemplate promotionValue = variableValues.Where((VariableValueTemplate x) => x.Key == TicketKeyType.Promotion.ToString()).FirstOrDefault();
			// Both keys are created when missing, so later GetFormattedValue lookups always find
			// ReceivableAmount and Promotion.
			if (receivableValue == null)
			{
				VariableValueTemplate newReceivableValue = new VariableValueTemplate
				{
					DataType = DataType.String,
					Key = TicketKeyType.ReceivableAmount.ToString(),
					Value = receivableAmount
				};
				variableValues.Add(newReceivableValue);
			}
			else
			{
				receivableValue.Value = receivableAmount;
			}
			if (promotionValue == null)
			{
				VariableValueTemplate newPromotionValue = new VariableValueTemplate
				{
					DataType = DataType.String,
					Key = TicketKeyType.Promotion.ToString(),
					Value = promotionText
				};
				variableValues.Add(newPromotionValue);
			}
			else
			{
				promotionValue.Value = promotionText;
			}
			// Payment lines are added after receivable and promotion. BuildTemplateData reads them
			// by key and List data type.
			BuildPayments(variableValues, orderModel, info);
			// Without a remark there is no OrderComment entry, so the comment row prints nothing.
			if (info.Remark.IsNotNullAndEmpty())
			{
				VariableValueTemplate commentValue = new VariableValueTemplate
				{
					DataType = DataType.String,
					Key = TicketKeyType.OrderComment.ToString(),
					Value = info.Remark
				};
				variableValues.Add(commentValue);
			}
			// The values are published only after every step above has succeeded.
			base.values = variableValues;
		}
		catch (Exception ex)
		{
			ExceptionHandler.Handle(ex, "构建打印数据出错");
		}
	}

	/// <summary>
	/// Starts from an empty row list on each call, so the append order below is the printed order.
	/// It reads base.values and _entireOrder, both filled by InitData.
	/// </summary>
	public override void BuildTemplateData()
	{
		base.RowTemplateDatas = new List<RowTemplate>();
		RowTemplate rowTemplate = null;
		// The header logo is followed by a blank line, and only when a path is set.
		if (base.HeaderLogoChecked && !string.IsNullOrEmpty(base.HearderLogoPath))
		{
			rowTemplate = BuildLogo("票头图片", base.HearderLogoPath);
			base.RowTemplateDatas.Add(rowTemplate);
			rowTemplate = BuildEmpty1LineTemplate();
			base.RowTemplateDatas.Add(rowTemplate);
		}
		AppendRow(TicketKeyType.StoreName, null, FontStyle.Large, AlignStyle.Center);
		// This row's text comes from GetTitle instead of the stored OrderType value.
		AppendRow(TicketKeyType.OrderType, GetTitle, FontStyle.Large, AlignStyle.Center);
		rowTemplate = BuildEmpty1LineTemplate();
		base.RowTemplateDatas.Add(rowTemplate);
		rowTemplate = BuildLine();
		base.RowTemplateDatas.Add(rowTemplate);
		// The serial row goes through BuildFlowNo so that StartIndex offsetting and FlowPlace zero
		// padding apply.
		ContentTemplate contentTemplate = base.Contents.FirstOrDefault((ContentTemplate o) => o.TicketKeyType == TicketKeyType.SerialNo);
		if (contentTemplate != null && contentTemplate.IsChecked)
		{
			VariableValueTemplate serialNoValue = base.values.FirstOrDefault((VariableValueTemplate o) => o.Key == TicketKeyType.SerialNo.ToString());
			rowTemplate = BuildFlowNo(serialNoValue.Value.ToStringEx());
			if (rowTemplate != null)
			{
				base.RowTemplateDatas.Add(rowTemplate);
			}
		}
		AppendRow(TicketKeyType.QueueNumber, null, FontStyle.Large, AlignStyle.Left);
		AppendRow(TicketKeyType.OrderNo, null, FontStyle.Medium, AlignStyle.Left);
		AppendRow(TicketKeyType.OperatorUser, null, FontStyle.Medium, AlignStyle.Left);
		AppendRow(TicketKeyType.SalesmanUser, null, FontStyle.Medium, AlignStyle.Left);
		AppendRow(TicketKeyType.SaleTime, null, FontStyle.Medium, AlignStyle.Left);
		// Mall rows are appended whether ticked or not, but AppendRowCore still drops any with
		// empty values. DeliveryTime gets an empty title because its value already carries its own
		// label.
		if (base.OrderSource == OrderSource.Mall)
		{
			AppendRowAlways(TicketKeyType.DeliveryTime, "", null, FontStyle.Medium, AlignStyle.Left);
			AppendRowAlways(TicketKeyType.ReceiptWay, "提货方式");
		}
		rowTemplate = BuildLine();
		base.RowTemplateDatas.Add(rowTemplate);
		// The table and the separator after it are added only when InitData built an item table.
		rowTemplate = BuildOrderItems();
		if (rowTemplate != null)
		{
			base.RowTemplateDatas.Add(rowTemplate);
			rowTemplate = BuildLine();
			base.RowTemplateDatas.Add(rowTemplate);
		}
		contentTemplate = base.Contents.FirstOrDefault((ContentTemplate o) => o.TicketKeyType == TicketKeyType.TotalProductCount);
		if (contentTemplate != null && contentTemplate.IsChecked)
		{
			VariableValueTemplate productCountValue = base.values.FirstOrDefault((VariableValueTemplate o) => o.Key == TicketKeyType.TotalProductCount.ToString());
			string productCount = productCountValue?.Value.ToStringEx();
			// If the count value is missing, the row still prints with an empty count.
			AppendRowDirect("共" + productCount + "件商品");
		}
		contentTemplate = base.Contents.FirstOrDefault((ContentTemplate o) => o.TicketKeyType == TicketKeyType.ReceivableAmount);
		if (contentTemplate != null && contentTemplate.IsChecked)
		{
			AppendLeftRightRow(TicketKeyType.ReceivableAmount);
		}
		// Points orders print no promotion row. For other orders, AppendLeftRightRowAlways also
		// drops the row when the text is exactly "0".
		if (MallOrderType != MallOrderType.Integral)
		{
			AppendLeftRightRow(TicketKeyType.Promotion);
		}
		// The received total is printed only for non-mall, non-points orders.
		if (base.OrderSource != OrderSource.Mall && MallOrderType != MallOrderType.Integral)
		{
			AppendLeftRightRow(TicketKeyType.ActualTotalAmount);
		}
		// The normal-price total is computed lazily through the provider, from all order items,
		// and only for POS orders with the feature enabled.
		if (base.OrderSource == OrderSource.PosOrder && _isNormalPriceAmountEnabled)
		{
			decimal normalAmount = default(decimal);
			AppendLeftRightRow(TicketKeyType.NormalPriceAmount, delegate
			{
				normalAmount = SaleOrderHelper.ComputeNormalPriceAmount(_entireOrder.OrderItems);
				return normalAmount.ToString();
			});
		}
		// These mall rows print whether or not they are ticked. The final total label depends on
		// whether the order is a points order.
		if (base.OrderSource == OrderSource.Mall)
		{
			if (MallOrderType != MallOrderType.Integral)
			{
				AppendLeftRightRowAlways(TicketKeyType.CouponKdk, "优惠券抵扣");
			}
			AppendLeftRightRowAlways(TicketKeyType.Deliver, "配送费");
			if (MallOrderType == MallOrderType.Integral)
			{
				AppendLeftRightRowAlways(TicketKeyType.OperatorScore, "支付积分");
				AppendLeftRightRowAlways(TicketKeyType.AmountPayment, "支付金额");
			}
			string title = ((MallOrderType != MallOrderType.Integral) ? "本单实付金额：" : "本单合计：");
			AppendLeftRightRowAlways(TicketKeyType.SingularRealPayment, title);
		}
		if (MallOrderType != MallOrderType.Integral)
		{
			rowTemplate = BuildLine();
			base.RowTemplateDatas.Add(rowTemplate);
			// Each "name：amount" string from BuildPayments becomes one two-column row via
			// BuildPayList.
			contentTemplate = base.Contents.FirstOrDefault((ContentTemplate o) => o.TicketKeyType == TicketKeyType.PaymentDetail);
			if (contentTemplate != null && contentTemplate.IsChecked)
			{
				AppendRowDirect("付款方式");
				foreach (string item in ((base.values.FirstOrDefault((VariableValueTemplate o) => o.Key == TicketKeyType.PaymentDetail.ToString() && o.DataType == DataType.List)?.Value) as List<string>))
				{
					rowTemplate = BuildPayList(item);
					if (rowTemplate != null)
					{
						base.RowTemplateDatas.Add(rowTemplate);
					}
				}
			}
		}
		base.RowTemplateDatas.AddIfNotNull(BuildLine());
		// The member section appears only for logged-in members on non-mall orders. Usable coupons
		// follow after its separator.
		if (base.IsLoginMember && base.OrderSource != OrderSource.Mall)
		{
			AppendLeftRightRow(TicketKeyType.ClubCardNo);
			AppendLeftRightRow(TicketKeyType.AddedIntegral);
			AppendLeftRightRow(TicketKeyType.TotalScore);
			AppendLeftRightRow(TicketKeyType.Eelectricity);
			rowTemplate = BuildLine();
			base.RowTemplateDatas.Add(rowTemplate);
			PrintMemberCouponsOnDemand();
		}
		if (base.OrderSource == OrderSource.Mall)
		{
			AppendRowAlways(TicketKeyType.CutOriension, "姓名");
			AppendRowAlways(TicketKeyType.ContactMobile, "电话");
			AppendRowAlways(TicketKeyType.ConsigneeDetailAddress, "地址");
		}
		// Non-mall orders can always print the barcode. Mall orders can only when MallOrderStatus
		// is outside 0–2. Either way the OrderBarcode content must be ticked, and the barcode
		// encodes the order number.
		if (base.OrderSource != OrderSource.Mall || (base.OrderSource == OrderSource.Mall && MallOrderStatus != 0 && MallOrderStatus != 1 && MallOrderStatus != 2))
		{
			if (ShouldItemPrint(TicketKeyType.OrderBarcode, out var _))
			{
				string orderBarcode = base.values.Find((VariableValueTemplate o) => o.Key == TicketKeyType.OrderBarcode.ToString())?.Value.ToStringEx();
				RowTemplate barcodeRow = BuildBarcode(orderBarcode);
				base.RowTemplateDatas.AddIfNotNull(barcodeRow);
			}
		}
		AppendRow(TicketKeyType.StoreMobile);
		// This is attempted every time, but it yields a row only when InitData stored a remark.
		AppendRowAlways(TicketKeyType.OrderComment, "备注", null, FontStyle.Large);
		AppendRowDirect(Memo);
		// BuildLogo ignores its first argument, so only the path matters here.
		if (base.enderLogoChcked && !string.IsNullOrEmpty(base.EnderLogoPath))
		{
			rowTemplate = BuildLogo(base.EnderLogoPath, base.EnderLogoPath);
			base.RowTemplateDatas.Add(rowTemplate);
			rowTemplate = BuildEmpty1LineTemplate();
			base.RowTemplateDatas.Add(rowTemplate);
		}
		// Reward coupons are appended last, after the footer logo.
		RewardAndPrintCouponsOnDemand();
	}

	/// <summary>
	/// The row is skipped unless the key's content entry is ticked. Its left title is that entry's
	/// Prefix.
	/// </summary>
	private void AppendLeftRightRow(TicketKeyType itemKey, Func<string> valueProvider = null)
	{
		if (ShouldItemPrint(itemKey, out var contentTemplate))
		{
			string title = contentTemplate.Prefix;
			AppendLeftRightRowAlways(itemKey, title, valueProvider);
		}
	}

	/// <summary>
	/// Makes no ticked check. Apart from the "0" Promotion case, a row is added even when the text
	/// is empty, leaving a blank right column. Both columns take 50%.
	/// </summary>
	private void AppendLeftRightRowAlways(TicketKeyType itemKey, string title, Func<string> valueProvider = null)
	{
		string text = GetFormattedValue(itemKey, valueProvider);
		if (TicketKeyType.Promotion == itemKey && text == "0")
		{
			return;
		}
		RowTemplate rowTemplate = BuildRowLeftRight(new ColumnTemplate
		{
			Percent = ColumnPercent1,
			Content = title
		}, new ColumnTemplate
		{
			Percent = ColumnPercent2,
			Content = text
		});
		base.RowTemplateDatas.Add(rowTemplate);
	}

	/// <summary>
	/// 获取某条项目的格式化值，
	/// 也可以由valueProvider参数指定
	/// </summary>
	private string GetFormattedValue(TicketKeyType itemKey, Func<string> valueProvider)
	{
		// A provider wins over the stored value. Stored decimals are rounded through
		// PriceHelper.RoundAmount, other values use ToStringEx, and a missing key gives "".
		// Because promotionText is stored as a string, the "0" check in the caller compares the
		// literal text.
		string text;
		if (valueProvider != null)
		{
			text = valueProvider();
		}
		else
		{
			VariableValueTemplate variableValueTemplate = base.values.Find((VariableValueTemplate o) => o.Key == itemKey.ToString());
			if (variableValueTemplate != null)
			{
				if (variableValueTemplate.Value is decimal amount)
				{
					text = PriceHelper.RoundAmount(amount).ToString();
				}
				else
				{
					text = variableValueTemplate.Value.ToStringEx();
				}
			}
			else
			{
				text = "";
			}
		}
		return text;
	}

	/// <summary>
	/// 追加项目打印行。 会自动检查该行是否需要打印
	/// 默认标题为打印内容里记录的
	/// </summary>
	private void AppendRow(TicketKeyType itemKey, Func<string> valueProvider = null, FontStyle fontStyle = FontStyle.Medium, AlignStyle alignStyle = AlignStyle.Left)
	{
		// When the key is not ticked, nothing is appended and the provider is never called.
		if (ShouldItemPrint(itemKey, out var contentTemplate))
		{
			string title = contentTemplate.Prefix;
			AppendRowCore(itemKey, title, valueProvider, fontStyle, alignStyle);
		}
	}

	private void AppendRowAlways(TicketKeyType itemKey, string title, Func<string> valueProvider = null, FontStyle fontStyle = FontStyle.Medium, AlignStyle alignStyle = AlignStyle.Left)
	{
		AppendRowCore(itemKey, title, valueProvider, fontStyle, alignStyle);
	}

	private void AppendRowCore(TicketKeyType itemKey, string title, Func<string> valueProvider, FontStyle fontStyle, AlignStyle alignStyle)
	{
		// A provider, when given, is used instead of the stored value. A missing key yields null
		// text, which the next check treats as empty.
		string valueText = ((valueProvider != null) ? valueProvider() : base.values.Find((VariableValueTemplate o) => o.Key == itemKey.ToString())?.Value.ToStringEx());
		if (!valueText.IsNullOrEmpty())
		{
			// Any trailing ASCII or full-width colons are trimmed and one full-width colon is
			// appended. Example: "备注:" with "abc" gives "备注：abc". An empty title leaves only the
			// value.
			string rowText = (title.IsNotNullAndEmpty() ? (title.TrimEnd('：', ':') + "：") : null) + valueText;
			AppendRowCore(itemKey, rowText, fontStyle, alignStyle);
		}
	}

	/// <summary>
	/// 追加项目打印行。
	/// </summary>
	private void AppendRowCore(TicketKeyType itemKey, string text, FontStyle fontStyle, AlignStyle alignStyle)
	{
		// Empty text adds no row, so callers can pass values unchecked.
		if (!text.IsNullOrEmpty())
		{
			RowTemplate row = new RowTemplate
			{
				ControlType = ControlType.LabelText,
				AlignStyle = alignStyle,
				FontStyle = fontStyle,
				Key = itemKey,
				LineStyle = LineStyle.Normal,
				Content = text
			};
			base.RowTemplateDatas.Add(row);
		}
	}

	/// <summary>
	/// 追加项目打印行。 不会自动检查该行是否需要打印
	/// </summary>
	private void AppendRowDirect(string content, FontStyle fontStyle = FontStyle.Medium, AlignStyle alignStyle = AlignStyle.Left)
	{
		// Every direct row uses the key ShopWindow30Full, whatever it contains.
		AppendRowCore(TicketKeyType.ShopWindow30Full, content, fontStyle, alignStyle);
	}

	/// <summary>
	/// 某条项目是否应该打印
	/// </summary>
	private bool ShouldItemPrint(TicketKeyType itemKey, out ContentTemplate contentTemplate)
	{
		// The first content entry with the key is returned through out even when unticked. The
		// result is false when the entry is missing or unticked.
		contentTemplate = base.Contents.Find((ContentTemplate o) => o.TicketKeyType == itemKey);
		return contentTemplate?.IsChecked ?? false;
	}

	/// <summary>
	/// For non-mall orders each payment becomes a "name：amount" line, except PayNo "06", which is
	/// held back and printed last. Only the last "06" payment is kept, because each one overwrites
	/// heldBackPay. Mall orders get no payment lines here, but can still get change and wallet
	/// lines.
	/// </summary>
	private void BuildPayments(List<VariableValueTemplate> variableValues, EntireOrder orderModel, PosOrder order)
	{
		List<string> payLines = new List<string>();
		PosOrderPay heldBackPay = null;
		List<PosOrderPay> orderPays = orderModel.OrderPays;
		ShouldItemPrint(TicketKeyType.SingularAmount, out var _);
		foreach (PosOrderPay item in orderPays)
		{
			if (order.Ordersource != OrderSource.Mall)
			{
				if (item.PayNo != "06")
				{
					// The full-width colon is the separator BuildPayList splits on.
					payLines.Add($"{item.Name}：{item.PaidAmount}");
				}
				else
				{
					heldBackPay = item;
				}
			}
		}
		if (heldBackPay != null)
		{
			payLines.Add($"{heldBackPay.Name}：{heldBackPay.PaidAmount}");
		}
		// Change and wallet lines come from the first cash payment only. The wallet line is left
		// off refunds.
		PosOrderPay cashPay = orderPays.FirstOrDefault((PosOrderPay o) => o.PaymentMethod == MiveDorPaymentMethod.Cash);
		if (cashPay != null && cashPay.ChangeAmount > decimal.Zero)
		{
			payLines.Add($"找 零：{cashPay.ChangeAmount}");
		}
		if (cashPay != null && cashPay.WalletAmount > decimal.Zero && order.OrderType != SaleOrderType.Refund)
		{
			payLines.Add($"存入零钱包：{cashPay.WalletAmount}");
		}
		// The List data type is what BuildTemplateData filters on when it reads PaymentDetail.
		variableValues.Add(new VariableValueTemplate
		{
			Key = TicketKeyType.PaymentDetail.ToString(),
			DataType = DataType.List,
			Value = payLines
		});
	}

	/// <summary>
	/// Adds mall-only entries: coupon deduction, delivery fee, final payment, points and amount for
	/// points orders, contact details, receive type and delivery time.
	/// </summary>
	private static void BuildMallOrderSpecificFeeAndDeliveryData(List<VariableValueTemplate> variableValues, EntireOrder orderModel, PosOrder order)
	{
		variableValues.Add(new VariableValueTemplate
		{
			DataType = DataType.String,
			Key = TicketKeyType.CouponKdk.ToString(),
			Value = orderModel.CouponAmount
		});
		variableValues.Add(new VariableValueTemplate
		{
			DataType = DataType.String,
			Key = TicketKeyType.Deliver.ToString(),
			Value = orderModel.DeliveryAmount
		});
		VariableValueTemplate realPaymentValue = new VariableValueTemplate
		{
			DataType = DataType.String,
			Key = TicketKeyType.SingularRealPayment.ToString()
		};
		bool isIntegralOrder = false;
		int points = 0;
		decimal payAmount = default(decimal);
		// For points orders, the "08" payment's Memo holds the points count. Other payments add
		// "+amount". Example: Memo "200" and a 5.00 payment give "200积分+5" for the final total.
		// Text set by "08" replaces earlier text, so payments before it are dropped from the
		// string. payAmount keeps only the last non-points amount.
		if (order.MallOrderType == MallOrderType.Integral)
		{
			isIntegralOrder = true;
			string paymentText = "";
			foreach (PosOrderPay orderPay in orderModel.OrderPays)
			{
				if (orderPay.PayNo == "08")
				{
					paymentText = orderPay.Memo + "积分";
					points = orderPay.Memo.ToIntEx();
				}
				else
				{
					paymentText += $"+{CommonMethods.RoundZeroNew(orderPay.Amount)}";
					payAmount = orderPay.Amount;
				}
			}
			realPaymentValue.Value = paymentText;
		}
		else
		{
			realPaymentValue.Value = orderModel.ReceivableAmount;
		}
		variableValues.Add(realPaymentValue);
		if (isIntegralOrder)
		{
			variableValues.Add(new VariableValueTemplate
			{
				DataType = DataType.String,
				Key = TicketKeyType.OperatorScore.ToString(),
				Value = points
			});
			variableValues.Add(new VariableValueTemplate
			{
				DataType = DataType.String,
				Key = TicketKeyType.AmountPayment.ToString(),
				Value = CommonMethods.RoundZeroNew(payAmount)
			});
		}
		variableValues.Add(new VariableValueTemplate
		{
			DataType = DataType.String,
			Key = TicketKeyType.CutOriension.ToString(),
			Value = orderModel.ContactName
		});
		variableValues.Add(new VariableValueTemplate
		{
			DataType = DataType.String,
			Key = TicketKeyType.ContactMobile.ToString(),
			Value = orderModel.ContactMobile
		});
		// The address entry is left out for the "到店自提" receive type. Without it, the address row
		// prints nothing.
		if (orderModel.StrReceiveType != "到店自提")
		{
			variableValues.Add(new VariableValueTemplate
			{
				DataType = DataType.String,
				Key = TicketKeyType.ConsigneeDetailAddress.ToString(),
				Value = orderModel.ConsigneeDetailAddress
			});
		}
		variableValues.Add(new VariableValueTemplate
		{
			DataType = DataType.String,
			Key = TicketKeyType.ReceiptWay.ToString(),
			Value = orderModel.StrReceiveType
		});
		VariableValueTemplate deliveryTimeValue = new VariableValueTemplate
		{
			DataType = DataType.String,
			Key = TicketKeyType.DeliveryTime.ToString()
		};
		string timeTitle = "送货时间：";
		// The time label depends on the receive type, so the value carries its own title and the
		// DeliveryTime row is printed with an empty title.
		if (orderModel.StrReceiveType == "到店自提")
		{
			timeTitle = "自提时间：";
		}
		string deliveryTime = orderModel.DeliveryTime;
		// A non-empty time has its first five characters dropped. A null or empty time leaves only
		// the label.
		if (!string.IsNullOrEmpty(orderModel.DeliveryTime))
		{
			deliveryTime = orderModel.DeliveryTime.Substring(5);
		}
		deliveryTimeValue.Value = timeTitle + deliveryTime;
		variableValues.Add(deliveryTimeValue);
	}

	/// <summary>
	/// Builds the item table and sums originalAmount = Σ round(Max(Price, Saleprice) ×
	/// TotalQuantity, 2) over the given items. Without a DicountList column, the product name is a
	/// table column unless it is too long or jin-priced. With one, each item gets a full-width
	/// label row above its numeric cells.
	/// </summary>
	private (VariableValueTemplate templateValue, decimal originalAmount) BuildOrderItems(PrinterObject printerObject, List<PosOrderItem> orderItems, ProductShowInfo productShowInfo, bool IsShowJinPrice = false, string UnitName = "")
	{
		List<ContentTemplate> itemContents = base.Contents.FindAll((ContentTemplate o) => o.IsChecked && o.DataSource == DataSource.OrderItemContent);
		// With no ticked item content, InitData falls back to the order's Amount for the
		// receivable figure.
		if (itemContents.Count == 0)
		{
			return (templateValue: null, originalAmount: decimal.Zero);
		}
		VariableValueTemplate templateValue = null;
		// Name and barcode are label contents, not numeric columns. In the discount layout they
		// form the item's label row.
		List<ContentTemplate> columnContents = itemContents.FindAll((ContentTemplate o) => o.TicketKeyType != TicketKeyType.ProductName && o.TicketKeyType != TicketKeyType.ProductBarcode);
		List<ContentTemplate> labelContents = itemContents.FindAll((ContentTemplate o) => o.TicketKeyType == TicketKeyType.ProductName || o.TicketKeyType == TicketKeyType.ProductBarcode);
		// Each column gets an equal share of the width. The first branch recomputes this after
		// inserting the name column. The discount branch keeps this value because the name is not
		// a column there.
		int columnPercent = ((columnContents.Count != 0) ? (100 / columnContents.Count) : 100);
		// Width is measured in characters. It comes from the printer when one is given, otherwise
		// from the numeric value of pageType.
		int lineWidth = printerObject?.GetMaxLineChars() ?? ((int)base.pageType);
		TableDataTemplate tableDataTemplate = new TableDataTemplate();
		List<ColumnTemplate> headerColumns = new List<ColumnTemplate>();
		int rowIndex = 0;
		Dictionary<int, List<RowPara>> tableRows = new Dictionary<int, List<RowPara>>();
		int columnIndex = 0;
		int usedWidth = 0;
		Dictionary<int, ColumnPara> headers = new Dictionary<int, ColumnPara>();
		ColumnPara header = null;
		ContentTemplate discountContent = columnContents.FirstOrDefault((ContentTemplate o) => o.TicketKeyType == TicketKeyType.DicountList);
		ContentTemplate nameContent = base.Contents.FirstOrDefault((ContentTemplate o) => o.TicketKeyType == TicketKeyType.ProductName && o.IsChecked);
		ContentTemplate barcodeContent = base.Contents.FirstOrDefault((ContentTemplate o) => o.TicketKeyType == TicketKeyType.ProductBarcode && o.IsChecked);
		decimal originalAmount = default(decimal);
		if (discountContent == null)
		{
			if (nameContent != null)
			{
				columnContents.Insert(0, nameContent);
			}
			// If nothing is checked except barcode, columnContents is empty here and the full width is used.
			columnPercent = ((columnContents.Count != 0) ? (100 / columnContents.Count) : 100);
			// nameWidth is the name column's character width. Example: 32 chars over 4 columns gives
			// 25% and 8 chars.
			int nameWidth = lineWidth * columnPercent / 100;
			foreach (ContentTemplate headerContent in columnContents)
			{
				// Every column but the last takes lineWidth × percent / 100, and the last takes
				// what is left, so widths always sum to lineWidth. Example: 32 chars over 3
				// columns is 33% each, giving 10, 10 and 12.
				ColumnTemplate headerColumn = new ColumnTemplate
				{
					Key = headerContent.TicketKeyType.ToString(),
					Content = headerContent.Prefix,
					Percent = headerContent.Percent,
					AlignStyle = headerContent.AlignStyle,
					LineStyle = headerContent.LineStyle,
					FontStyle = headerContent.FontStyle,
					ColumnWidth = ((columnIndex == columnContents.Count - 1) ? (lineWidth - usedWidth) : (lineWidth * columnPercent / 100))
				};
				columnIndex++;
				usedWidth += headerColumn.ColumnWidth;
				headerColumns.Add(headerColumn);
			}
			header = new ColumnPara
			{
				IsAnLine = false,
				ColumnTemplate = headerColumns
			};
			// This layout has a single header row, stored under key 0.
			headers[0] = header;
			RowPara rowPara = null;
			foreach (PosOrderItem orderItem in orderItems)
			{
				// The higher of list and sale price is used both for display and for
				// originalAmount. Each line is rounded to 2 decimals before it is added.
				decimal unitPrice = Math.Max(orderItem.Price, orderItem.Saleprice);
				originalAmount += CommonMethods.ToRound(unitPrice * orderItem.TotalQuantity, 2);
				List<ColumnTemplate> cells = new List<ColumnTemplate>();
				bool nameOnOwnRow = false;
				string productLabel = "";
				productLabel = ((nameContent != null) ? orderItem.Productname : "");
				productLabel = ((barcodeContent != null) ? (productLabel + "(" + orderItem.Barcode + ")") : productLabel);
				bool isJinPriced = IsShowJinPrice && orderItem.Weightway == 1 && productShowInfo != null && !string.IsNullOrEmpty(productShowInfo.showWeightUnit.UniName);
				// Each label character is counted as two print columns. Example: with nameWidth 8,
				// a 5-character name needs 10 and moves to its own row. Jin-priced items always
				// move.
				if (productLabel.Length * 2 > nameWidth || isJinPriced)
				{
					nameOnOwnRow = true;
					rowPara = new RowPara
					{
						RowIndex = rowIndex,
						AlignStyle = AlignStyle.Left,
						LineStyle = LineStyle.Normal,
						FontStyle = FontStyle.Medium,
						RowData = productLabel,
						type = DataType.String,
						Width = lineWidth
					};
					tableRows[rowIndex] = new List<RowPara> { rowPara };
					rowIndex++;
					// On the own-row path the name column is skipped, and CutCount is widened by
					// nameWidth to cover the space the name left. All cells here are
					// right-aligned, and count and amount use TotalQuantity.
					foreach (ContentTemplate cellContent in columnContents)
					{
						if (nameOnOwnRow && cellContent.TicketKeyType == TicketKeyType.ProductName)
						{
							continue;
						}
						string cellText = "";
						ColumnTemplate headerColumn = headerColumns.FirstOrDefault((ColumnTemplate o) => o.Key == cellContent.TicketKeyType.ToString());
						ColumnTemplate cell = new ColumnTemplate
						{
							Percent = headerColumn.ColumnWidth,
							LineStyle = headerColumn.LineStyle,
							FontStyle = headerColumn.FontStyle,
							ColumnWidth = headerColumn.ColumnWidth,
							AlignStyle = headerColumn.AlignStyle
						};
						switch (cellContent.TicketKeyType)
						{
						case TicketKeyType.CutCount:
							cell.ColumnWidth += nameWidth;
							if (IsShowJinPrice && orderItem.Weightway == 1 && productShowInfo != null && !string.IsNullOrEmpty(productShowInfo.showWeightUnit.UniName))
							{
								cellText = $"{orderItem.TotalQuantity}({productShowInfo.showWeightUnit.UniName})";
							}
							else if (WeightProductShowKG && orderItem.Weightway != 0)
							{
								cellText = orderItem.TotalQuantity.ToString("0.000") + orderItem.UnitName;
							}
							else
							{
								cellText = orderItem.TotalQuantity.ToString("0.000") ?? "";
							}
							break;
						case TicketKeyType.UnitPrice:
							if (WeightProductShowKG && orderItem.Weightway != 0)
							{
								cellText = unitPrice.ToString("0.00") + "元";
							}
							else
							{
								cellText = unitPrice.ToString("0.00") ?? "";
							}
							break;
						case TicketKeyType.ItemAmount:
							cell.IsWholeBreak = true;
							cellText = (unitPrice * orderItem.TotalQuantity).ToString("0.00");
							break;
						}
						cell.Content = cellText;
						cell.AlignStyle = AlignStyle.Right;
						cells.Add(cell);
					}
					rowPara = new RowPara
					{
						RowIndex = rowIndex,
						RowData = cells,
						type = DataType.List
					};
					tableRows[rowIndex] = new List<RowPara> { rowPara };
					rowIndex++;
					continue;
				}
				// On the inline path, count and amount use Quantity, while originalAmount above
				// always uses TotalQuantity.
				foreach (ContentTemplate cellContent in columnContents)
				{
					string numberText = "";
					ColumnTemplate headerColumn = headerColumns.FirstOrDefault((ColumnTemplate o) => o.Key == cellContent.TicketKeyType.ToString());
					ColumnTemplate cell = new ColumnTemplate
					{
						Percent = headerColumn.ColumnWidth,
						LineStyle = headerColumn.LineStyle,
						FontStyle = headerColumn.FontStyle,
						ColumnWidth = headerColumn.ColumnWidth,
						AlignStyle = headerColumn.AlignStyle
					};
					string cellText;
					switch (cellContent.TicketKeyType)
					{
					case TicketKeyType.ProductName:
						cellText = productLabel;
						break;
					case TicketKeyType.CutCount:
						if (IsShowJinPrice && orderItem.Weightway == 1 && productShowInfo != null && !string.IsNullOrEmpty(productShowInfo.showWeightUnit.UniName))
						{
							cellText = $"{orderItem.Quantity}({productShowInfo.showWeightUnit.UniName})";
						}
						else if (WeightProductShowKG && orderItem.Weightway != 0)
						{
							numberText = orderItem.Quantity.ToString("0.000") ?? "";
							cellText = numberText + orderItem.UnitName;
						}
						else
						{
							cellText = orderItem.Quantity.ToString("0.000") ?? "";
						}
						break;
					case TicketKeyType.UnitPrice:
						if (WeightProductShowKG && orderItem.Weightway != 0)
						{
							numberText = unitPrice.ToString("0.00") ?? "";
							cellText = numberText + "元";
						}
						else
						{
							cellText = unitPrice.ToString("0.00") ?? "";
						}
						break;
					case TicketKeyType.ItemAmount:
						cell.IsWholeBreak = true;
						cellText = (unitPrice * orderItem.Quantity).ToString("0.00");
						break;
					// Any other column key, including the DicountList key, gets empty text here.
					default:
						cellText = numberText;
						break;
					}
					cell.Content = cellText;
					cells.Add(cell);
				}
				rowPara = new RowPara
				{
					RowIndex = rowIndex,
					RowData = cells,
					type = DataType.List
				};
				tableRows[rowIndex] = new List<RowPara> { rowPara };
				rowIndex++;
			}
			tableDataTemplate.TableHeader = headerColumns;
			tableDataTemplate.MultiTableDatas = tableRows;
			tableDataTemplate.MultiHeaders = headers;
			templateValue = new VariableValueTemplate
			{
				DataType = DataType.List,
				Key = TicketKeyType.OrderItemContent.ToString(),
				Value = tableDataTemplate
			};
		}
		else
		{
			// In the discount layout the name header spans the full line as header 0 and the
			// column header is header 1. Each item's label row and cell row share one rowIndex
			// entry.
			if (nameContent != null)
			{
				ColumnTemplate nameColumn = new ColumnTemplate
				{
					Content = nameContent.Prefix,
					Percent = 100,
					AlignStyle = AlignStyle.Left,
					LineStyle = LineStyle.Normal,
					FontStyle = FontStyle.Medium,
					ColumnWidth = lineWidth
				};
				header = new ColumnPara
				{
					ColumnTemplate = nameColumn,
					IsAnLine = true
				};
				headers[0] = header;
			}
			foreach (ContentTemplate headerContent in columnContents)
			{
				ColumnTemplate headerColumn = new ColumnTemplate
				{
					Key = headerContent.TicketKeyType.ToString(),
					Content = headerContent.Prefix,
					Percent = headerContent.Percent,
					AlignStyle = headerContent.AlignStyle,
					LineStyle = headerContent.LineStyle,
					FontStyle = headerContent.FontStyle,
					ColumnWidth = ((columnIndex == columnContents.Count - 1) ? (lineWidth - usedWidth) : (lineWidth * columnPercent / 100))
				};
				columnIndex++;
				usedWidth += headerColumn.ColumnWidth;
				headerColumns.Add(headerColumn);
			}
			header = new ColumnPara
			{
				IsAnLine = false,
				ColumnTemplate = headerColumns
			};
			headers[1] = header;
			RowPara rowPara = null;
			foreach (PosOrderItem orderItem in orderItems)
			{
				decimal unitPrice = Math.Max(orderItem.Price, orderItem.Saleprice);
				originalAmount += CommonMethods.ToRound(unitPrice * orderItem.TotalQuantity, 2);
				List<RowPara> itemRows = new List<RowPara>();
				List<ColumnTemplate> cells = new List<ColumnTemplate>();
				string productLabel = "";
				// Labels are built in labelContents order. Barcode appends "(barcode)" to whatever
				// text is already there, and a ProductName entry later in the list replaces the
				// text.
				foreach (ContentTemplate labelContent in labelContents)
				{
					// Always true, because labelContents was filtered to checked items.
					if (!labelContent.IsChecked)
					{
						continue;
					}
					switch (labelContent.TicketKeyType)
					{
					case TicketKeyType.ProductName:
						productLabel = orderItem.Productname;
						break;
					case TicketKeyType.ProductBarcode:
						productLabel = productLabel + "(" + orderItem.Barcode + ")";
						break;
					}
				}
				rowPara = new RowPara
				{
					RowIndex = rowIndex,
					AlignStyle = AlignStyle.Left,
					LineStyle = LineStyle.Normal,
					FontStyle = FontStyle.Medium,
					RowData = productLabel,
					type = DataType.String,
					Width = lineWidth
				};
				itemRows.Add(rowPara);
				foreach (ColumnTemplate headerColumn in headerColumns)
				{
					string cellText = "";
					// The column key is parsed back from the header's Key string to pick the cell
					// text.
					Enum.TryParse<TicketKeyType>(headerColumn.Key, out var columnKey);
					AlignStyle alignStyle = AlignStyle.Right;
					ColumnTemplate cell = new ColumnTemplate
					{
						Percent = headerColumn.ColumnWidth,
						LineStyle = headerColumn.LineStyle,
						FontStyle = headerColumn.FontStyle,
						ColumnWidth = headerColumn.ColumnWidth
					};
					switch (columnKey)
					{
					case TicketKeyType.CutCount:
						if (IsShowJinPrice && orderItem.Weightway == 1 && productShowInfo != null && !string.IsNullOrEmpty(productShowInfo.showWeightUnit.UniName))
						{
							cellText = $"{orderItem.TotalQuantity}({productShowInfo.showWeightUnit.UniName})";
						}
						else if (WeightProductShowKG && orderItem.Weightway != 0)
						{
							cellText = orderItem.TotalQuantity.ToString("0.000") + orderItem.UnitName;
						}
						else
						{
							cellText = orderItem.TotalQuantity.ToString("0.000") ?? "";
						}
						break;
					case TicketKeyType.UnitPrice:
						cellText = ((!WeightProductShowKG || orderItem.Weightway == 0) ? (unitPrice.ToString("0.00") ?? "") : (unitPrice.ToString("0.00") + "元"));
						break;
					case TicketKeyType.ItemAmount:
						cell.IsWholeBreak = true;
						cellText = (unitPrice * orderItem.TotalQuantity).ToString("0.00");
						break;
					// The discount column shows the raw Saleprice, left-aligned. Every other cell
					// is right-aligned.
					case TicketKeyType.DicountList:
						cellText = orderItem.Saleprice.ToString();
						alignStyle = AlignStyle.Left;
						break;
					}
					cell.Content = cellText;
					cell.AlignStyle = alignStyle;
					cells.Add(cell);
				}
				rowPara = new RowPara
				{
					RowIndex = rowIndex,
					RowData = cells,
					type = DataType.List
				};
				itemRows.Add(rowPara);
				tableRows[rowIndex] = itemRows;
				rowIndex++;
			}
			tableDataTemplate.TableHeader = headerColumns;
			tableDataTemplate.MultiTableDatas = tableRows;
			tableDataTemplate.MultiHeaders = headers;
			templateValue = new VariableValueTemplate
			{
				DataType = DataType.List,
				Key = TicketKeyType.OrderItemContent.ToString(),
				Value = tableDataTemplate
			};
		}
		return (templateValue: templateValue, originalAmount: originalAmount);
	}

	/// <summary>
	/// When reward handling succeeded, the stored JSON is deserialized and coupon rows are printed
	/// only if rewarding is allowed and at least one activity has coupons. Any error goes to
	/// ExceptionHandler, so the rest of the ticket survives. A Failed state prints a centered
	/// notice instead, and other states add nothing.
	/// </summary>
	private void RewardAndPrintCouponsOnDemand()
	{
		if (_entireOrder.OrderInfo.ConsumeRewardState == TaskHandleStatus.Succeeded)
		{
			PaperCouponBuilder paperCouponBuilder = new PaperCouponBuilder(this);
			try
			{
				PresendCouponResult presendCouponResult = JsonConvert.DeserializeObject<PresendCouponResult>(_entireOrder.OrderInfo.ConsumeRewardCouponsJson);
				if (presendCouponResult.canReward && presendCouponResult.activityRewards.IsNotNullAndEmpty())
				{
					if (presendCouponResult.activityRewards.Exists((PresendActivityItem o) => o.coupons.IsNotNullAndEmpty()))
					{
						List<RowTemplate> couponRows = paperCouponBuilder.Build(presendCouponResult, _allStores);
						base.RowTemplateDatas.AddRangeIfNotNull(couponRows);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.Handle(ex, "打印消费奖励券出错");
			}
		}
		else if (_entireOrder.OrderInfo.ConsumeRewardState == TaskHandleStatus.Failed)
		{
			base.RowTemplateDatas.AddIfNotNull(BuildSingleCenter("***网络异常送券失败，请补打***"));
		}
	}

	/// <summary>
	/// Prints when a MemberCoupons entry exists in Contents, since GetItem does not look at
	/// IsChecked, and there are usable coupons. Coupons are grouped by couponId: three with id 5
	/// and one with id 7 give two rows, "x 3" and "x 1", each named from the first coupon in its
	/// group.
	/// </summary>
	private void PrintMemberCouponsOnDemand()
	{
		ContentTemplate couponsContent;
		if ((couponsContent = GetItem(TicketKeyType.MemberCoupons)) != null && _usableMemberCoupons.IsNotNullAndEmpty())
		{
			base.RowTemplateDatas.AddIfNotNull(BuildSingleLeft(couponsContent.Prefix));
			foreach (IGrouping<long, MemberCouponItem> couponGroup in from o in _usableMemberCoupons
				group o by o.couponId)
			{
				RowTemplate couponRow = BuildRowLeftRight(new ColumnTemplate
				{
					Percent = DoubleColumnsLeftPercent,
					Content = couponGroup.First().cname
				}, new ColumnTemplate
				{
					Percent = DoubleColumnsRightPercnet,
					Content = $"x {couponGroup.Count()}"
				});
				base.RowTemplateDatas.AddIfNotNull(couponRow);
			}
		}
	}

	/// <summary>
	/// 是否能打印某个项目
	/// </summary>
	public bool IsPrintItemChecked(TicketKeyType key)
	{
		// Null Contents counts as not ticked.
		return base.Contents?.Exists((ContentTemplate o) => o.TicketKeyType == key && o.IsChecked) ?? false;
	}

	private ContentTemplate GetItem(TicketKeyType key)
	{
		return base.Contents?.Find((ContentTemplate o) => o.TicketKeyType == key);
	}

	/// <summary>
	/// When StartIndex &gt; 1, the printed serial is serial + StartIndex - 1, with serials below 1
	/// treated as 1. Example: "5" with StartIndex 100 gives 104, and FlowPlace 6 then pads that to
	/// "000104".
	/// </summary>
	private RowTemplate BuildFlowNo(string value = "")
	{
		string text = value;
		if (StartIndex > 1)
		{
			int serial = value.ToInt();
			if (serial < 1)
			{
				serial = 1;
			}
			text = (serial + StartIndex - 1).ToString();
		}
		if (base.FlowPlace > 1)
		{
			text = text.PadLeft(base.FlowPlace, '0');
		}
		return new RowTemplate
		{
			ControlType = ControlType.LabelText,
			AlignStyle = AlignStyle.Left,
			FontStyle = FontStyle.Large,
			Key = TicketKeyType.SerialNo,
			LineStyle = LineStyle.Normal,
			Content = "流水号：" + text,
			Prefix = "流水号"
		};
	}

	/// <summary>
	/// Wraps the table built by InitData into a Table row. Without an OrderItemContent value it
	/// returns null and BuildTemplateData skips the table.
	/// </summary>
	private RowTemplate BuildOrderItems()
	{
		VariableValueTemplate variableValueTemplate = base.values.FirstOrDefault((VariableValueTemplate o) => o.Key == TicketKeyType.OrderItemContent.ToString());
		if (variableValueTemplate != null)
		{
			return new RowTemplate
			{
				ControlType = ControlType.Table,
				AlignStyle = AlignStyle.Center,
				FontStyle = FontStyle.Medium,
				Key = TicketKeyType.OrderItemContent,
				LineStyle = LineStyle.Normal,
				Content = variableValueTemplate.Value,
				Prefix = ""
			};
		}
		return null;
	}

	/// <summary>
	/// Splits on the full-width colon: part 0 plus a colon goes left, part 1 goes right. Example:
	/// "找 零：2.00" gives "找 零：" and "2.00".
	/// </summary>
	private RowTemplate BuildPayList(string value)
	{
		string[] parts = value.Split('：');
		List<ColumnTemplate> columns = new List<ColumnTemplate>();
		ColumnTemplate column = new ColumnTemplate
		{
			AlignStyle = AlignStyle.Left,
			Content = parts[0] + "：",
			Percent = ColumnPercent1
		};
		columns.Add(column);
		column = new ColumnTemplate
		{
			AlignStyle = AlignStyle.Right,
			Content = (parts[1] ?? ""),
			Percent = ColumnPercent2
		};
		columns.Add(column);
		return new RowTemplate
		{
			ControlType = ControlType.SubTitle,
			AlignStyle = AlignStyle.Right,
			FontStyle = FontStyle.Medium,
			Key = TicketKeyType.PaymentDetail,
			LineStyle = LineStyle.Normal,
			Content = columns,
			Prefix = "",
			Percent = DoubleColumnsLeftPercent,
			Percent2 = DoubleColumnsRightPercnet
		};
	}

	/// <summary>
	/// Only the path is used. The resulting row is a centered image.
	/// </summary>
	private RowTemplate BuildLogo(string txt, string path)
	{
		return new RowTemplate
		{
			AlignStyle = AlignStyle.Center,
			ControlType = ControlType.ImageData,
			Content = path,
			FontStyle = FontStyle.Medium
		};
	}
}
