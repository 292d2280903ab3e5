/*
 * Backs the label printing settings screen. It loads the printer in use and, when asked, the
 * templates of one label type, and shows the selected template on a canvas supplied by the caller.
 * Assigning selectedLabelTemplateMode triggers ShowLabelPreview, so the preview depends on the
 * canvas being set first. Save rewrites the whole template file at
 * LabelPrinteService.LabelTemplatePath and stores the printer as a configuration value; in print
 * mode only the printer is saved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Prism.Commands;
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Print.LabelPrinter;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 标签打印设置：选择某类标签使用的模板并预览，保存标签打印机，试打印
    /// </summary>
    public class LabelPrintViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly LabelPrinteService _labelPrinteService = GlobalContainer.Resolve<LabelPrinteService>();
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private readonly LabelType _labelType;
        private readonly bool _autoResizeToRulerArea;

        /// <param name="labelType">标签类型</param>
        /// <param name="loadTemplates">打开时读取该类型的模板并选中默认模板</param>
        /// <param name="canvas">预览画布</param>
        /// <param name="isPrintMode">打印模式：只选模板不改设置</param>
        /// <param name="autoResizeToRulerArea">预览按标尺区域缩放</param>
        public LabelPrintViewModel(LabelType labelType, bool loadTemplates, Canvas canvas, bool isPrintMode, bool autoResizeToRulerArea)
        {
            _labelType = labelType;
            _autoResizeToRulerArea = autoResizeToRulerArea;
            LabelShowCanvas = canvas;
            IsPrintMode = isPrintMode;
            // Falls back to an empty printer model when none is in use, so LabelPrinter is never
            // null for binding or saving.
            LabelPrinter = _labelPrinteService.GetUsingLabelPrinterModel() ?? new LabelPrinterModel();
            SaveCommand = new DelegateCommand(Save);
            TestPrintCommand = new DelegateCommand(TestPrint);
            if (loadTemplates)
            {
                // Only templates whose LabelType matches the requested type are offered.
                var templates = _labelPrinteService.GetAllLabelTemplates().FindAll(o => o.LabelType == (int)labelType);
                LabelTemplates = new ObservableCollection<LabelTemplateModel>(templates);
                // Runs after LabelShowCanvas is assigned, so the setter's preview draws the
                // initial template. The default template is chosen, otherwise the first one, and
                // the value is null when the type has no templates.
                selectedLabelTemplateMode = templates.FirstOrDefault(o => o.IsDefaultTemplate) ?? templates.FirstOrDefault();
            }
        }

        /// <summary>
        /// 预览画布
        /// </summary>
        public Canvas LabelShowCanvas { get; set; }

        /// <summary>
        /// 打印模式
        /// </summary>
        public bool IsPrintMode { get; }

        /// <summary>
        /// 标签打印机
        /// </summary>
        public LabelPrinterModel LabelPrinter { get; }

        /// <summary>
        /// 可选的打印机品牌（决定打印指令）
        /// </summary>
        public List<KeyValuePair<LabelPrinterBrand, string>> Brands { get; } = EnumUtil.GetEnumMetas(typeof(LabelPrinterBrand))
            .Select(o => new KeyValuePair<LabelPrinterBrand, string>((LabelPrinterBrand)o.Value, o.Name)).ToList();

        /// <summary>
        /// 该类型的模板
        /// </summary>
        public ObservableCollection<LabelTemplateModel> LabelTemplates { get; } = new ObservableCollection<LabelTemplateModel>();

        private LabelTemplateModel _selectedLabelTemplateMode;

        /// <summary>
        /// 选中的模板，选中后预览
        /// </summary>
        public LabelTemplateModel selectedLabelTemplateMode
        {
            get { return _selectedLabelTemplateMode; }
            set
            {
                // The preview is redrawn only when the selection actually changes, because
                // SetProperty returns false for an equal value.
                if (SetProperty(ref _selectedLabelTemplateMode, value))
                {
                    ShowLabelPreview(value);
                }
            }
        }

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand TestPrintCommand { get; }

        /// <summary>
        /// 在画布上预览模板
        /// </summary>
        public void ShowLabelPreview(LabelTemplateModel template)
        {
            if (LabelShowCanvas == null || template == null)
                return;

            // Cleared first so the elements of the previous template do not stay under the new
            // preview.
            LabelShowCanvas.Children.Clear();
            LabelPreviewHelper.LabelPreview(LabelShowCanvas, template, LabelPreviewHelper.RulerLengthPixel, _autoResizeToRulerArea);
        }

        /// <summary>
        /// 保存：选中的模板设为该类型的默认模板，保存标签打印机
        /// </summary>
        private void Save()
        {
            // In print mode the template defaults are left untouched and only the printer settings
            // are saved.
            if (!IsPrintMode && selectedLabelTemplateMode != null)
            {
                // Reloads the full list from the service instead of using LabelTemplates, so
                // templates of other types are written back unchanged.
                var all = _labelPrinteService.GetAllLabelTemplates();
                foreach (var template in all.Where(o => o.LabelType == (int)_labelType))
                {
                    // Each template of this type is flagged by name match. For example, with
                    // templates A, B and C and B selected, only B ends up as the default.
                    template.IsDefaultTemplate = template.LabelTemplateName == selectedLabelTemplateMode.LabelTemplateName;
                }

                Infrastructure.IO.FileUtil.SaveText(LabelPrinteService.LabelTemplatePath, Newtonsoft.Json.JsonConvert.SerializeObject(all));
            }

            _dictionaryService.SaveConfigJson(LabelPrinteService.LabelPrinterConfigKey, LabelPrinter);
            Toast.Show("保存成功");
        }

        private async void TestPrint()
        {
            if (selectedLabelTemplateMode == null)
            {
                Toast.Show("请先选择标签模板");
                return;
            }

            // Item1 reports whether the print was sent, and Item2 carries the message shown when
            // it was not.
            var result = await _labelPrinteService.TestPrint(selectedLabelTemplateMode, LabelPrinter);
            Toast.Show(result.Item1 ? "已发送试打印" : result.Item2);
            _logger.Info($"标签试打印：{result.Item1}，{result.Item2}");
        }
    }
}
