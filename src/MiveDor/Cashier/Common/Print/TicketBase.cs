/*
 * Holds the settings shared by ticket types and offers helpers that turn plain text, stored
 * variable values, column pairs and barcodes into RowTemplate rows. Every property setter goes
 * through SetProperty, which stores the value and raises PropertyChanged only when it differs from
 * the old one. Most row builders forward to the five-argument BuildGeneralText with fixed
 * alignment, line and font choices. BuildSingleData reads from the values list, and
 * BuildTitleTemplate reads Title and IsReprinting through GetTitle. BuildTemplateData and
 * OnContentChanged are empty virtual hooks for derived tickets.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace MiveDor.Cashier.Common.Print
{
    /// <summary>
    /// Implements INotifyPropertyChanged so a bound view refreshes when ticket settings change;
    /// property names come from CallerMemberName in SetProperty.
    /// </summary>
    public class TicketBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Appended to Title by GetTitle when IsReprinting is true.
        /// </summary>
        private const string ReprintingMark = "(补打)";
        /// <summary>
        /// Starts at 1, not 0, for a new ticket.
        /// </summary>
        private int _flowPlace = 1;
        private PrintTicketEnum _ticketType;
        private string _title;
        public int FlowPlace
        {
            get
            {
                return _flowPlace;
            }
            set
            {
                // SetProperty has already raised PropertyChanged for FlowPlace, so this second
                // Invoke makes listeners see the event twice for each real change; an unchanged
                // value raises nothing.
                if (SetProperty(ref _flowPlace, value))
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FlowPlace)));
            }
        }

        public PrintTicketEnum TicketType
        {
            get
            {
                return _ticketType;
            }
            set
            {
                SetProperty(ref _ticketType, value);
            }
        }
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetProperty(ref _title, value);
            }
        }
        private bool isLoginMember;

        public bool IsLoginMember
        {
            get
            {
                return isLoginMember;
            }
            set
            {
                SetProperty(ref isLoginMember, value);
            }
        }
        private List<ContentTemplate> _contents;
        public List<ContentTemplate> Contents
        {
            get
            {
                return _contents;
            }
            set
            {
                // OnContentChanged runs only when the list reference differs from the stored one;
                // adding items to the same list does not trigger it.
                if (SetProperty(ref _contents, value))
                    OnContentChanged(_contents);
            }
        }
        /// <summary>
        /// Backed by pageType_, which is declared further down beside the logo fields.
        /// </summary>
        public PagerType pageType
        {
            get
            {
                return pageType_;
            }
            set
            {
                SetProperty(ref pageType_, value);
            }
        }
        private bool _hearderLogoChecked;
        private PagerType pageType_;

        public bool HeaderLogoChecked
        {
            get
            {
                return _hearderLogoChecked;
            }
            set
            {
                SetProperty(ref _hearderLogoChecked, value);
            }
        }
        private bool _enderLogoChcked;

        public bool enderLogoChcked
        {
            get
            {
                return _enderLogoChcked;
            }
            set
            {
                SetProperty(ref _enderLogoChcked, value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _hearderLogoPath;
        public string HearderLogoPath
        {
            get { return _hearderLogoPath; }
            set
            {
                // As with FlowPlace, a changed path raises PropertyChanged for HearderLogoPath
                // twice, once inside SetProperty and once here.
                if (SetProperty(ref _hearderLogoPath, value))
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HearderLogoPath)));
            }
        }
        private string _enderLogoPath;
        public string EnderLogoPath
        {
            get { return _enderLogoPath; }
            set
            {
                // Same double notification as HearderLogoPath, for EnderLogoPath.
                if (SetProperty(ref _enderLogoPath, value))
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EnderLogoPath)));
            }
        }
        private bool _isDefaultTemplate;
        public bool IsDefaultTemplate
        {
            get
            {
                return _isDefaultTemplate;
            }
            set
            {
                SetProperty(ref _isDefaultTemplate, value);
            }
        }
        private List<VariableValueTemplate> _values;
        /// <summary>
        /// Lookup table for BuildSingleData, which matches each entry's Key against an item key; it
        /// must be assigned before that call, because LINQ's FirstOrDefault throws on a null
        /// source.
        /// </summary>
        public List<VariableValueTemplate> values
        {
            get
            {
                return _values;
            }
            set
            {
                SetProperty(ref _values, value);
            }
        }

        private bool _isQueueNumber;
        /// <summary>
        /// 排队小票
        /// </summary>
        public bool IsQueueNumber
        {
            get
            {
                return _isQueueNumber;
            }
            set
            {
                SetProperty(ref _isQueueNumber, value);
            }
        }

        /// <summary>
        /// Empty in this class, so calling it on a plain TicketBase leaves RowTemplateDatas
        /// unchanged.
        /// </summary>
        public virtual void BuildTemplateData()
        {

        }

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add rows without assigning it
        /// first.
        /// </summary>
        private List<RowTemplate> _rowTemplateDatas = new List<RowTemplate>();
        public List<RowTemplate> RowTemplateDatas
        {
            get
            {
                return _rowTemplateDatas;
            }
            set
            {
                SetProperty(ref _rowTemplateDatas, value);
            }
        }
        private OrderSource _orderSource;
        public OrderSource OrderSource
        {
            get
            {
                return _orderSource;
            }
            set
            {
                SetProperty(ref _orderSource, value);
            }
        }


        private bool _isReprinting;
        public bool IsReprinting
        {
            get
            {
                return _isReprinting;
            }
            set
            {
                SetProperty(ref _isReprinting, value);
            }
        }
        /// <summary>
        /// 打印1空格
        /// </summary>
        /// <returns></returns>
        public RowTemplate BuildEmpty1LineTemplate()
        {
            // The content is made only of spaces, giving a blank-looking single-text row; Key is
            // TicketType rather than None, unlike BuildLine.
            return new RowTemplate
            {
                ControlType = ControlType.Single,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.NomalFont,
                Key = TicketKeyType.TicketType,
                LineStyle = LineStyle.None,
                Content = "　　　   "
            };
        }

        /// <summary>
        /// With no arguments this gives a centered MiddleLine row with empty content and Key None,
        /// i.e. a plain divider.
        /// </summary>
        public RowTemplate BuildLine(AlignStyle alignStyle = AlignStyle.Center, LineStyle lineStyle = LineStyle.MiddleLine, string content = "")
        {
            return new RowTemplate
            {
                ControlType = ControlType.Single,
                AlignStyle = alignStyle,
                FontStyle = FontStyle.NomalFont,
                Key = TicketKeyType.None,
                LineStyle = lineStyle,
                Content = content
            };
        }

        /// <summary>
        /// A centered MiddleLine row carrying the title, e.g. "-----消费信息-----".
        /// </summary>
        public RowTemplate BuildLine(string title)
        {
            return BuildLine(AlignStyle.Center, LineStyle.MiddleLine, title);
        }
        /// <summary>
        /// 构建通用文字模板
        /// </summary>
        /// <param name="alignStyle">文字对齐方式</param>
        /// <param name="lineStyle">线型</param>
        /// <param name="fontStyle">字体样式</param>
        /// <param name="ticketKey">打印标签</param>
        /// <param name="text">打印的文字</param>
        /// <returns></returns>
        public RowTemplate BuildGeneralText(AlignStyle alignStyle, LineStyle lineStyle, FontStyle fontStyle, TicketKeyType ticketKey, string text = "")
        {
            // Every text overload ends here; the row is always ControlType.Single, and only the
            // caller chooses alignment, line, font, key and text.
            return new RowTemplate
            {
                ControlType = ControlType.Single,
                AlignStyle = alignStyle,
                FontStyle = fontStyle,
                Key = ticketKey,
                LineStyle = lineStyle,
                Content = text
            };
        }

        public RowTemplate BuildGeneralText(string text, FontStyle fontStyle = FontStyle.NomalFont, AlignStyle alignStyle = AlignStyle.Left)
        {
            // Fixes the key to GenerialText and the line to None; only font and alignment are
            // optional here.
            return BuildGeneralText(alignStyle, LineStyle.None, fontStyle, TicketKeyType.GenerialText, text);
        }

        /// <summary>
        /// GenerialText row built from named arguments; left aligned, unruled and normal font unless
        /// given.
        /// </summary>
        public RowTemplate BuildGeneralText(string content, AlignStyle alignStyle = AlignStyle.Left, LineStyle lineStyle = LineStyle.None, FontStyle fontStyle = FontStyle.NomalFont)
        {
            return BuildGeneralText(alignStyle, lineStyle, fontStyle, TicketKeyType.GenerialText, content);
        }

        public RowTemplate BuildSingleData(string itemKey, AlignStyle alignStyle, LineStyle lineStyle, FontStyle fontStyle, string prefix = "")
        {
            // Takes the first entry whose Key equals itemKey, so with duplicate keys later entries
            // are ignored.
            var val = values.FirstOrDefault(o => o.Key == itemKey);
            // A missing key yields null instead of a row, so callers must skip or filter null
            // rows.
            if (val == null)
                return null;
            // Key, and so the ticket label, is left at its default here. The colon is the
            // full-width "：": prefix "订单号" with value "A12" gives "订单号：A12", and an empty prefix
            // still leaves the leading "：".
            return new RowTemplate
            {
                ControlType = ControlType.Single,
                AlignStyle = alignStyle,
                FontStyle = fontStyle,
                LineStyle = lineStyle,
                Content = $"{prefix}：{val.Value}"

            };
        }

        /// <summary>
        /// Left aligned, unruled, normal font. The templates pass the label as title or as content;
        /// either one becomes the prefix.
        /// </summary>
        public RowTemplate BuildSingleData(string itemKey, string title = "", string content = "")
        {
            // A non-empty title wins; otherwise content is the prefix. BuildSingleData("no", "",
            // "单号") and BuildSingleData("no", "单号") give the same row.
            return BuildSingleData(itemKey, AlignStyle.Left, LineStyle.None, FontStyle.NomalFont, string.IsNullOrEmpty(title) ? content : title);
        }

        public RowTemplate BuildSingleCenter(string content, FontStyle fontStyle = FontStyle.NomalFont)
        {
            return BuildGeneralText(AlignStyle.Center, LineStyle.None, fontStyle, TicketKeyType.GenerialText, content);
        }
        public RowTemplate BuildSingleLeft(string content, FontStyle fontStyle = FontStyle.NomalFont)
        {
            return BuildGeneralText(AlignStyle.Left, LineStyle.None, fontStyle, TicketKeyType.GenerialText, content);
        }

        /// <summary>
        /// Builds a left/right pair whose widths come from percent, e.g. titles ("合计", "12.00")
        /// with percent (60, 40) gives "合计" on the left at 60 and "12.00" on the right at 40.
        /// </summary>
        public RowTemplate BuildTwoColumnData(Tuple<string, string> titles, Tuple<int, int> percent)
        {
            try
            {
                List<ColumnTemplate> list = new List<ColumnTemplate>();
                ColumnTemplate template1 = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.Left,
                    LineStyle = LineStyle.None,
                    FontStyle = FontStyle.NomalFont,
                    Content = titles.Item1 ?? "",
                    Prefix = "",
                    Percent = percent.Item1
                };
                list.Add(template1);
                // Content turns a null second title into "", but Suffix takes titles.Item2 as
                // given, so it can stay null.
                ColumnTemplate template2 = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.Right,
                    LineStyle = LineStyle.None,
                    FontStyle = FontStyle.NomalFont,
                    Content = titles.Item2 ?? "",
                    Percent = percent.Item2,
                    Prefix = "",
                    Suffix = titles.Item2
                };
                list.Add(template2);
                // Content here is a Tuple of the two ColumnTemplate objects, while
                // BuildRowLeftRight stores a List; code reading rows must handle both shapes.
                return new RowTemplate
                {
                    ControlType = ControlType.TwoColums,
                    AlignStyle = AlignStyle.Right,
                    FontStyle = FontStyle.NomalFont,
                    LineStyle = LineStyle.None,
                    Content = new Tuple<ColumnTemplate, ColumnTemplate>(template1, template2)
                };
            }
            catch (Exception)
            {
                // A null titles or percent argument throws NullReferenceException inside the try
                // and ends here, so the caller gets null, not an exception.
                return null;
            }
        }

        public RowTemplate BuildRowLeftRight(ColumnTemplate left, ColumnTemplate right)
        {
            // Changes the caller's ColumnTemplate objects in place, so any earlier alignment on
            // them is overwritten and shared instances change too.
            left.AlignStyle = AlignStyle.Left;
            right.AlignStyle = AlignStyle.Right;
            List<ColumnTemplate> list = new List<ColumnTemplate>
            {
                left,
                right
            };
            // Marked MuilColums, not TwoColums, even though it always holds exactly two columns.
            return new RowTemplate
            {
                ControlType = ControlType.MuilColums,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.NomalFont,
                LineStyle = LineStyle.None,
                Content = list
            };
        }

        public RowTemplate BuildTitleTemplate()
        {
            // Uses GetTitle, so a reprinted ticket shows the reprint mark; the overload below
            // prints the given title as is, without the mark.
            var title = GetTitle();
            return BuildGeneralText(AlignStyle.Center, LineStyle.None, FontStyle.W_H_Bold, TicketKeyType.GenerialText,
                title);
        }
        public RowTemplate BuildTitleTemplate(string title)
        {
            return BuildGeneralText(AlignStyle.Center, LineStyle.None, FontStyle.W_H_Bold, TicketKeyType.GenerialText,
                title);
        }

        protected string GetTitle()
        {
            if (IsReprinting)
            {
                // E.g. Title "结账单" with IsReprinting true gives "结账单(补打)"; a null Title gives just
                // "(补打)", since string concatenation treats null as empty.
                return Title + ReprintingMark;
            }
            return Title;
        }

        public RowTemplate BuildBarcode(string code)
        {
            // LineStyle and Key stay at their default values; only alignment, control type, code
            // and font are set.
            return new RowTemplate
            {
                AlignStyle = AlignStyle.Center,
                ControlType = ControlType.BarCode,
                Content = code,
                FontStyle = FontStyle.NomalFont
            };
        }

        /// <summary>
        /// Called from the Contents setter after the new list is stored, so _contents already holds
        /// newContents when an override runs.
        /// </summary>
        protected virtual void OnContentChanged(List<ContentTemplate> newContents)
        {

        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses the default equality for T, so for lists and other reference types this
            // compares references: assigning the same list does nothing and raises no event.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            // Runs after the field is written, so handlers that read the property already see the
            // new value.
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            return true;
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
