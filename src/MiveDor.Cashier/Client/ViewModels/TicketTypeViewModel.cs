/*
 * Lets the user choose which receipt types are printed and how many copies of the sales receipt
 * are printed, stored as one JSON list in the dictionary_table row with Key 'tickets'. On
 * construction a default list is built from PrintTicketEnum by reflection, overlaid with the saved
 * values and applied to PrintManager. Each later check change serialises the whole list back into
 * that row and passes the change to PrintManager.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.UI.Manage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Documents;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Share;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class TicketTypeViewModel:MiveDorViewModelBase
    {
        /// <summary>
        /// A new command is built on every read; it clears OverlayRegion through the globally
        /// resolved region manager.
        /// </summary>
        public DelegateCommand ReturnCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    GlobalContainer.Resolve<IRegionManager>().Regions["OverlayRegion"].RemoveAll();
                });
            }
        }

        private ObservableCollection<PrintTicketConfig> printTicketConfigs;

        public ObservableCollection<PrintTicketConfig> PrintTicketConfigs
        {
            get { return printTicketConfigs; }
            set
            {
                if (Equals(printTicketConfigs, value)) return;
                printTicketConfigs = value;
                OnPropertyChanged("PrintTicketConfigs");
            }
        }


        /// <summary>
        /// The copy-count choices offered for the sales receipt, filled with 1 to 5 in the
        /// constructor.
        /// </summary>
        private List<int> printPayTicketCounts;

        public List<int> PrintPayTicketCounts
        {
            get { return printPayTicketCounts; }
            set
            {
                if (Equals(printPayTicketCounts, value)) return;
                printPayTicketCounts = value;
                OnPropertyChanged("PrintPayTicketCounts");
            }
        }

        /// <summary>
        /// Copy count for the CommoditySales receipt; InitTicketConfig sets the field directly from
        /// the saved config, and PrintTicketChecked copies it into that config when saving.
        /// </summary>
        private int printPayTicketCount;

        public int PrintPayTicketCount
        {
            get { return printPayTicketCount; }
            set
            {
                if (printPayTicketCount == value) return;
                printPayTicketCount = value;
                OnPropertyChanged("PrintPayTicketCount");
            }
        }

        public TicketTypeViewModel() : base(null)
        {
            InitTicketConfig();
            PrintPayTicketCounts = new List<int>();
            // i runs from 1 to 5, giving the list [1, 2, 3, 4, 5].
            for (int i = 1; i < 6; i++)
            {
                PrintPayTicketCounts.Add(i);
            }

            // Assigned on the type itself, so it is shared by all PrintTicketConfig instances and
            // calls the most recently constructed view model.
            PrintTicketConfig.CheckedAction = PrintTicketChecked;
        }

        /// <summary>
        /// 小票打印配置
        /// </summary>
        /// <param name="obj"></param>
        public void PrintTicketChecked(PrintTicketConfig obj)
        {
            string sql = @"select * from dictionary_table where Key='tickets'";
            EntityBaseDAL<dictionary_table>  dal = new EntityBaseDAL<dictionary_table>();
       
            dictionary_table temp = dal.GetBySql(sql, null);

            if (temp != null)
            {
                if (obj.PrintTicketEnum == PrintTicketEnum.CommoditySales)
                {
                    obj.PrintCount = printPayTicketCount;
                    PrintManager.Instance.printCount = printPayTicketCount;
                }
                temp.Value = JsonConvert.SerializeObject(PrintTicketConfigs);
                dal.UpdateById(temp);
            }
            PrintManager.Instance.ResetPrintTicket(obj.PrintTicketEnum,obj.IsChecked);
        }


        /// <summary>
        /// 此处初始化UI小票打印设置 。 小票打印设置 数据库有存储部分数据 部分是没有的  
        /// 如果数据库没有 使用默认值
        /// 如果数据库有 使用数据库的值
        /// 
        /// 从数据库拿出存储的小票打印设置。
        /// 如果数据小票项目只是数据库的一个子集，需要进行默认值补偿
        /// </summary>
        private void InitTicketConfig()
        {
            IList<PrintTicketConfig> tickets = LoadTicketsSettingWithCompensation();

           foreach (var item in tickets)
            {
                if(item.PrintTicketEnum==PrintTicketEnum.CommoditySales)
                {
                    printPayTicketCount =item.PrintCount;
                }
            }
            PrintTicketConfigs = new ObservableCollection<PrintTicketConfig>(tickets);
        }

        /// <summary>
        /// 从数据库初始化 小票打印设置显示
        /// </summary>
        /// <returns></returns>
        public static IList<PrintTicketConfig> LoadTicketsSettingWithCompensation()
        {
            IList<PrintTicketConfig> defaults = GetAllDefaultTickets();
            string sql = @"select * from dictionary_table where Key='tickets'";
            EntityBaseDAL<dictionary_table> dal = new EntityBaseDAL<dictionary_table>();            
            dictionary_table temp = dal.GetBySql(sql, null);

            if (temp != null && temp.Value.IsNotNullAndEmpty())
            {
                try
                {
                    //originalTickets默认值加db中值的并集
                    List<PrintTicketConfig> dbTickets = JsonConvert.DeserializeObject<List<PrintTicketConfig>>(temp.Value);
                    foreach (PrintTicketConfig item in defaults)
                    {
                        PrintTicketConfig dbSaved = dbTickets.Find(o => o.PrintTicketEnum == item.PrintTicketEnum);
                        //补足默认配置中的值
                        if (dbSaved!=null)
                        {
                            item.IsChecked = dbSaved.IsChecked;
                            item.PrintCount = dbSaved.PrintCount;
                        }
                    }  
                }
                catch (Exception e)
                {
                    MiveDor.Cashier.Infrastructure.ExceptionHandling.ExceptionHandler.Handle(e, "反序列化小票类型出错");
                }
            }
            else
            {
                //将 defaultConfig存入数据库dictionary_table中。
                dictionary_table ticket = new dictionary_table()
                {
                    id = IdWorker.Instance.nextId(),
                    Key = "tickets",
                    Value = JsonConvert.SerializeObject(defaults)
                };
                // With no row, or an empty value, the defaults are written as a new 'tickets' row.
                dal.Insert(ticket);
            }

            #region 新的配置应用到 打印服务
            Dictionary<PrintTicketEnum, bool> dic = new Dictionary<PrintTicketEnum, bool>();
            foreach (var item in defaults)
            {
                // Builds the checked state for each type from the merged list and applies it
                // together with the sales receipt's copy count.
                dic[item.PrintTicketEnum] = item.IsChecked;
            }
            PrintManager.Instance.printCount = defaults.Where(o => o.PrintTicketEnum == PrintTicketEnum.CommoditySales).FirstOrDefault().PrintCount;
            PrintManager.Instance.SetPrintTicket(dic);
            #endregion

            return defaults;
        }

        /// <summary>
        /// 获取存储收银机的小票配置项目的默认态，
        /// </summary>
        /// <returns></returns>
        private static IList<PrintTicketConfig> GetAllDefaultTickets()
        {
            IList<PrintTicketConfig> tickets = new List<PrintTicketConfig>();

            // Only the static fields are the enum's members; a value with several names (the
            // aliases after the main members) is taken once, under its first name.
            var printTickets = typeof(PrintTicketEnum).GetFields(BindingFlags.Public | BindingFlags.Static).GroupBy(o => o.GetValue(null)).Select(o => o.First());
            //1.获取默认的小票配置
            PrintTicketEnum enumTest = PrintTicketEnum.CommoditySales;
            bool defaultChecked = false;
            foreach (var item in printTickets)
            {
                if (item.FieldType.IsEnum)
                {
                    // Parsing the field's name gives back the enum member that this field stands
                    // for.
                    Enum.TryParse<PrintTicketEnum>(item.Name, out enumTest);
                    // 小票打印配置默认值存储
                    if ((int)enumTest <= 3)
                    {
                        defaultChecked = true;
                    }
                    else
                    {
                        defaultChecked = false;
                    }
                    tickets.Add(new PrintTicketConfig() { IsChecked = defaultChecked, PrintTicketEnum = enumTest });
                }
            }
            return tickets;
        }





    }
}
