/*
 * Keeps a per-spec "learn" counter in the pos_product_ai table using raw SQL run through DBHelper.
 * The counter can either be overwritten with a given value or raised by one, and both paths first
 * look up the spec's row to choose between UPDATE and INSERT. IsFirstGuideAI separately keeps a
 * marker row in pos_product_dic whose presence reports whether the guide has been shown before.
 */
using NLog;
using Product.Core.Interfaces;
using Product.Data;
using Product.Model;
using MiveDor.Cashier.Dtos.Product;
using Product.Data.Helper;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Common.Share;
using Dapper;

namespace Product.Service
{
    /// <summary>
    /// ai 学习
    /// </summary>
    public class ProductAIService : IProductAIService
    {
        private readonly DBHelper _db;
        private readonly ILogger _logger;
        public ProductAIService(ILogger logger, DBHelper db)
        {
            _logger = logger;
            _db = db;
        }

        /// <summary>
        /// 增加ai热度
        /// </summary>
        /// <param name="specid"></param>
        /// <param name="learn"></param>
        /// <returns></returns>
        public void AddOrUpdateAILearning(long specid, int learn)
        {
            // Selects the spec's row only to decide between UPDATE and INSERT. The learn value it
            // returns is not used here.
            var sql = $@"SELECT * FROM pos_product_ai  ai WHERE  ai.specId={specid} ";

            var res = _db.SelectOne<ProductAIDto>(sql);
            if (res != null)
            {
                sql = $@"UPDATE pos_product_ai SET learn={learn}  WHERE specId={specid} ";

                // ExecuteScalar is used as a plain statement runner, and its return value is
                // ignored.
                _db.ExecuteScalar(sql);
            }
            else
            {
                sql = $@"INSERT INTO pos_product_ai (specid, learn)VALUES ({specid}, {learn}) ";

                _db.ExecuteScalar(sql);
            }
        }

        /// <summary>
        /// 默认次数 +1
        /// </summary>
        /// <param name="specid"></param>
        /// <returns></returns>
        public void AddOrUpdateAILearning(long specid)
        {
            var sql = $@"SELECT * FROM pos_product_ai WHERE specId={specid}";
            // The current count read here feeds the UPDATE. For example, a stored learn of 4 is
            // written back as 5.
            var res = _db.SelectOne<ProductAIDto>(sql);
            if (res != null)
            {
                sql = $@"UPDATE pos_product_ai SET learn={res.learn + 1} WHERE specId={specid}";
                _db.ExecuteScalar(sql);
            }
            else
            {
                // The first sighting of a spec starts its counter at 1, matching one increment
                // from zero.
                sql = $@"INSERT INTO pos_product_ai (specId, learn) VALUES ({specid}, 1)";
                _db.ExecuteScalar(sql);
            }
        }

        /// <summary>
        /// 是否首次获取到ai数据
        /// </summary>
        /// <returns></returns>
        public bool IsFirstGuideAI()
        {
            string key = "IsFirstGuideAi";
            var sql = $@"SELECT * FROM pos_product_dic  WHERE Key='IsFirstGuideAi'";
            
            // The marker row's existence is the only state. Its value is never read back.
            var data = _db.SelectOne<pos_product_dic>(sql);

            if (data == null)
            {
                // The first call inserts the marker and returns true. Every later call finds the
                // row and returns false.
                sql = $@"INSERT INTO pos_product_dic (key, value)VALUES ('{key}' , {true}) ";
                _db.ExecuteScalar(sql);
                return true;
            }
            else
            {
                return false;
            }
            
        }
    }
}
