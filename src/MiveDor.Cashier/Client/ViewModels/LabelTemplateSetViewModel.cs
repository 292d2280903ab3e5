/*
 * Backs the label template designer. It holds every local template in _allLabelTemplates, shows
 * those of the selected label type, and adds, edits or deletes them. Each change is made on the
 * in-memory list; SaveAll then writes the whole list as JSON to the template file, and
 * LoadLabelTemplatesByType rebuilds the visible list. The default flag is kept per type: the first
 * template added for a type becomes its default, and deleting the default passes the flag to
 * another template of that type. The font, size and element lists feed the designer's pickers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 标签模板设计：按标签类型列出模板，新增、修改、删除模板，模板保存在本地模板文件
    /// </summary>
    public class LabelTemplateSetViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 新模板的默认纸张宽度（毫米）
        /// </summary>
        private const int DefaultWidth = 60;

        /// <summary>
        /// 新模板的默认纸张高度（毫米）
        /// </summary>
        private const int DefaultHeight = 40;

        private readonly LabelPrinteService _labelPrinteService;

        /// <summary>
        /// 本地全部模板
        /// </summary>
        public List<LabelTemplateModel> _allLabelTemplates;

        public LabelTemplateSetViewModel(LabelPrinteService labelPrinteService)
        {
            _labelPrinteService = labelPrinteService;
            LabelTypes = new ObservableCollection<QueryReportModel>
            {
                new QueryReportModel { Index = (int)LabelType.ProductPriceLabel, Name = "价签" },
                new QueryReportModel { Index = (int)LabelType.ProductLabel, Name = "商品标签" },
                new QueryReportModel { Index = (int)LabelType.Prepackage, Name = "预包装标签" }
            };
            // Read once here. Later edits work on this list, so the file and the screen stay in
            // step only through SaveAll.
            _allLabelTemplates = _labelPrinteService.GetAllLabelTemplates();
            // Set through the field, so no change notification is raised during construction; the
            // first entry of LabelTypes is selected at start.
            _selectedLabelType = LabelTypes[0];
            LoadLabelTemplatesByType(TemplateLabelType);
        }

        /// <summary>
        /// 可选字号
        /// </summary>
        public List<string> FontSizes { get; } = Enumerable.Range(8, 41).Select(o => $"{o}px").ToList();

        /// <summary>
        /// 可选字重
        /// </summary>
        public List<string> FontWeights { get; } = new List<string> { "Normal", "Bold" };

        /// <summary>
        /// 本机字体
        /// </summary>
        public List<string> FontNames { get; } = System.Windows.Media.Fonts.SystemFontFamilies
            .Select(o => o.FamilyNames.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("zh-cn"), out var name) ? name : o.Source)
            .OrderBy(o => o)
            .ToList();

        /// <summary>
        /// 可选标签类型
        /// </summary>
        public ObservableCollection<QueryReportModel> LabelTypes { get; }

        private QueryReportModel _selectedLabelType;

        /// <summary>
        /// 当前标签类型
        /// </summary>
        public QueryReportModel SelectedLabelType
        {
            get { return _selectedLabelType; }
            set { SetProperty(ref _selectedLabelType, value); }
        }

        /// <summary>
        /// 当前标签类型
        /// </summary>
        public LabelType TemplateLabelType => (LabelType)(SelectedLabelType?.Index ?? 0);

        private ObservableCollection<LabelTemplateModel> _labelTemplates = new ObservableCollection<LabelTemplateModel>();

        /// <summary>
        /// 当前类型的模板
        /// </summary>
        public ObservableCollection<LabelTemplateModel> LabelTemplates
        {
            get { return _labelTemplates; }
            set { SetProperty(ref _labelTemplates, value); }
        }

        private LabelTemplateModel _curLabelTemplateMode;

        /// <summary>
        /// 当前编辑的模板
        /// </summary>
        public LabelTemplateModel CurLabelTemplateMode
        {
            get { return _curLabelTemplateMode; }
            set { SetProperty(ref _curLabelTemplateMode, value); }
        }

        private bool _isAddMode;

        /// <summary>
        /// 新增模式：保存时新建模板
        /// </summary>
        public bool IsAddMode
        {
            get { return _isAddMode; }
            set { SetProperty(ref _isAddMode, value); }
        }

        private string _labelName;

        /// <summary>
        /// 模板名称
        /// </summary>
        public string LabelName
        {
            get { return _labelName; }
            set { SetProperty(ref _labelName, value); }
        }

        /// <summary>
        /// 设计画布宽度（像素）
        /// </summary>
        public int BorderWidth { get; private set; }

        /// <summary>
        /// 设计画布高度（像素）
        /// </summary>
        public int BorderHeight { get; private set; }

        /// <summary>
        /// 记录设计画布的尺寸
        /// </summary>
        public void SetCanvasSize(int width, int height)
        {
            BorderWidth = width;
            BorderHeight = height;
        }

        /// <summary>
        /// 切换标签类型，选中该类型的默认模板（没有默认的选第一个），没有模板时返回false
        /// </summary>
        public bool LoadLabelTemplatesByType(LabelType labelType)
        {
            // If the type is not among LabelTypes, the previous selection stays, while the
            // template list is still filtered by the requested type.
            SelectedLabelType = LabelTypes.FirstOrDefault(o => o.Index == (int)labelType) ?? SelectedLabelType;
            var templates = _allLabelTemplates.FindAll(o => o.LabelType == (int)labelType);
            LabelTemplates = new ObservableCollection<LabelTemplateModel>(templates);
            // The default template is chosen first, then the first template of the type, then
            // null. For example, with templates X and Y where Y is the default, Y is selected.
            CurLabelTemplateMode = templates.FirstOrDefault(o => o.IsDefaultTemplate) ?? templates.FirstOrDefault();
            return templates.Count > 0;
        }

        /// <summary>
        /// 当前类型可以放到标签上的全部项目
        /// </summary>
        public List<LabelTemplateElement> GetLabelTemplateElements()
        {
            // A value with several names is listed once; values without a caption are left out.
            return Enum.GetValues(typeof(EnumLabelTemplateElement)).Cast<EnumLabelTemplateElement>().Distinct()
                .Where(o => o != EnumLabelTemplateElement.SepcialText)
                .Select(o => LabelTemplateElement.FromKeyContent(o, ""))
                .Where(o => !string.IsNullOrEmpty(o.Text))
                .ToList();
        }

        /// <summary>
        /// 项目的默认样式：取当前类型默认模板中的该项目，没有时为null
        /// </summary>
        public LabelTemplateElement GetDefaulTempalteElement(EnumLabelTemplateElement key)
        {
            // Looks in the in-memory list. The result is null when the type has no default
            // template or that template lacks the element.
            var defaultTemplate = _allLabelTemplates.Find(o => o.LabelType == (int)TemplateLabelType && o.IsDefaultTemplate);
            return defaultTemplate?.LabelContents?.Find(o => o.Key == key);
        }

        /// <summary>
        /// 没有模板时的新模板
        /// </summary>
        public LabelTemplateModel GetDefaultTemplate()
        {
            // A single-row template of 60 by 40 millimetres, named after the current type, with no
            // elements and in the Version2 format.
            return new LabelTemplateModel
            {
                LabelType = (int)TemplateLabelType,
                LabelTemplateName = SelectedLabelType?.Name,
                Width = DefaultWidth,
                Height = DefaultHeight,
                RowCount = 1,
                Rows = 1,
                LabelContents = new List<LabelTemplateElement>(),
                FormatVersion = LabelTemplateModel.Version2
            };
        }

        /// <summary>
        /// 保存模板：新增模式新建，否则修改当前模板
        /// </summary>
        public void Save(List<LabelTemplateElement> elements, string backgroundPath)
        {
            // The name is checked first, so nothing changes in memory or on disk when it is blank;
            // the ServiceException message is meant for display.
            if (string.IsNullOrWhiteSpace(LabelName))
            {
                throw new Infrastructure.ExceptionHandling.ServiceException("请输入模板名称");
            }

            var template = CurLabelTemplateMode;
            // Treated as a new template in add mode, when nothing is selected, or when the current
            // template is not in the list, such as one built by GetDefaultTemplate.
            if (IsAddMode || template == null || !_allLabelTemplates.Contains(template))
            {
                // Names are checked per type only, so the same name may exist under another type.
                if (_allLabelTemplates.Any(o => o.LabelType == (int)TemplateLabelType && o.LabelTemplateName == LabelName))
                {
                    throw new Infrastructure.ExceptionHandling.ServiceException("模板名称已存在");
                }

                var baseTemplate = template ?? GetDefaultTemplate();
                // A JSON round trip copies the base template, so the new template shares no
                // objects with the one it started from.
                template = JsonConvert.DeserializeObject<LabelTemplateModel>(JsonConvert.SerializeObject(baseTemplate));
                // The new template becomes the default only when its type had no templates yet.
                template.IsDefaultTemplate = !_allLabelTemplates.Any(o => o.LabelType == (int)TemplateLabelType);
                _allLabelTemplates.Add(template);
            }

            // The fields below overwrite both new and existing templates before the whole list is
            // written.
            template.LabelType = (int)TemplateLabelType;
            template.LabelTemplateName = LabelName;
            template.LabelContents = elements;
            template.ImgPath = backgroundPath;
            template.FormatVersion = LabelTemplateModel.Version2;
            SaveAll();
            IsAddMode = false;
            // Reloading selects the type's default template, so the saved template is selected
            // again on the next line.
            LoadLabelTemplatesByType(TemplateLabelType);
            CurLabelTemplateMode = template;
            _logger.Info($"保存标签模板：{template.LabelTemplateName}");
        }

        /// <summary>
        /// 删除当前模板
        /// </summary>
        public void DeletTemplate()
        {
            var template = CurLabelTemplateMode;
            if (template == null)
                return;

            // Removal is by reference from the in-memory list.
            _allLabelTemplates.Remove(template);
            // The type keeps a default template when another one is left.
            if (template.IsDefaultTemplate)
            {
                // The first remaining template of the same type, in list order, takes the default
                // flag.
                var next = _allLabelTemplates.Find(o => o.LabelType == template.LabelType);
                if (next != null)
                {
                    next.IsDefaultTemplate = true;
                }
            }

            SaveAll();
            _logger.Info($"删除标签模板：{template.LabelTemplateName}");
            LoadLabelTemplatesByType(TemplateLabelType);
        }

        private void SaveAll()
        {
            // Writes the templates of every type, not just the current one, and replaces the file
            // content.
            FileUtil.SaveText(LabelPrinteService.LabelTemplatePath, JsonConvert.SerializeObject(_allLabelTemplates));
        }
    }
}
