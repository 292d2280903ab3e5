/*
 * Loads a member's once-card orders, lets the cashier enter how many uses of each item to consume,
 * sends the deduction and prints a receipt. The constructor fills MemberPurchaseBuyList from
 * LimitedCardService and registers TotalExchangedOnceCardCount as the hook that recomputes
 * TotalCount. DeductionCommand runs OnceCardDeduction, which builds one consume request and one
 * print block per card with items in use, and checks limited items against their remaining count.
 * It then calls OnceCardConsume once for all cards, and on success prints each block and closes
 * the window. PrintOnceCardTicket and its Build helpers turn print rows into keyed template
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using NLog;
using Prism.Commands;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.OnceCard;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Common.Toast;
using static System.String;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 消费次卡
    /// </summary>
    public class PurchaseOnceCardViewModel : MiveDorViewModelBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 次卡服务
        /// </summary>
        private LimitedCardService limitedCardService = new LimitedCardService();

        /// <summary>
        /// 次卡购买集合
        /// </summary>
        private ObservableCollection<MemberPurchaseModel> _memberPurchaseBuyList;

        /// <summary>
        /// Replacing the whole collection also raises a TotalPrice notice. Items added to an
        /// existing collection raise only the collection's own events.
        /// </summary>
        public ObservableCollection<MemberPurchaseModel> MemberPurchaseBuyList
        {
            get => _memberPurchaseBuyList;
            set
            {
                if (Equals(_memberPurchaseBuyList, value))
                {
                    return;
                }
                _memberPurchaseBuyList = value;
                OnPropertyChanged(nameof(MemberPurchaseBuyList));
                OnPropertyChanged("TotalPrice");
            }
        }

        /// <summary>
        /// 次卡打印
        /// </summary>
        private List<PrintPurchaseOnceCard> _onceCardProjectLists = new List<PrintPurchaseOnceCard>();

        /// <summary>
        /// Print blocks from the current deduction attempt, one per card that had uses. The list is
        /// reset to empty at the start of each attempt and again whenever validation or the consume
        /// call fails.
        /// </summary>
        private List<PrintPurchaseOnceCard> onceCardProjectLists
        {
            get => _onceCardProjectLists;
            set
            {
                if (Equals(_onceCardProjectLists, value))
                {
                    return;
                }
                _onceCardProjectLists = value;
                OnPropertyChanged(nameof(MemberPurchaseBuyList));
                OnPropertyChanged(nameof(PrintOnceCardTicket));
            }
        }

        /// <summary>
        /// 选中的次卡信息
        /// </summary>
        private MemberPurchaseModel _selectedMemberPurchaseModel = new MemberPurchaseModel();

        /// <summary>
        /// Starts as an empty MemberPurchaseModel. The constructor replaces it with the first
        /// loaded order, or with null if the service returned none.
        /// </summary>
        public MemberPurchaseModel SelectedMemberPurchaseModel
        {
            get => _selectedMemberPurchaseModel;
            set
            {
                if (Equals(_selectedMemberPurchaseModel, value))
                {
                    return;
                }
                _selectedMemberPurchaseModel = value;
                OnPropertyChanged(nameof(SelectedMemberPurchaseModel));
            }
        }
        private int _totalCount;
        /// <summary>
        /// 汇总次数
        /// </summary>
        public int TotalCount
        {
            get => _totalCount;
            set
            {
                if (_totalCount == value)
                {
                    return;
                }
                _totalCount = value;
                // Also notifies MemberPurchaseBuyList, so list bindings re-read whenever the total
                // changes.
                OnPropertyChanged(nameof(MemberPurchaseBuyList));
                OnPropertyChanged(nameof(TotalCount));
            }
        }
        /// <summary>
        /// 会员信息
        /// </summary>
        public QueryMemberModel _memberInfo;
        /// <summary>
        /// memberInfo must not be null. Its id is read here for the service query, and later for
        /// each consume request and for the receipt.
        /// </summary>
        public PurchaseOnceCardViewModel(QueryMemberModel memberInfo) : base(null)
        {
            _memberInfo = memberInfo;
            MemberPurchaseBuyList = new ObservableCollection<MemberPurchaseModel>();
            
            // Orders are added in the order the service returns them, and that order decides which
            // card becomes the default selection below.
            limitedCardService.OnceCardOrderList(memberInfo.id.ToStringEx()).ForEach(o =>
            {
                MemberPurchaseBuyList.Add(o);
            });
            // The hook is set through the OnceCardProjectList type itself, so it calls back into
            // the most recently constructed view model.
            OnceCardProjectList.ExchangedCountAction = TotalExchangedOnceCardCount;
            SelectedMemberPurchaseModel = MemberPurchaseBuyList.FirstOrDefault();
        }
        /// <summary>
        /// 计算消费次数
        /// </summary>
        private void TotalExchangedOnceCardCount()
        {
            try
            {
                // The total is reset to zero and then accumulated through the setter, raising a
                // notice per card: with cards whose positive tmpNumber values sum to 2 and 3,
                // TotalCount goes 0, 2, 5. Non-positive tmpNumber values are left out. An
                // exception is logged and leaves the partial sum reached so far.
                TotalCount = 0;
                foreach (var item in MemberPurchaseBuyList)
                {
                    TotalCount += item.itemVos.Where(o => o.tmpNumber > 0).ToList().Sum(o => o.tmpNumber);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"次卡消费：{ex}");
            }
        }

        /// <summary>
        /// A new command instance is built on every read of this property.
        /// </summary>
        public DelegateCommand DeductionCommand => new DelegateCommand(() =>
        {
            OnceCardDeduction();
        });

        private void OnceCardDeduction()
        {
            if (TotalCount <= 0)
            {
                Toast.Show("消费次数不能为0");
                return;
            }
            // Clears print blocks left from any earlier attempt before building new ones.
            onceCardProjectLists = new List<PrintPurchaseOnceCard>();
            List<OnceConsumeReq> onceConsumeReqs = new List<OnceConsumeReq>();
            foreach (var item in MemberPurchaseBuyList)
            {
                PrintPurchaseOnceCard printPurchaseOnceCard = new PrintPurchaseOnceCard();
                List<PrintOnceCardProject> printOnceCardProjects = new List<PrintOnceCardProject>();
                // Only items with a positive tmpNumber go into the request. A card with none is
                // skipped entirely and produces neither a request nor a print block.
                List<OnceCardProjectList> list = item.itemVos.Where(o => o.tmpNumber > 0).ToList();
                if (list != null && list.Count > 0)
                {
                    // Receipt rows cover every item on the card, including items not used this
                    // time, so the printout lists each item's remaining count.
                    foreach (var c in item.itemVos)
                    {
                        PrintOnceCardProject printOnceCardProject = new PrintOnceCardProject
                        {
                            itemName = c.itemName,
                            itemNo = c.itemNo
                        };

                        if (c.tmpNumber > 0)
                        {
                            // surplusNumber is converted with ToIntEx. With surplus 5 and
                            // tmpNumber 3, the row shows 3 used and 2 remaining.
                            printOnceCardProject.surplusNumber = c.surplusNumber.ToIntEx() - c.tmpNumber;
                        }
                        else
                        {
                            //当前消费项目次数为0的
                            printOnceCardProject.surplusNumber = c.surplusNumber.ToIntEx();
                        }

                        printOnceCardProject.useNumber = c.tmpNumber;
                        printOnceCardProject.buyNumber = c.buyNumber;
                        printOnceCardProjects.Add(printOnceCardProject);
                    }
                    OnceConsumeReq onceConsumeReq = new OnceConsumeReq();
                    onceConsumeReq.limitedCardDetails = new List<LimitedCardDetailsItem>();
                    foreach (var l in list)
                    {
                        //防止数据被修改,消费次数大于剩余未用次数
                        if (l.buyNumber != 0 && l.tmpNumber > l.surplusNumber.ToIntEx())
                        {
                            // Returning here sends nothing. Requests gathered for earlier cards
                            // are dropped along with the local list, and the print blocks are
                            // cleared. Items with buyNumber 0 are not capped by this check, which
                            // matches the receipt's treatment of them as unlimited.
                            onceCardProjectLists = new List<PrintPurchaseOnceCard>();
                            Toast.Show("次卡:" + item.limitedCardName + " 项目:" + l.itemName + " 消费次数大于剩余次数,请确认!");
                            return;
                        }

                        // Each detail row pairs the card order id with the item id and carries the
                        // pre-deduction surplus alongside the uses. The type is fixed to "0".
                        LimitedCardDetailsItem limitedCardDetailsItem = new LimitedCardDetailsItem
                        {
                            buyNumber = l.buyNumber,
                            id = item.id,
                            itemId = l.id,
                            surplusNumber = l.surplusNumber.ToIntEx(),
                            type = "0",
                            useNumber = l.tmpNumber
                        };
                        onceConsumeReq.limitedCardDetails.Add(limitedCardDetailsItem);
                    }
                    onceConsumeReq.memberId = _memberInfo.id.ToStringEx();
                    onceConsumeReq.memberLimitedCardId = item.id;
                    onceConsumeReq.memo = Empty;
                    // Each card gets its own order number, so a multi-card deduction creates
                    // several orders in one call.
                    onceConsumeReq.orderNo = OrderNoService.GenerateOrderNo(TradeOrderType.OnceCard);
                    onceConsumeReq.posNo = Pos.Instance.LoginResultInfo.posNo;
                    // The card-level use count is the sum of its detail rows, e.g. items using 2
                    // and 3 give 5.
                    onceConsumeReq.useNumber = onceConsumeReq.limitedCardDetails.Sum(o => o.useNumber);
                    onceConsumeReqs.Add(onceConsumeReq);
                    printPurchaseOnceCard.printOnceCardProjects = printOnceCardProjects;
                    onceCardProjectLists.Add(printPurchaseOnceCard);
                }
            }
            
            // All cards are sent in one call. On false, nothing is printed and the window stays
            // open.
            if (limitedCardService.OnceCardConsume(onceConsumeReqs))
            {
                Toast.Show("次卡扣减成功！");
                // Starts as a failure, so the error toast shows if there are no blocks to print.
                // Otherwise the loop overwrites it, and only the last block's result decides
                // whether the toast appears.
                var printRes = Tuple.Create(false, "打印错误！");
                foreach (var item in onceCardProjectLists)
                {
                    printRes = PrintOnceCardTicket(item.printOnceCardProjects);
                }
                if (!printRes.Item1)
                {
                    Toast.Show(printRes.Item2);
                }
                // Closing is marshalled to the UI thread through the application dispatcher.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CloseWindowOk();
                });
            }
            else
            {
                onceCardProjectLists = new List<PrintPurchaseOnceCard>();
                return;
            }
        }
        #region MyRegion
        /// <summary>
        /// 次卡消费小票
        /// </summary>
        /// <param name="onceCardProjects"></param>
        public Tuple<bool, string> PrintOnceCardTicket(List<PrintOnceCardProject> onceCardProjects)
        {
            // Uses the A4 once-card ticket type. If that ticket type is not enabled for printing,
            // the method returns a failure message without building any values.
            var ticket = new PurchaseOnceCardTicket
            {
                pageType = PagerType.PageA4,
                TicketType = PrintTicketEnum.OnceCard
            };
            if (!PrintManager.Instance.CanPrint(ticket))
                return Tuple.Create(false, "请在小票打印类型中勾选该小票!");
            ticket.values = BuildOnceCardPrintVarialValue(onceCardProjects);
            // The bool reports success and the string carries the message that the caller toasts
            // on failure.
            return PrintManager.Instance.DoPrint(ticket, true);
        }
        /// <summary>
        /// 构造次卡打印模板
        /// </summary>
        /// <param name="onceCardProjects"></param>
        /// <returns></returns>
        private List<VariableValueTemplate> BuildOnceCardPrintVarialValue(List<PrintOnceCardProject> onceCardProjects)
        {
            // Values are appended in this order: header fields, item rows, summary row, sale time.
            // Each is keyed by a TicketKeyType name.
            var variableValues = new List<VariableValueTemplate>();
            var variableValue = new VariableValueTemplate
            {
                DataType = DataType.Normal,
                Key = TicketKeyType.StoreName.ToString(),
                Value = Pos.Instance.LoginResultInfo.storeName
            };
            variableValues.Add(variableValue);
            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Normal,
                Key = TicketKeyType.Cashier.ToString(),
                Value = $"[{Pos.Instance.LoginResultInfo.loginName}]"
            };
            variableValues.Add(variableValue);
            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Normal,
                Key = TicketKeyType.DeviceNo.ToString(),
                Value = Pos.Instance.LoginResultInfo.posNo
            };
            variableValues.Add(variableValue);
            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Normal,
                Key = TicketKeyType.MemberName.ToString(),
                Value = _memberInfo.mname
            };
            variableValues.Add(variableValue);

            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Normal,
                Key = TicketKeyType.MemberCardNo.ToString(),
                Value = _memberInfo.mobile.IsNullOrEmpty() ? CommonMethods.MobileReplace(_memberInfo.memberNo) : CommonMethods.MobileReplace(_memberInfo.mobile)
            };
            variableValues.Add(variableValue);

            this.BuildItems(variableValues, onceCardProjects);
            this.BuildItemsSummary(variableValues, onceCardProjects);

            // Sale time is the local clock at the moment of building, formatted as year-month-day
            // and 24-hour time.
            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Normal,
                Key = TicketKeyType.SaleTime.ToString(),
                Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            variableValues.Add(variableValue);
            return variableValues;
        }

        private void BuildItems(List<VariableValueTemplate> variableValues, List<PrintOnceCardProject> onceCardProjects)
        {
            //列名（编码，名称，消费次数，剩余次数）
            foreach (var item in onceCardProjects)
            {
                // buyNumber 0 marks an unlimited item, which is printed as 不限次数 instead of a
                // remaining count.
                string strAllTimes = item.buyNumber == 0 ? "不限次数" : item.surplusNumber.ToStringEx();
                // Each row is a four-column table entry: item number, name, uses this time and
                // remaining count.
                Tuple<string, string, string, string> dataItem = Tuple.Create(item.itemNo, item.itemName.ToString(), item.useNumber.ToStringEx(), strAllTimes);
                VariableValueTemplate variableValue = new VariableValueTemplate
                {
                    Key = TicketKeyType.Item.ToString(),
                    DataType = DataType.Table,
                    Value = dataItem
                };
                variableValues.Add(variableValue);
            }
        }

        private void BuildItemsSummary(List<VariableValueTemplate> variableValues, List<PrintOnceCardProject> onceCardProjects)
        {
            var exchangedSum = onceCardProjects.Sum(o => o.useNumber);

            var buynumberSum = onceCardProjects.Sum(o => o.buyNumber);

            var surplusNumberSum = onceCardProjects.Sum(o => o.surplusNumber.ToIntEx());

            // The total shows 不限次数 only when buyNumber sums to zero. Otherwise it is the sum of
            // every row's surplus, e.g. rows with surplus 2 and 4 give 6.
            string strAllTimesSum = buynumberSum == 0 ? "不限次数" : surplusNumberSum.ToStringEx();

            // A three-column summary row: label, total uses and total remaining.
            Tuple<string, string, string> itemSummary = Tuple.Create("合计", $"{exchangedSum}", strAllTimesSum ?? "");
            VariableValueTemplate variableValue = new VariableValueTemplate
            {
                Key = TicketKeyType.Summary.ToString(),
                DataType = DataType.Table,
                Value = itemSummary
            };
            variableValues.Add(variableValue);
        }
        #endregion
    }
}
