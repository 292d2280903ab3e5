/*
 * Holds fixed in-memory sample data: a two-level product category tree and a list of 300 sample
 * products. Both lists are built once by the private constructor when the static instance is
 * created, then shared through Instance. The properties have public setters, so any consumer can
 * replace them for every other user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Product.Model;
using MiveDor.Cashier.Common.Util;

namespace Product.Data
{
    /// <summary>
    ///  mock数据
    /// </summary>
    public class MockData
    {
        /// <summary>
        /// 全部商品分类
        /// </summary>
        public List<CategoryNode> AllcategoryNodes { get; set; }
        /// <summary>
        /// IniProductSource fills this with 300 items whose Id values repeat, so nothing should
        /// look products up by Id in this list.
        /// </summary>
        public List<ProductInfo> AllProductInfo { get; set; }

        /// <summary>
        /// mock数据
        /// </summary>
        private MockData()
        {
            // Runs once, from the static initializer of _instance.
            AllcategoryNodes = InitializeTheSimulatedData();
            AllProductInfo = IniProductSource();
        }
        /// <summary>
        /// 启动加载模拟数据
        /// </summary>
        private static readonly MockData _instance = new MockData();

        /// <summary>
        /// mock数据
        /// </summary>
        public static MockData Instance => _instance;

        /// <summary>
        /// 初始化商品分类的虚拟数据
        /// </summary>
        /// <returns></returns>
        private List<CategoryNode> InitializeTheSimulatedData()
        {
            // The first entry, id 0, has no children. Every other top-level node gets its children
            // from GenerateChildNodes, for example 25 under id 1 and 200 under id 7.
            return new List<CategoryNode>()
{
      new CategoryNode(){ NodeName="全部",NodeId=0,ChildNodes=null},
      //第二层
      new CategoryNode(){ NodeName="饮料",NodeId=1,ChildNodes=GenerateChildNodes(25,"饮料") },
      new CategoryNode(){ NodeName="个人洗护",NodeId=2,ChildNodes=GenerateChildNodes(25,"个人洗护")  },
      new CategoryNode(){ NodeName="粮油调味",NodeId=3,ChildNodes=GenerateChildNodes(12,"粮油调味")  },
      new CategoryNode(){ NodeName="水果",NodeId=4,ChildNodes=GenerateChildNodes(12,"水果")  },
      new CategoryNode(){ NodeName="厨具餐具",NodeId=5,ChildNodes=GenerateChildNodes(12,"厨具餐具")  },
      new CategoryNode(){ NodeName="薯片膨化食品",NodeId=6,ChildNodes=GenerateChildNodes(12,"薯片膨化食品")  },
      new CategoryNode(){ NodeName="休闲食品",NodeId=7,ChildNodes=GenerateChildNodes(200,"休闲食品")  },
      new CategoryNode(){ NodeName="干货",NodeId=8,ChildNodes=GenerateChildNodes(200,"干货")  },
      new CategoryNode(){ NodeName="饮料",NodeId=9,ChildNodes=GenerateChildNodes(60,"饮料")  },
      new CategoryNode(){ NodeName="调料",NodeId=10,ChildNodes=GenerateChildNodes(80,"调料")  },
      new CategoryNode(){ NodeName="罐装",NodeId=11,ChildNodes=GenerateChildNodes(80,"罐装")  }
};
        }

        public List<ProductInfo> IniProductSource()
        {
            List<ProductInfo> productInfos = new List<ProductInfo>();
            // Each of the 100 iterations adds three products, 300 in all, and the ids collide:
            // iteration 3 gives ids 3, 6 and 6, and iteration 0 gives id 0 three times.
            for (int i = 0; i < 100; i++)
            {
                // The first variant sets WeightWay 1 and a barcode. Random.Next excludes its upper
                // bound, so SalePrice here runs from 1 × 1.002 = 1.002 to 999 × 1.002 = 1000.998.
                productInfos.Add(new ProductInfo()
                {
                    WeightWay = 1,
                    Id = i,
                    ShowName = "鸭屎香柠檬茶最多十二个字" + i.ToString(),
                    Name = "鸭屎香柠檬茶最多十二个字" + i.ToString(),
                    SelectBarCode = "12555555",
                    SalePrice = new Random().Next(1, 1000) * (decimal)1.002,
                    VipPrice = new Random().Next(1, 500) * (decimal)1.002,
                    AveragePurchasePrice = new Random().Next(1, 100) * (decimal)1.002,
                    GrossProfitRate = new Random().Next(1, 10) * (decimal)1.002,
                    UnitName = "kg"
                });
                // The second variant sets PType 2 and no barcode, and the third sets a barcode and
                // neither flag. Both start their random ranges at 2, so VipPrice falls between
                // 2.004 and 499 × 1.002 = 499.998.
                productInfos.Add(new ProductInfo()
                {
                    PType = 2,
                    Id = i * 2,
                    ShowName = "鸭屎香柠檬茶最多十二个字" + i.ToString(),
                    Name = "鸭屎香柠檬茶最多十二个字" + i.ToString(),
                    SalePrice = new Random().Next(2, 1000) * (decimal)1.002,
                    VipPrice = new Random().Next(2, 500) * (decimal)1.002,
                    AveragePurchasePrice = new Random().Next(2, 100) * (decimal)1.002,
                    GrossProfitRate = new Random().Next(2, 10) * (decimal)1.002,
                    UnitName = "kg"
                });
                productInfos.Add(new ProductInfo()
                {
                    Id = i * 2,
                    ShowName = "鸭屎香柠檬茶最多十二个字" + i.ToString(),
                    Name = "鸭屎香柠檬茶最多十二个字" + i.ToString(),
                    SelectBarCode = "12555555",
                    SalePrice = new Random().Next(2, 1000) * (decimal)1.002,
                    VipPrice = new Random().Next(2, 500) * (decimal)1.002,
                    AveragePurchasePrice = new Random().Next(2, 100) * (decimal)1.002,
                    GrossProfitRate = new Random().Next(2, 10) * (decimal)1.002,
                    UnitName = "kg"
                });
            }
            return productInfos;
        }
        ImageSource CreateBitImagePath()
        {
            return ResourceUtil.BuilditmapImage(ResourceUtil.DefaultProductImagePack);
        }

        /// <summary>
        /// 生成商品种类子节点
        /// </summary>
        /// <param name="num"></param>
        /// <param name="parentNodeName"></param>
        /// <returns></returns>
        public List<CategoryNode> GenerateChildNodes(int num, string parentNodeName)
        {
            List<CategoryNode> categoryNodes = new List<CategoryNode>();
            // Child ids restart at 100 for every parent, so the same NodeId appears under each
            // top-level category.
            int categoryId = 100;
            categoryNodes.Add(new CategoryNode()
            {
                ChildNodes = null,
                NodeId = categoryId,
                NodeName = "全部"
            });
            // The loop adds num - 1 named nodes after the leading one, so num is the total child
            // count. For example, num 12 gives ids 100 through 111, named parentNodeName0 to
            // parentNodeName10. A num of 0 or less still yields the single leading node.
            for (int j = 0; j < num - 1; j++)
            {
                categoryId++;
                categoryNodes.Add(new CategoryNode()
                {
                    ChildNodes = null,
                    NodeId = categoryId,
                    NodeName = $"{parentNodeName}{j}",
                });
            }
            return categoryNodes;
        }

    }
}
