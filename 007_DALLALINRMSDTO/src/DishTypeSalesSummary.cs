/*
 * Builds a three-level sales summary tree from dish sales lines: a root over all lines, one child
 * per big type name, and one grandchild per small type name within it. Each node's constructor
 * sums its lines and works out its share of the root's received amount. It then groups its lines
 * and constructs the children, which repeat the same steps. Parent must be assigned before totals
 * and percent are computed, because Level and Root derive from the parent chain.
 * DepartMentSalesSummary is a plain holder with no logic here.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 部门销售统计
    /// </summary>
    public class DepartMentSalesSummary
    {
        public string Name { get; set; }
        public decimal Count { get; set; }
        public decimal SaleAmount { get; set; }
        public decimal FactAmount { get; set; }
        public decimal Percent { get; set; }
    }
    /// <summary>
    /// 菜品分类销售统计
    /// </summary>
    public class DishTypeSalesSummary
    {
        /// <summary>
        /// Leaves totals at zero and both lists null; no grouping happens.
        /// </summary>
        public DishTypeSalesSummary()
        {

        }
        public DishTypeSalesSummary(List<DishSalesSummaryLine> list)
            : this(null, list)
        { }
        /// <summary>
        /// 输入明细，计算统计数据
        /// </summary>
        public DishTypeSalesSummary(DishTypeSalesSummary parent, List<DishSalesSummaryLine> list)
        {

            DishList = list;
            DishTypeList = new List<DishTypeSalesSummary>();
            // Set before Root() is called below, since Level and Root read the parent chain.
            Parent = parent;
            foreach (DishSalesSummaryLine line in DishList)
            {
                Count += line.Count;
                SaleAmount += line.DishOrgSaleAmount;
                FactAmount += line.DishSaleAmount;
                ActualIncome += line.ActualIncome;
            }
            // Percent is this node's FactAmount as a share of the root's, so a root with a nonzero
            // total gets 100. Example: root 200 and a big type at 50 gives 25. With a zero root
            // total, Percent stays 0 instead of dividing by zero.
            if (Root().FactAmount != 0)
            {
                Percent = FactAmount / Root().FactAmount * 100;
            }
            // Builds the child nodes, recursing one level down.
            GroupByType();
        }


        /// <summary>
        /// Walks up at most two parents, matching the three levels Level can report.
        /// </summary>
        public DishTypeSalesSummary Root()
        {
            //根
            if (Level == 0) return this;
            //大类
            if (Level == 1) return Parent;
            //细表
            return Parent.Parent;
        }
        /// <summary>
        /// 父节点
        /// </summary>
        public DishTypeSalesSummary Parent { get; set; }
        /// <summary>
        /// 层级，根：0，大类：1，小类2
        /// </summary>
        public int Level
        {
            get
            {
                if (Parent == null) return 0;
                if (Parent.Parent == null) return 1;
                return 2;
            }
        }
        /// <summary>
        /// 分类名称
        /// </summary>
        public string Name
        {
            get
            {
                if (Level == 0) return "根分类";
                // Both child levels take the name from the first line, since grouping gave every
                // line of a node the same key.
                if (DishList.Count == 0) return "没有找到分类";
                if (Level == 1) return DishList[0].BigTypeName;
                return DishList[0].SmallTypeName;
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Count { get; set; }
        /// <summary>
        /// 原销售金额
        /// </summary>
        public decimal SaleAmount { get; set; }
        /// <summary>
        /// 菜品实收金额
        /// </summary>
        public decimal FactAmount { get; set; }
        /// <summary>
        /// 菜品成本金额
        /// </summary>
        public decimal ActualIncome { get; set; }
        /// <summary>
        /// 占比
        /// </summary>
        public decimal Percent { get; set; }
        /// <summary>
        /// 子级分类
        /// </summary>
        public List<DishTypeSalesSummary> DishTypeList { get; set; }
        /// <summary>
        /// 明细数据
        /// </summary>
        public List<DishSalesSummaryLine> DishList { get; set; }
        /// <summary>
        /// 分类处理
        /// </summary>
        private void GroupByType()
        {
            //细表没有分类
            if (Level > 1)
            {
                // Leaf nodes get a null child list, not an empty one.
                DishTypeList = null;
                return;
            }
            Dictionary<string, List<DishSalesSummaryLine>> dicList = new Dictionary<string, List<DishSalesSummaryLine>>();
            //分类统计
            foreach (DishSalesSummaryLine line in DishList)
            {

                // The root groups by big type name and a level-1 node by small type name.
                string key = string.Empty;
                //根级
                if (Parent == null)
                {
                    key = line.BigTypeName;
                }
                else
                    if (Parent.Parent == null)
                {
                    key = line.SmallTypeName;
                }

                if (!dicList.ContainsKey(key))
                {
                    dicList.Add(key, new List<DishSalesSummaryLine>());
                }
                dicList[key].Add(line);
            }
            foreach (KeyValuePair<string, List<DishSalesSummaryLine>> kv in dicList)
            {
                // Each group becomes a child whose constructor sums its lines, computes Percent
                // against the same root and groups again.
                DishTypeList.Add(new DishTypeSalesSummary(this, kv.Value));
            }
        }

    }
}
