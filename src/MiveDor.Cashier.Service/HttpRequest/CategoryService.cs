/*
 * Category management calls to the goods service. The four methods build the same signed envelope
 * around a request object: the object's JSON is placed under data next to a fixed api_ver and
 * sign_type, a fresh trace_no, the terminal number and the current user id. The dictionary then
 * goes through UnifyAddSign and is POSTed as a JSON object with the login token header to a path
 * under ApplicationConfig.GoodsAddress. The reply string is turned into a
 * DistributedResponseBase<string> by GetObject. Every method reads Global.UserInfo, so a user must
 * be logged in before any of them is called.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Http;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Http.Request;
using System.Net.Http;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Infrastructure.Http;

namespace MiveDor.Cashier.Service.HttpRequest
{
    public class CategoryService : BaseService,ICategoryService
    {
        /// <summary>
        /// The single category is wrapped in a one-element list. parentId is sent as Level1Id, and
        /// pcLevel defaults to 1.
        /// </summary>
        public async Task<DistributedResponseBase<string>> AddCategory(ProductCategoryVo category, string parentId = null, int pcLevel = 1)
        {
            var data = new ProductCategoryAddReq();
            data.CategoryVoList = new List<ProductCategoryVo> { category };
            data.PcLevel = pcLevel;
            data.Level1Id = parentId;


            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("api_ver", "130");
            parameters.Add("data", data.ToJson());
            // The "N" format yields 32 hex digits without hyphens, giving each call a distinct
            // trace number.
            parameters.Add("trace_no", Guid.NewGuid().ToString("N"));
            parameters.Add("sign_type", "2");
            parameters.Add("terminal_no", PosInfo.TerminalNo);
            parameters.Add("user_id", Global.UserInfo.userId.ToString());
            // Every field is added before this call and the returned dictionary replaces the local
            // one, so any field added afterwards would not pass through the signing step.
            parameters = UnifySignTool.UnifyAddSign(parameters);
            var header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            // The whole signed dictionary is serialized as a JSON object for the body, not sent as
            // form fields.
            var strData = await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.Compose(ApplicationConfig.GoodsAddress, "/open/product/category/save"), JsonConvert.SerializeObject(parameters), header);
            return strData.GetObject<DistributedResponseBase<string>>();
        }

        public async Task<DistributedResponseBase<string>> DelectedCategory(ProductCategoryDelReq ids)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("api_ver", "130");
            // The delete request object is serialized whole into data; the rest of the envelope
            // matches AddCategory.
            parameters.Add("data", ids.ToJson());
            parameters.Add("trace_no", Guid.NewGuid().ToString("N"));
            parameters.Add("sign_type", "2");
            parameters.Add("terminal_no", PosInfo.TerminalNo);
            parameters.Add("user_id", Global.UserInfo.userId.ToString());
            parameters = UnifySignTool.UnifyAddSign(parameters);
            var header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            var strData = await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.Compose(ApplicationConfig.GoodsAddress, "/open/product/category/delete"), JsonConvert.SerializeObject(parameters), header);
            return strData.GetObject<DistributedResponseBase<string>>();
        }

        public async Task<DistributedResponseBase<string>> SortCategory(ProductCategorySortReq req)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("api_ver", "130");
            // Same envelope as AddCategory; only the data payload and the "/sort" path differ.
            parameters.Add("data", req.ToJson());
            parameters.Add("trace_no", Guid.NewGuid().ToString("N"));
            parameters.Add("sign_type", "2");
            parameters.Add("terminal_no", PosInfo.TerminalNo);
            parameters.Add("user_id", Global.UserInfo.userId.ToString());
            parameters = UnifySignTool.UnifyAddSign(parameters);
            var header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            var strData = await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.Compose(ApplicationConfig.GoodsAddress, "/open/product/category/sort"), JsonConvert.SerializeObject(parameters), header);
            return strData.GetObject<DistributedResponseBase<string>>();
        }

        public async Task<DistributedResponseBase<string>> UpdateCategory(ProductCategoryPutReq req)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("api_ver", "130");
            parameters.Add("data", req.ToJson());
            parameters.Add("trace_no", Guid.NewGuid().ToString("N"));
            parameters.Add("sign_type", "2");
            parameters.Add("terminal_no", PosInfo.TerminalNo);
            parameters.Add("user_id", Global.UserInfo.userId.ToString());
            parameters = UnifySignTool.UnifyAddSign(parameters);
            var header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            // Same envelope again; the reply string is parsed by GetObject as in the other three
            // methods.
            var strData = await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.Compose(ApplicationConfig.GoodsAddress, "/open/product/category/update"), JsonConvert.SerializeObject(parameters), header);
            return strData.GetObject<DistributedResponseBase<string>>();
        }
    }
}
