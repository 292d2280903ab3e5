/*
 * Groups a list of CoolType items under alphabetical headers and runs a letter index that scrolls
 * the list to a chosen header. Assigning Types runs Init. Init fills one SortedDictionary per
 * letter A–Z plus a '#' bucket, and seeds each with a header item. It files each item by the first
 * character of its name: ASCII letters are used directly, other characters go through their first
 * Pinyin4net reading, and '#' is used when there is no reading. It then publishes the non-empty
 * buckets, A–Z then '#', as a new ShowType list. The mouse and touch handlers show a floating
 * bubble with the letter under the pointer, and releasing on a letter scrolls aToZListBox to that
 * letter's header; clicking an item's TextBlock passes its Id to SelectedCommand.
 */
using HandyControl.Data;
using Pinyin4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Controls.Controls
{
    /// <summary>
    /// CoolListBox.xaml 的交互逻辑
    /// </summary>
    public partial class CoolListBox : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Command that TextBlock_MouseDown invokes with the clicked item's Id; it has no default
        /// value.
        /// </summary>
        public static readonly DependencyProperty SelectedCommandProperty = DependencyProperty.Register(
    nameof(SelectedCommand), typeof(ICommand), typeof(CoolListBox), new PropertyMetadata(default(ICommand)));
        public ICommand SelectedCommand
        {
            get { return (ICommand)GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }

        /// <summary>
        /// Dataset包
        /// </summary>
        public static readonly DependencyProperty TypesProperty = DependencyProperty.Register
            (nameof(Types), typeof(List<CoolType>), typeof(CoolListBox), new PropertyMetadata(null, OnTypesChanged));
        /// <summary>
        /// Source items. Only assigning a new value raises OnTypesChanged and rebuilds ShowType;
        /// adding to or removing from the same List instance does not, because the property system
        /// sees no change of value.
        /// </summary>
        public List<CoolType> Types
        {
            get { return (List<CoolType>)GetValue(TypesProperty); }
            set { SetValue(TypesProperty, value); }
        }
        /// <summary>
        /// 最近使用
        /// </summary>
        public static readonly DependencyProperty RecentlyProperty = DependencyProperty.Register
            (nameof(Recently), typeof(ObservableCollection<CoolType>), typeof(CoolListBox), new PropertyMetadata(null));
        /// <summary>
        /// Recently used items, read only by Init to show or collapse grid. It has no change
        /// callback, so a new Recently value is reflected only the next time Types is assigned.
        /// </summary>
        public ObservableCollection<CoolType> Recently
        {
            get { return (ObservableCollection<CoolType>)GetValue(RecentlyProperty); }
            set { SetValue(RecentlyProperty, value); }
        }
        /// <summary>
        /// Change callback for Types: casts the owner back to the control and rebuilds the grouped
        /// list.
        /// </summary>
        private static void OnTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CoolListBox = (CoolListBox)d;

            CoolListBox.Init();
        }
        /// <summary>
        /// 显示Data数据
        /// </summary>
        public static readonly DependencyProperty ShowTypeProperty = DependencyProperty.Register
    (nameof(ShowType), typeof(List<CoolType>), typeof(CoolListBox), new PropertyMetadata(null));
        /// <summary>
        /// Output of Init: a flat list of header and item entries that Mouse_Up searches by Name
        /// and then uses by index. Init replaces it with a new List on each run rather than editing
        /// the old one.
        /// </summary>
        public List<CoolType> ShowType
        {
            get { return (List<CoolType>)GetValue(ShowTypeProperty); }
            set { SetValue(ShowTypeProperty, value); }
        }
        /// <summary>
        /// One bucket per initial letter, keyed by the item's Name so each bucket enumerates in
        /// string-sort order; Init seeds each with a header entry whose key is the letter itself.
        /// </summary>
        SortedDictionary<string, CoolType> dicA = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicB = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicC = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicD = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicE = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicF = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicG = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicH = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicI = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicJ = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicK = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicL = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicM = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicN = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicO = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicP = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicQ = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicR = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicS = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicT = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicU = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicV = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicW = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicX = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicY = new SortedDictionary<string, CoolType>();
        SortedDictionary<string, CoolType> dicZ = new SortedDictionary<string, CoolType>();
        /// <summary>
        /// Bucket for names whose routing string is not one of A–Z; its header is '#' and it is
        /// appended after Z.
        /// </summary>
        SortedDictionary<string, CoolType> dicOther = new SortedDictionary<string, CoolType>();
        /// <summary>
        /// InitializeComponent creates the named elements (grid, nullborder, border, text,
        /// aToZListBox) that Init and the handlers use, so it has to run before any Types value is
        /// applied.
        /// </summary>
        public CoolListBox()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 分类
        /// </summary>
        private void Init()
        {
            // Rebuilds ShowType from Types. The recent-use grid is visible only when Recently
            // holds at least one item, and nullborder is shown only when Types is empty.
            if (Recently == null || Recently.Count == 0)
            {
                grid.Visibility = Visibility.Collapsed;
            }
            else
            {
                grid.Visibility = Visibility.Visible;
            }
            if (Types.Count == 0)
            {
                nullborder.Visibility = Visibility.Visible;
            }
            else
            {
                nullborder.Visibility = Visibility.Collapsed;
            }
            //添加头部
            dicA.Clear();
            // Clearing before re-adding the header keeps repeated runs from stacking old items.
            // Because the header key equals the letter, an item named exactly "A" collides with it
            // and AddDicToinary stores that item under a GUID-suffixed key.
            dicA.Add("A", new CoolType() { Name = "A", Title = true });
            dicB.Clear();
            dicB.Add("B", new CoolType() { Name = "B", Title = true });
            dicC.Clear();
            dicC.Add("C", new CoolType() { Name = "C", Title = true });
            dicD.Clear();
            dicD.Add("D", new CoolType() { Name = "D", Title = true });
            dicE.Clear();
            dicE.Add("E", new CoolType() { Name = "E", Title = true });
            dicF.Clear();
            dicF.Add("F", new CoolType() { Name = "F", Title = true });
            dicG.Clear();
            dicG.Add("G", new CoolType() { Name = "G", Title = true });
            dicH.Clear();
            dicH.Add("H", new CoolType() { Name = "H", Title = true });
            dicI.Clear();
            dicI.Add("I", new CoolType() { Name = "I", Title = true });
            dicJ.Clear();
            dicJ.Add("J", new CoolType() { Name = "J", Title = true });
            dicK.Clear();
            dicK.Add("K", new CoolType() { Name = "K", Title = true });
            dicL.Clear();
            dicL.Add("L", new CoolType() { Name = "L", Title = true });
            dicM.Clear();
            dicM.Add("M", new CoolType() { Name = "M", Title = true });
            dicN.Clear();
            dicN.Add("N", new CoolType() { Name = "N", Title = true });
            dicO.Clear();
            dicO.Add("O", new CoolType() { Name = "O", Title = true });
            dicP.Clear();
            dicP.Add("P", new CoolType() { Name = "P", Title = true });
            dicQ.Clear();
            dicQ.Add("Q", new CoolType() { Name = "Q", Title = true });
            dicR.Clear();
            dicR.Add("R", new CoolType() { Name = "R", Title = true });
            dicS.Clear();
            dicS.Add("S", new CoolType() { Name = "S", Title = true });
            dicT.Clear();
            dicT.Add("T", new CoolType() { Name = "T", Title = true });
            dicU.Clear();
            dicU.Add("U", new CoolType() { Name = "U", Title = true });
            dicV.Clear();
            dicV.Add("V", new CoolType() { Name = "V", Title = true });
            dicW.Clear();
            dicW.Add("W", new CoolType() { Name = "W", Title = true });
            dicX.Clear();
            dicX.Add("X", new CoolType() { Name = "X", Title = true });
            dicY.Clear();
            dicY.Add("Y", new CoolType() { Name = "Y", Title = true });
            dicZ.Clear();
            dicZ.Add("Z", new CoolType() { Name = "Z", Title = true });
            dicOther.Clear();
            dicOther.Add("#", new CoolType() { Name = "#", Title = true });

            // Filled only after every item has been routed, so each bucket is complete and sorted
            // when it is read.
            List<CoolType> showData = new List<CoolType>();
            //分类
            foreach (var item in Types)
            {
                // ASCII letters use their upper-case form as the bucket letter, so "apple" and
                // "Apple" both go to dicA.
                if (IsFirstLetterEnglish(item.Name))
                {
                    var text = char.ToUpperInvariant(item.Name[0]);
                    this.AddDicToinary(text.ToString(), item);
                }
                else if (PinyinHelper.ToHanyuPinyinStringArray(item.Name.First()) == null)
                {
                    // When PinyinHelper returns null for the first character, the empty string
                    // matches no letter case, so the item reaches dicOther through the default
                    // branch.
                    this.AddDicToinary("", item);
                }
                else
                {

                    // Takes the first reading of the leading character, upper-cases it and keeps
                    // only its first character as the bucket letter, so a reading that begins with
                    // z files the item under Z.
                    string sitePro = PinyinHelper.ToHanyuPinyinStringArray(item.Name.First()).FirstOrDefault().ToUpper();
                    var text = sitePro.Substring(0, 1);
                    this.AddDicToinary(text, item);
                }
            }
            //添加头部到集合
            if (dicA.Count > 1)
            {
                // A bucket with a Count of 1 holds only its header and is skipped, so letters
                // without items get no header. The same rule applies to every bucket below, in A–Z
                // order and then '#'. Example: Types {"Banana", "avocado"} gives A, avocado, B,
                // Banana.
                foreach (var item in dicA)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicB.Count > 1)
            {
                foreach (var item in dicB)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicC.Count > 1)
            {
                foreach (var item in dicC)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicD.Count > 1)
            {
                foreach (var item in dicD)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicE.Count > 1)
            {
                foreach (var item in dicE)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicF.Count > 1)
            {
                foreach (var item in dicF)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicG.Count > 1)
            {
                foreach (var item in dicG)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicH.Count > 1)
            {
                foreach (var item in dicH)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicI.Count > 1)
            {
                foreach (var item in dicI)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicJ.Count > 1)
            {
                foreach (var item in dicJ)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicK.Count > 1)
            {
                foreach (var item in dicK)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicL.Count > 1)
            {
                foreach (var item in dicL)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicM.Count > 1)
            {
                foreach (var item in dicM)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicN.Count > 1)
            {
                foreach (var item in dicN)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicO.Count > 1)
            {
                foreach (var item in dicO)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicP.Count > 1)
            {
                foreach (var item in dicP)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicQ.Count > 1)
            {
                foreach (var item in dicQ)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicR.Count > 1)
            {
                foreach (var item in dicR)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicS.Count > 1)
            {
                foreach (var item in dicS)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicT.Count > 1)
            {
                foreach (var item in dicT)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicU.Count > 1)
            {
                foreach (var item in dicU)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicV.Count > 1)
            {
                foreach (var item in dicV)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicW.Count > 1)
            {
                foreach (var item in dicW)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicX.Count > 1)
            {
                foreach (var item in dicX)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicY.Count > 1)
            {
                foreach (var item in dicY)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicZ.Count > 1)
            {
                foreach (var item in dicZ)
                {
                    showData.Add(item.Value);
                }
            }
            if (dicOther.Count > 1)
            {
                foreach (var item in dicOther)
                {
                    showData.Add(item.Value);
                }
            }
            // Assigning a new list instance makes the property system report a change to anything
            // bound to ShowType.
            ShowType = showData;

        }
        /// <summary>
        /// 判断第一个字符是不是英文字母
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsFirstLetterEnglish(string str)
        {
            // Null or empty strings are not treated as starting with a letter.
            if (string.IsNullOrEmpty(str))
                return false;//不是英文字母开头的

            char firstChar = str[0];
            // Only ASCII A–Z and a–z count; accented Latin letters, digits and CJK characters
            // return false and go to the Pinyin branch in Init.
            return (firstChar >= 'A' && firstChar <= 'Z') || (firstChar >= 'a' && firstChar <= 'z');
        }
        /// <summary>
        /// Dictionary添加数据
        /// </summary>
        /// <param name="first"></param>
        /// <param name="type"></param>
        private void AddDicToinary(string first, CoolType type)
        {
            // Files the item into the bucket named by first, keyed by its Name. When that key
            // already exists, because of a duplicate name or a name equal to the header letter, a
            // new GUID string is appended so both entries are kept. Example: two items named
            // "Apple" are stored as "Apple" and "Apple" plus a GUID, and the suffixed key sorts
            // after the plain one because it starts with it.
            switch (first)
            {
                // Every letter case repeats the same add-or-suffix rule for its own bucket.
                case "A":
                    if (!dicA.ContainsKey(type.Name))
                    {
                        dicA.Add(type.Name, type);
                    }
                    else
                    {
                        dicA.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }

                    break;
                case "B":
                    if (!dicB.ContainsKey(type.Name))
                    {
                        dicB.Add(type.Name, type);
                    }
                    else
                    {
                        dicB.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "C":
                    if (!dicC.ContainsKey(type.Name))
                    {
                        dicC.Add(type.Name, type);
                    }
                    else
                    {
                        dicC.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "D":
                    if (!dicD.ContainsKey(type.Name))
                    {
                        dicD.Add(type.Name, type);
                    }
                    else
                    {
                        dicD.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "E":
                    if (!dicE.ContainsKey(type.Name))
                    {
                        dicE.Add(type.Name, type);
                    }
                    else
                    {
                        dicE.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "F":
                    if (!dicF.ContainsKey(type.Name))
                    {
                        dicF.Add(type.Name, type);
                    }
                    else
                    {
                        dicF.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "G":
                    if (!dicG.ContainsKey(type.Name))
                    {
                        dicG.Add(type.Name, type);
                    }
                    else
                    {
                        dicG.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "H":
                    if (!dicH.ContainsKey(type.Name))
                    {
                        dicH.Add(type.Name, type);
                    }
                    else
                    {
                        dicH.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "I":
                    if (!dicI.ContainsKey(type.Name))
                    {
                        dicI.Add(type.Name, type);
                    }
                    else
                    {
                        dicI.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "J":
                    if (!dicJ.ContainsKey(type.Name))
                    {
                        dicJ.Add(type.Name, type);
                    }
                    else
                    {
                        dicJ.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "K":
                    if (!dicK.ContainsKey(type.Name))
                    {
                        dicK.Add(type.Name, type);
                    }
                    else
                    {
                        dicK.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "L":
                    if (!dicL.ContainsKey(type.Name))
                    {
                        dicL.Add(type.Name, type);
                    }
                    else
                    {
                        dicL.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "M":
                    if (!dicM.ContainsKey(type.Name))
                    {
                        dicM.Add(type.Name, type);
                    }
                    else
                    {
                        dicM.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "N":
                    if (!dicN.ContainsKey(type.Name))
                    {
                        dicN.Add(type.Name, type);
                    }
                    else
                    {
                        dicN.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "O":
                    if (!dicO.ContainsKey(type.Name))
                    {
                        dicO.Add(type.Name, type);
                    }
                    else
                    {
                        dicO.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "P":
                    if (!dicP.ContainsKey(type.Name))
                    {
                        dicP.Add(type.Name, type);
                    }
                    else
                    {
                        dicP.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "Q":
                    if (!dicQ.ContainsKey(type.Name))
                    {
                        dicQ.Add(type.Name, type);
                    }
                    else
                    {
                        dicQ.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "R":
                    if (!dicR.ContainsKey(type.Name))
                    {
                        dicR.Add(type.Name, type);
                    }
                    else
                    {
                        dicR.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "S":
                    if (!dicS.ContainsKey(type.Name))
                    {
                        dicS.Add(type.Name, type);
                    }
                    else
                    {
                        dicS.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "T":
                    if (!dicT.ContainsKey(type.Name))
                    {
                        dicT.Add(type.Name, type);
                    }
                    else
                    {
                        dicT.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "U":
                    if (!dicU.ContainsKey(type.Name))
                    {
                        dicU.Add(type.Name, type);
                    }
                    else
                    {
                        dicU.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "V":
                    if (!dicV.ContainsKey(type.Name))
                    {
                        dicV.Add(type.Name, type);
                    }
                    else
                    {
                        dicV.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "W":
                    if (!dicW.ContainsKey(type.Name))
                    {
                        dicW.Add(type.Name, type);
                    }
                    else
                    {
                        dicW.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "X":
                    if (!dicX.ContainsKey(type.Name))
                    {
                        dicX.Add(type.Name, type);
                    }
                    else
                    {
                        dicX.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "Y":
                    if (!dicY.ContainsKey(type.Name))
                    {
                        dicY.Add(type.Name, type);
                    }
                    else
                    {
                        dicY.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
                case "Z":
                    if (!dicZ.ContainsKey(type.Name))
                    {
                        dicZ.Add(type.Name, type);
                    }
                    else
                    {
                        dicZ.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;

                // Any value that is not exactly one of A–Z, including the empty string from the
                // no-reading branch, goes to dicOther.
                default:

                    if (!dicOther.ContainsKey(type.Name))
                    {
                        dicOther.Add(type.Name, type);
                    }
                    else
                    {
                        dicOther.Add(type.Name + Guid.NewGuid().ToString(), type);
                    }
                    break;
            }
        }
        //动态显示文本
        private void Mouse_Down(object sender, MouseButtonEventArgs e)
        {
            // Shows the bubble with the pressed letter and moves it to the pointer's height within
            // this control, so it lines up with the letter under the cursor or finger.
            TextBlock textblock = sender as TextBlock;
            text.Text = textblock.Text;
            border.Visibility = Visibility.Visible;
            Point point = Mouse.GetPosition(this);
            border.Margin = new Thickness(0, point.Y, 0, 0);
        }
        /// <summary>
        /// Jumps to the header whose Name equals the released letter and whose Title flag is set.
        /// IndexOf returns -1 when that letter has no header in ShowType, which means its bucket
        /// was empty, and the method stops there.
        /// </summary>
        private void Mouse_Up(object sender, MouseButtonEventArgs e)
        {
            TextBlock textblock = sender as TextBlock;
            var firstItem = ShowType.FirstOrDefault(t => t.Name == textblock.Text.ToString() && t.Title);

            int index = ShowType.IndexOf(firstItem);

            if (index == -1) return;
            // Uses the same index into aToZListBox.Items, so it relies on the list box showing
            // ShowType in the same order.
            CoolType itemToScroll = aToZListBox.Items[index] is CoolType item ? item : null;

            if (itemToScroll != null)
            {
                // ScrollIntoView only brings the header somewhere into view; the deferred step
                // below moves it to the top.
                aToZListBox.ScrollIntoView(itemToScroll);

                // 添加延迟以确保ScrollViewer的滚动完成
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Runs at Loaded priority so that the layout pass triggered by ScrollIntoView
                    // has produced the item container before its position is read.
                    var scrollViewer = FindVisualChild<ScrollViewer>(aToZListBox);
                    if (scrollViewer != null)
                    {
                        var container = aToZListBox.ItemContainerGenerator.ContainerFromItem(itemToScroll) as UIElement;
                        if (container != null)
                        {
                            // The container's top relative to the list box plus the current offset
                            // gives the offset that puts the header at the top. Example: a
                            // VerticalOffset of 300 and a container top at 120 scrolls to 420.
                            var position = container.TranslatePoint(new Point(), aToZListBox);
                            scrollViewer.ScrollToVerticalOffset(position.Y + scrollViewer.VerticalOffset);
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.Loaded);
            }
            // Hides the bubble immediately; the scroll correction runs later on the dispatcher.
            border.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Searches the visual tree below parent for an element of type T. The loop breaks only on
        /// a direct child of type T; otherwise each child's subtree result is assigned in turn, so
        /// the returned value comes from the last child searched. It returns default when parent
        /// has no children.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            T child = default;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var current = VisualTreeHelper.GetChild(parent, i);
                if (current is T)
                {
                    child = (T)current;
                    break;
                }
                child = FindVisualChild<T>(current);
            }
            return child;
        }

        /// <summary>
        /// Item click: reads the CoolType from the TextBlock's DataContext and passes its Id to
        /// SelectedCommand.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {

            var type = (sender as TextBlock).DataContext as CoolType;

            SelectedCommand.Execute(type.Id);

        }
        /// <summary>
        /// With the left button held, moving onto another letter updates the bubble's text and
        /// position, so the bubble follows a drag along the index. Hovering without a pressed
        /// button changes nothing.
        /// </summary>
        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            //判断鼠标左键是否按下
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                border.Visibility = Visibility.Visible;
                TextBlock textblock = sender as TextBlock;
                text.Text = textblock.Text;
                Point point = Mouse.GetPosition(this);
                border.Margin = new Thickness(0, point.Y, 0, 0);
            } 
        }

        /// <summary>
        /// Hides the bubble when the pointer leaves a letter; during a drag, TextBlock_MouseEnter
        /// on the next letter shows it again.
        /// </summary>
        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            border.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Marking boundary feedback as handled stops WPF from shifting the window when a touch pan
        /// reaches the end of the scroll range.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A touch release hides the bubble, matching the mouse path that collapses it in Mouse_Up.
        /// </summary>
        private void TextBlock_TouchUp(object sender, TouchEventArgs e)
        {
            border.Visibility = Visibility.Collapsed;
        }
    }
}
