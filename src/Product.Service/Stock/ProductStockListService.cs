/*
 * Backs the stock screens of the cashier client: it pages local inventory rows out of the
 * database, loads a province and city list from a cached CSV, writes per-spec inventory rows, and
 * calls the remote goods service for suppliers and batch stock operations. Local paging builds SQL
 * text from three helpers (column list, FROM and joins, extra WHERE filters) and runs a count over
 * the same tables and filter. Each remote call fills a string dictionary with api version, sign
 * type, terminal number, a fresh trace number and the user id, signs it with UnifySignTool,
 * serializes it and posts it with the login token as the Authorization header. Global.UserInfo and
 * PosInfo.TerminalNo are therefore read on every remote call and must be set before any of them
 * runs.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Newtonsoft.Json;
using Product.Core.Interfaces.Stock;
using Product.Data.Helper;
using Product.Data.Sql;
using Product.Infrastructure;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Security;
using Product.Model;
using Product.Model.Product;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Service.Http;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Product.Service.Stock
{
  public class ProductStockListService : SignUtil, IProductStockList
  {
    /// <summary>
    /// Runs the raw SQL built by the paging and REPLACE methods.
    /// </summary>
    private readonly DBHelper _db;
    private readonly ILogger _logger;
    private readonly HttpRequest _httpRequest;
    /// <summary>
    /// Data access for inventory rows, used only by AddInventory.
    /// </summary>
    private readonly EntityBaseDAL<PosProductInventory> _productInventoryDal;
    private readonly FileDownloader _fileDownloader;

    public ProductStockListService(HttpRequest httpRequest, DBHelper db, ILogger logger, EntityBaseDAL<PosProductInventory> productInventoryDal, FileDownloader fileDownloader)
    {
      this._db = db;
      this._logger = logger;
      this._httpRequest = httpRequest;
      this._productInventoryDal = productInventoryDal;
      this._fileDownloader = fileDownloader;
    }

    /// <summary>
    /// The CSV is downloaded only when the local copy is missing, so later calls read the cached
    /// file; it returns null when the file still does not exist after the download attempt, and
    /// otherwise a list that is empty if no row could be mapped.
    /// </summary>
    public async Task<List<CityAreaModel>> GetProvincesCityArea()
    {
      if (!File.Exists(Consts.CityAreaLocal))
      {
        string directoryName = Path.GetDirectoryName(Consts.CityAreaLocal);
        // The target folder is created first so the download has somewhere to write the file.
        if (!Directory.Exists(directoryName))
          Directory.CreateDirectory(directoryName);
        await this._fileDownloader.DownloadFileAsync("http://files.example/common/ProvincesMunicipalities.csv", Consts.CityAreaLocal);
      }
      // Checked again because the download may end without having produced the file.
      if (!File.Exists(Consts.CityAreaLocal))
        return null;
      // Columns are mapped by the header row; nulling HeaderValidated and MissingFieldFound stops
      // missing headers or fields from throwing, so such properties are left at their defaults.
      CsvConfiguration configuration = new CsvConfiguration(CultureInfo.InvariantCulture)
      {
        Encoding = Encoding.UTF8,
        HeaderValidated = null,
        MissingFieldFound = null,
        HasHeaderRecord = true
      };
      using (StreamReader streamReader = new StreamReader(Consts.CityAreaLocal))
      {
        using (CsvReader csv = new CsvReader(streamReader, configuration, false))
        {
          List<CityAreaModel> cityAreaModelList = new List<CityAreaModel>();
          while (csv.Read())
          {
            // A row that fails to map is logged and skipped, and reading goes on with the next
            // row.
            try
            {
              CityAreaModel record = csv.GetRecord<CityAreaModel>();
              cityAreaModelList.Add(record);
            }
            catch (Exception ex)
            {
              // The logged number is one past the rows added so far, so it counts only
              // successfully read rows, not lines in the file.
              this._logger.Error(string.Format("读取数据失败，当前数据行：{0}", cityAreaModelList.Count + 1), ex);
            }
          }
          return cityAreaModelList;
        }
      }
    }

    /// <summary>
    /// Returns the requested page together with the total number of matching rows. pageIndex is
    /// zero based: pageSize 20 and pageIndex 2 give "LIMIT 20 OFFSET 40", and pageSize -1 adds no
    /// LIMIT so every row comes back. searchParam must not be null here because SortName and Sort
    /// are read directly.
    /// </summary>
    public (List<ProductStockExtendDto>, int) SearchProductStocksPaging(
      int pageSize,
      int pageIndex,
      StockMainSearchParam searchParam)
    {
      string causeFields = this.BuildQueryFields();
      string tables = this.BuildTables();
      StringBuilder stringBuilder = new StringBuilder();
      if (pageSize != -1)
        stringBuilder.Append(string.Format("LIMIT {0} OFFSET {1}", pageSize, pageIndex * pageSize));
      // Fixed base filter on product status and two excluded barcodes; BuildWhereClause output
      // starts with " AND", so it appends straight after it.
      string str = " WHERE p.pStatus in (1,4,5) and p.barCode NOT IN ('999999', '999998') " + this.BuildWhereClause(searchParam);
      StringBuilder orderbyField = new StringBuilder();
      // SortName 1 orders by stock quantity, 2 by purchase price (last price when IsLastPrice is
      // set, else average price), and any other value by product creation date.
      switch (searchParam.SortName)
      {
        case 1:
          orderbyField.Append("ppi.invQuantity ");
          break;
        case 2:
          if (searchParam.IsLastPrice)
          {
            orderbyField.Append("ppi.LastPurchasePrice ");
            break;
          }
          orderbyField.Append("ppi.avgPurchasePrice ");
          break;
        default:
          orderbyField.Append("p.createDate ");
          break;
      }
      // Sort true means ascending, false descending.
      if (searchParam.Sort)
        orderbyField.Append(" ASC");
      else
        orderbyField.Append(" DESC");
      // Produces "SELECT columns FROM ... joins WHERE ... order by field dir LIMIT n OFFSET m";
      // the paging text is last because LIMIT must follow ORDER BY.
      string sql = string.Format("SELECT  {0} {1} {2} order by {3} {4}", causeFields, tables, str, orderbyField, stringBuilder);
      if (ApplicationConfig.Debug.IsPrintSql)
        this._logger.Info("构建库存查询sql:" + sql);
      // The count reuses the same tables and WHERE text but no ordering or paging, so it gives the
      // total over all pages.
      string sqlCount = string.Format("SELECT  count(*) {0} {1} ", tables, str);
      return (this._db.SelectList<ProductStockExtendDto>(sql), this._db.SelectCount(sqlCount));
    }

    /// <summary>
    /// Returns an empty string for a null parameter. GoodType "-1" excludes pType 2, "0" keeps
    /// pType 0, "1" and "2" keep pType 1 with weightWay 1 or 2, and any other value adds no type
    /// filter.
    /// </summary>
    private string BuildWhereClause(StockMainSearchParam searchParam)
    {
      if (searchParam == null)
        return "";
      string str = "";
      switch (searchParam.GoodType)
      {
        case "-1":
          str += " AND p.pType<>2 ";
          break;
        case "0":
          str += " AND p.pType==0 ";
          break;
        case "1":
          str += " AND p.pType==1 AND p.weightWay==1";
          break;
        case "2":
          str += " AND p.pType==1 AND p.weightWay==2";
          break;
      }
      // Both "-1" and an empty path mean no category filter; otherwise SqlHelper builds the
      // condition on categoryPath.
      if (searchParam.CategoryPath != "-1" && !string.IsNullOrEmpty(searchParam.CategoryPath))
        str = str + " AND " + SqlHelper.CovnertLeftLikeToComparision("p_category.categoryPath", searchParam.CategoryPath);
      if (!string.IsNullOrEmpty(searchParam.SearchText))
      {
        // Single quotes are doubled because the text is spliced into SQL literals, e.g. "O'Neil"
        // becomes "O''Neil".
        string searchText = searchParam.SearchText.Replace("'", "''");
        // Name, short name and mnemonic code match anywhere, barcode must be equal, and pinyin
        // code matches as a prefix.
        str = str + " AND (p.pName like '%" + searchText + "%' or \r\n                                          p.shortName like '%" + searchText + "%' or \r\n                                          p.barCode = '" + searchText + "' or \r\n                                          p.pinyinCode like '" + searchText + "%' or \r\n                                          p.mnemonicCode like '%" + searchText + "%')";
      }
      return str;
    }

    /// <summary>
    /// Column list for the paging query; p_category.id is aliased to categoryId so it maps to that
    /// property of ProductStockExtendDto.
    /// </summary>
    private string BuildQueryFields()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("ps.specId,");
      stringBuilder.Append("ps.tenantId,");
      stringBuilder.Append("ps.storeId,");
      stringBuilder.Append("p.pType,");
      stringBuilder.Append("p.barCode,");
      stringBuilder.Append("p.pName,");
      stringBuilder.Append("ps.productId,");
      stringBuilder.Append("p_spec.specName,");
      stringBuilder.Append("p.unitId,");
      stringBuilder.Append("p.slaveProductType,");
      stringBuilder.Append("p_unit.puName,");
      stringBuilder.Append("p.supplierId,");
      stringBuilder.Append("p_category.id as categoryId,");
      stringBuilder.Append("p_category.pcName,");
      stringBuilder.Append("p_category.pcNo,");
      stringBuilder.Append("p_category.categoryPath,");
      stringBuilder.Append("p.weightWay,");
      stringBuilder.Append("p.pStatus,");
      stringBuilder.Append("p_ext.timePriceFlag,");
      stringBuilder.Append("p.pointValue,");
      stringBuilder.Append("p.steelyardCode,");
      stringBuilder.Append("p_ext.productArea,");
      stringBuilder.Append("p_ext.batchFlag,");
      stringBuilder.Append("p_ext.productionDate,");
      stringBuilder.Append("p_ext.expire,");
      stringBuilder.Append("p_ext.expireDays,");
      stringBuilder.Append("p.coverImageAddress,");
      stringBuilder.Append("ps.salePrice,");
      stringBuilder.Append("ps.purPrice,");
      stringBuilder.Append("ppi.invQuantity,");
      stringBuilder.Append("ppi.avgPurchasePrice,");
      stringBuilder.Append("ppi.LastPurchasePrice,");
      // Every entry ends in a comma, so the last one is trimmed off to keep the list valid before
      // FROM.
      string str = stringBuilder.ToString();
      if (str.EndsWith(","))
        str = str.Substring(0, str.Length - 1);
      return str;
    }

    /// <summary>
    /// The store relation row is inner joined to its product, so only products linked to a store
    /// row appear; the other tables are left joined with their own status filters, so a product
    /// without category, unit, extra, spec or inventory row still appears with nulls in those
    /// columns.
    /// </summary>
    private string BuildTables()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append(" FROM pos_product_store_relation ps");
      stringBuilder.Append(" INNER JOIN pos_product p ON ps.productId = p.id");
      stringBuilder.Append(" LEFT JOIN pos_product_category p_category  ON p.categoryId = p_category.id AND (p_category.dataStatus = '1' OR p_category.dataStatus = '0' )");
      stringBuilder.Append(" LEFT JOIN pos_product_unit p_unit  ON p.unitId = p_unit.id AND  p_unit.dataStatus = '1'");
      stringBuilder.Append(" LEFT JOIN pos_product_extra p_ext  ON p.id = p_ext.productId AND  p_ext.dataStatus = '1'");
      stringBuilder.Append(" LEFT JOIN pos_product_spec p_spec  ON p.id = p_spec.productId AND  p_spec.psStatus = '1'");
      // Inventory is matched on both product and spec, giving one stock figure per spec row.
      stringBuilder.Append(" LEFT JOIN pos_product_inventory ppi  ON p.id = ppi.productId  AND ps.specId = ppi.productSpecId  AND  ppi.dataStatus in (0,1) ");
      return stringBuilder.ToString();
    }

    /// <summary>
    /// The data field is added only when searchValue is non-empty, so an empty search sends no
    /// filter. A null reply returns an empty result with no code, message or list set.
    /// </summary>
    public async Task<SupplierListResult> GetSupplierList(string searchValue)
    {
      SupplierListResult list = new SupplierListResult();
      Dictionary<string, string> dicParas1 = new Dictionary<string, string>()
      {
        {
          "api_ver",
          "131"
        },
        {
          "sign_type",
          "2"
        },
        {
          "terminal_no",
          PosInfo.TerminalNo
        },
        {
          "trace_no",
          Guid.NewGuid().ToString("N")
        },
        {
          "user_id",
          Global.UserInfo.userId.ToString()
        }
      };
      if (!string.IsNullOrEmpty(searchValue))
      {
        Dictionary<string, string> source = new Dictionary<string, string>();
        source.Add("searchValue", searchValue);
        dicParas1.Add("data", source.ToJson());
      }
      // Signing runs after every field is in the dictionary, so any field added afterwards would
      // not be part of what UnifyAddSign processed.
      dicParas1 = MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(dicParas1);
      string jsonToSend = JsonConvert.SerializeObject(dicParas1);
      Dictionary<string, string> dicHeader = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      ProductResBase<string> productResBase = await this._httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/supplier/list"), jsonToSend, dicHeader);
      if (productResBase == null)
        return list;
      list.Code = productResBase.Code;
      list.Success = productResBase.Success;
      list.Message = productResBase.Message;
      // Data arrives as a JSON string; the list stays unset when it is empty.
      if (productResBase != null && !string.IsNullOrEmpty(productResBase.Data))
      {
        // Every backslash is removed before parsing, e.g. {\"id\":1} becomes {"id":1}; backslashes
        // inside values are removed too.
        string input = Regex.Replace(productResBase.Data, "\\\\", "");
        list.SupplierList = JsonConvert.DeserializeObject<List<InvSupplierVo>>(input);
      }
      return list;
    }

    /// <summary>
    /// Returns only code, success flag and message; any data in the reply is ignored. A null reply
    /// returns a default result.
    /// </summary>
    public async Task<ProductResBase> CreateSupplier(SupplierDetailInfo info)
    {
      ProductResBase result = new ProductResBase();
      Dictionary<string, string> source1 = new Dictionary<string, string>();
      source1.Add("api_ver", "131");
      source1.Add("sign_type", "2");
      source1.Add("data", info.ToJson());
      source1.Add("terminal_no", PosInfo.TerminalNo);
      source1.Add("trace_no", Guid.NewGuid().ToString("N"));
      source1.Add("user_id", Global.UserInfo.userId.ToString());
      Dictionary<string, string> source2 = source1;
      // The signed dictionary is serialized directly, so the posted JSON holds every field plus
      // whatever UnifyAddSign added.
      string jsonToSend = JsonConvert.SerializeObject(MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(source2));
      Dictionary<string, string> dicHeader = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      ProductResBase<string> productResBase = await this._httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/supplier/create"), jsonToSend, dicHeader);
      if (productResBase == null)
        return result;
      result.Code = productResBase.Code;
      result.Success = productResBase.Success;
      result.Message = productResBase.Message;
      return result;
    }

    /// <summary>
    /// Posts a stock-in request to the inbound endpoint; a null reply returns an empty response,
    /// and InboundResponse stays unset when the reply carries no data.
    /// </summary>
    public async Task<BatchWarehouseInResponse> BatchWarehouseIn(
      BatchWarehouseInPara para)
    {
      BatchWarehouseInResponse result = new BatchWarehouseInResponse();
      Dictionary<string, string> source1 = new Dictionary<string, string>();
      source1.Add("api_ver", "131");
      source1.Add("sign_type", "2");
      source1.Add("data", para.ToJson());
      source1.Add("terminal_no", PosInfo.TerminalNo);
      source1.Add("trace_no", Guid.NewGuid().ToString("N"));
      source1.Add("user_id", Global.UserInfo.userId.ToString());
      Dictionary<string, string> source2 = source1;
      string jsonToSend = JsonConvert.SerializeObject(MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(source2));
      Dictionary<string, string> dicHeader = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      ProductResBase<string> taskResult = await this._httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/inbound"), jsonToSend, dicHeader);
      if (taskResult == null)
        return result;
      result.Code = taskResult.Code;
      result.Success = taskResult.Success;
      result.Message = taskResult.Message;
      if (taskResult != null && !string.IsNullOrEmpty(taskResult.Data))
      {
        string input = Regex.Replace(taskResult.Data, "\\\\", "");
        result.InboundResponse = JsonConvert.DeserializeObject<InboundResponse>(input);
      }
      return result;
    }

    /// <summary>
    /// Posts a stock-out request to the outbound endpoint, unpacked the same way as
    /// BatchWarehouseIn into OutboundResponse.
    /// </summary>
    public async Task<BatchWarehouseOutResponse> BatchWarehouseOut(
      BatchWarehouseOutPara para)
    {
      BatchWarehouseOutResponse result = new BatchWarehouseOutResponse();
      Dictionary<string, string> source1 = new Dictionary<string, string>();
      source1.Add("api_ver", "131");
      source1.Add("sign_type", "2");
      source1.Add("data", para.ToJson());
      source1.Add("terminal_no", PosInfo.TerminalNo);
      source1.Add("trace_no", Guid.NewGuid().ToString("N"));
      source1.Add("user_id", Global.UserInfo.userId.ToString());
      Dictionary<string, string> source2 = source1;
      string jsonToSend = JsonConvert.SerializeObject(MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(source2));
      Dictionary<string, string> dicHeader = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      ProductResBase<string> taskResult = await this._httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/outbound"), jsonToSend, dicHeader);
      if (taskResult == null)
        return result;
      result.Code = taskResult.Code;
      result.Success = taskResult.Success;
      result.Message = taskResult.Message;
      if (taskResult != null && !string.IsNullOrEmpty(taskResult.Data))
      {
        string input = Regex.Replace(taskResult.Data, "\\\\", "");
        result.OutboundResponse = JsonConvert.DeserializeObject<OutboundResponse>(input);
      }
      return result;
    }

    /// <summary>
    /// Posts to the inventory batch endpoint and unpacks the reply data into ResponseData.
    /// </summary>
    public async Task<QueryBatchListResponse> QueryBatchList(
      QueryBatchListPara para)
    {
      QueryBatchListResponse result = new QueryBatchListResponse();
      Dictionary<string, string> source1 = new Dictionary<string, string>();
      source1.Add("api_ver", "131");
      source1.Add("sign_type", "2");
      source1.Add("data", para.ToJson());
      source1.Add("terminal_no", PosInfo.TerminalNo);
      source1.Add("trace_no", Guid.NewGuid().ToString("N"));
      source1.Add("user_id", Global.UserInfo.userId.ToString());
      Dictionary<string, string> source2 = source1;
      string jsonToSend = JsonConvert.SerializeObject(MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(source2));
      Dictionary<string, string> dicHeader = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      ProductResBase<string> taskResult = await this._httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/inventoryBatch"), jsonToSend, dicHeader);
      if (taskResult == null)
        return result;
      result.Code = taskResult.Code;
      result.Success = taskResult.Success;
      result.Message = taskResult.Message;
      if (taskResult != null && !string.IsNullOrEmpty(taskResult.Data))
      {
        string input = Regex.Replace(taskResult.Data, "\\\\", "");
        result.ResponseData = JsonConvert.DeserializeObject<QueryBatchListResponse_Data>(input);
      }
      return result;
    }

    /// <summary>
    /// Unlike the other remote calls, this one sends through the shared MiveDorHttpClient and maps
    /// the whole reply with GetObject, so no default response object is built for it.
    /// </summary>
    public async Task<StockCheckResponse> BatchWarehouseCheck(
      BatchWarehouseCheckPara para)
    {
      Dictionary<string, string> source1 = new Dictionary<string, string>();
      source1.Add("api_ver", "131");
      source1.Add("sign_type", "2");
      source1.Add("data", para.ToJson());
      source1.Add("terminal_no", PosInfo.TerminalNo);
      source1.Add("trace_no", Guid.NewGuid().ToString("N"));
      source1.Add("user_id", Global.UserInfo.userId.ToString());
      Dictionary<string, string> source2 = source1;
      string jsonToSend = JsonConvert.SerializeObject(MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(source2));
      Dictionary<string, string> httpHeaders = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      string url = UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/check");
      return (await MiveDorHttpClient.SendAsync(HttpMethod.Post, url, jsonToSend, httpHeaders)).GetObject<StockCheckResponse>();
    }

    /// <summary>
    /// Posts to the waste endpoint and unpacks the reply data into InvWasteListResp.
    /// </summary>
    public async Task<BatchWarehouseCancelResponse> BatchWarehouseCancel(
      BatchWarehouseCancelPara para)
    {
      BatchWarehouseCancelResponse result = new BatchWarehouseCancelResponse();
      Dictionary<string, string> source1 = new Dictionary<string, string>();
      source1.Add("api_ver", "131");
      source1.Add("sign_type", "2");
      source1.Add("data", para.ToJson());
      source1.Add("terminal_no", PosInfo.TerminalNo);
      source1.Add("trace_no", Guid.NewGuid().ToString("N"));
      source1.Add("user_id", Global.UserInfo.userId.ToString());
      Dictionary<string, string> source2 = source1;
      string jsonToSend = JsonConvert.SerializeObject(MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(source2));
      Dictionary<string, string> dicHeader = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      ProductResBase<string> taskResult = await this._httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/waste"), jsonToSend, dicHeader);
      if (taskResult == null)
        return result;
      result.Code = taskResult.Code;
      result.Success = taskResult.Success;
      result.Message = taskResult.Message;
      if (taskResult != null && !string.IsNullOrEmpty(taskResult.Data))
      {
        string input = Regex.Replace(taskResult.Data, "\\\\", "");
        result.InvWasteListResp = JsonConvert.DeserializeObject<InvWasteListResp>(input);
      }
      return result;
    }

    /// <summary>
    /// Looks up the inventory row by spec id alone. With no row, a new one is inserted holding num
    /// as quantity, zero prices, version 0 and status 0 for the current store and tenant; otherwise
    /// num is added to the stored quantity, e.g. 5 plus 3 gives 8, and a negative num lowers it.
    /// The return value is 0 in both cases.
    /// </summary>
    public int AddInventory(long spceId, long productId, decimal num)
    {
      PosProductInventory byWhere = this._productInventoryDal.GetByWhere(string.Format(" productSpecId ={0}", spceId));
      if (byWhere == null)
      {
        byWhere = new PosProductInventory();
        byWhere.StoreId = Global.UserInfo.user_info.storeId;
        byWhere.ProductId = productId;
        byWhere.ProductSpecId = spceId;
        byWhere.DataVersion = 0L;
        byWhere.TenantId = Global.UserInfo.user_info.tenantId;
        byWhere.AvgPurchasePrice = Decimal.Zero;
        byWhere.LastPurchasePrice = Decimal.Zero;
        byWhere.InvQuantity = num;
        byWhere.DataStatus = 0;
        this._productInventoryDal.Insert(byWhere);
      }
      else
      {
        byWhere.InvQuantity += num;
        this._productInventoryDal.UpdateById(byWhere);
      }
      return 0;
    }

    /// <summary>
    /// REPLACE INTO inserts the row, or deletes a row that clashes on a unique key and inserts this
    /// one in its place, so the stored quantity and prices are overwritten rather than added to.
    /// Tenant, store, ids and quantity are formatted into the SQL text, while both prices go in as
    /// parameters; dataVersion and dataStatus are written as 0.
    /// </summary>
    public int UpdateInventory(
      long spceId,
      long productId,
      decimal num,
      string price,
      string lastPrice)
    {
      string sql = "REPLACE INTO  pos_product_inventory (dataVersion,tenantId,storeId,productId,productSpecId,invQuantity,avgPurchasePrice,LastPurchasePrice,dataStatus) VALUES ";
      string str = sql + string.Format("('0',{0},{1},{2},{3},{4},@price,@lastPrice,{5});", Global.UserInfo.user_info.tenantId, Global.UserInfo.user_info.storeId, productId, spceId, num, 0);
      // Returns the affected row count reported by ExecuteNonQuery.
      return this._db.ExecuteNonQuery(str, new { price, lastPrice });
    }

    /// <summary>
    /// Never returns null: an empty InvSupplierVo comes back when the reply is null or carries no
    /// data, and the Success flag of the reply is not checked.
    /// </summary>
    public async Task<InvSupplierVo> GetLastSupplier(long productId, long productSpecId)
    {
      InvSupplierVo result = new InvSupplierVo();
      // Data values are kept as objects so both ids are serialized as JSON numbers.
      Dictionary<string, object> dicParasData = new Dictionary<string, object>();
      dicParasData.Add("productId", productId);
      dicParasData.Add("productSpecId", productSpecId);
      Dictionary<string, string> dicParams = new Dictionary<string, string>()
      {
        {
          "api_ver",
          "131"
        },
        {
          "sign_type",
          "2"
        },
        {
          "data",
          dicParasData.ToJson()
        },
        {
          "terminal_no",
          PosInfo.TerminalNo
        },
        {
          "trace_no",
          Guid.NewGuid().ToString("N")
        },
        {
          "user_id",
          Global.UserInfo.userId.ToString()
        }
      };
      string jsonToSend = JsonConvert.SerializeObject(MiveDor.Cashier.Common.Util.UnifySignTool.UnifyAddSign(dicParams));
      Dictionary<string, string> dicHeader = new Dictionary<string, string>()
      {
        {
          "Authorization",
          Global.UserInfo.loginToken
        }
      };
      ProductResBase<string> resValue = await this._httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/inventory/common/getNewSupplier"), jsonToSend, dicHeader);
      if (resValue != null && !string.IsNullOrEmpty(resValue.Data))
      {
        // Backslashes are stripped as in the other replies before the single supplier is
        // deserialized.
        string input = Regex.Replace(resValue.Data, "\\\\", "");
        result = JsonConvert.DeserializeObject<InvSupplierVo>(input);
      }
      return result;
    }
  }
}
