/*
 * Turns a text file of barcodes into an import result. ChoiceDocument reads the file, looks each
 * barcode up through ProductService, and splits the barcodes into found products and unmatched
 * barcodes. Results are published only after the whole file has been processed: the Products and
 * FailBarcodes collections are replaced and the two counts are set, so bound views see one
 * complete update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Service.Product;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 导入商品：txt 文档每行一个商品条码，按条码在本地商品中查找，找到的列入导入结果，找不到的计入失败条数
    /// </summary>
    public class ImportProductViewModel : MiveDorViewModelBase
    {
        private readonly ProductService _productService = new ProductService();

        public ImportProductViewModel() : base(null)
        {
        }

        private ObservableCollection<ProductInfoDto> _products = new ObservableCollection<ProductInfoDto>();

        /// <summary>
        /// 导入成功的商品
        /// </summary>
        public ObservableCollection<ProductInfoDto> Products
        {
            get { return _products; }
            set
            {
                // Equals compares collection references, so assigning the same instance again
                // raises no notification.
                if (Equals(_products, value)) return;
                _products = value;
                OnPropertyChanged(nameof(Products));
            }
        }

        private int _sucessCount;

        /// <summary>
        /// 导入成功条数
        /// </summary>
        public int SucessCount
        {
            get { return _sucessCount; }
            set
            {
                if (_sucessCount == value) return;
                _sucessCount = value;
                OnPropertyChanged(nameof(SucessCount));
            }
        }

        private int _noSucessCount;

        /// <summary>
        /// 导入失败条数（条码在本地找不到商品）
        /// </summary>
        public int NoSucessCount
        {
            get { return _noSucessCount; }
            set
            {
                if (_noSucessCount == value) return;
                _noSucessCount = value;
                OnPropertyChanged(nameof(NoSucessCount));
            }
        }

        private ObservableCollection<string> _failBarcodes = new ObservableCollection<string>();

        /// <summary>
        /// 找不到商品的条码
        /// </summary>
        public ObservableCollection<string> FailBarcodes
        {
            get { return _failBarcodes; }
            set
            {
                if (Equals(_failBarcodes, value)) return;
                _failBarcodes = value;
                OnPropertyChanged(nameof(FailBarcodes));
            }
        }

        /// <summary>
        /// 处理文档：逐行读取条码（空行跳过，同一条码只导入一次）
        /// </summary>
        public void ChoiceDocument(string path)
        {
            // Results collect in local lists, so a failure part way through leaves the bound
            // collections as they were.
            var products = new List<ProductInfoDto>();
            var fails = new List<string>();
            try
            {
                // Example: the lines " 690123", "" and "690123 " all trim, the empty line is
                // dropped, and Distinct leaves one barcode to look up.
                var barcodes = File.ReadAllLines(path, Encoding.UTF8)
                    .Select(o => o.Trim())
                    .Where(o => o.Length > 0)
                    .Distinct()
                    .ToList();
                foreach (var barcode in barcodes)
                {
                    // When several products share a barcode only the first is kept, and a null
                    // result counts the same as no match.
                    var product = _productService.GetProductsByBarcode(barcode)?.FirstOrDefault();
                    if (product == null)
                    {
                        fails.Add(barcode);
                        continue;
                    }
                    products.Add(product);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"导入商品文档{path}失败---{ex}");
                ShowToast("读取文档失败");
                // Nothing was imported, so the window stays open.
                NoSucessCount = Math.Max(1, fails.Count);
                return;
            }

            // The collections are replaced rather than cleared and refilled, so each import gives
            // the view one change notification per collection.
            Products = new ObservableCollection<ProductInfoDto>(products);
            FailBarcodes = new ObservableCollection<string>(fails);
            SucessCount = products.Count;
            NoSucessCount = fails.Count;
        }
    }
}
