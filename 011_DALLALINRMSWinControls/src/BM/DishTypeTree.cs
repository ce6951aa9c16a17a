/*
 * Shows dish categories as a tree and reports which one the user picks. The flat category list is
 * fetched and built into TreeNodes on a BackgroundWorker, which is started from the constructor
 * and again by ReLoadDishType. When the worker completes, the built tree replaces the view's nodes
 * and the previous selection is restored by id. IsInited stays false while nodes are rebound, so
 * selection changes made by the code raise no DishTypeSelected. DataInited fires when each load
 * finishes, and each later user selection updates SelectedDishTypeInfo and raises
 * DishTypeSelected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;


namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 
    /// 树形菜单结构的商品类别选择窗体
    /// 
    /// </summary>
    public partial class DishTypeTree : UserControl
    {
        #region 字段

        /// <summary>
        /// Top node built by the worker and replaced on every load; its Tag is an empty string
        /// rather than a DishTypeInfo, which FindSelectedNode relies on to skip it.
        /// </summary>
        private TreeNode _root;
        /// <summary>
        /// A single worker is reused for every reload; its handlers are attached once in InitEvent.
        /// </summary>
        private BackgroundWorker _loadDataWorker = new BackgroundWorker();
        #endregion

        #region 构造函数

        public DishTypeTree()
        {
            InitializeComponent();
            IsInited = false;
            // This also starts the first asynchronous load, so the tree fills after construction
            // and DataInited tells callers when.
            this.InitEvent();
            // With no selection, the first bind selects and expands the root node.
            this.SelectedDishTypeInfo = null;

        }

        #endregion

        #region 属性

        /// <summary>
        /// 选中的商品类别
        /// </summary>
        public DishTypeInfo SelectedDishTypeInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// 所有商品类别的List
        /// </summary>
        public List<DishTypeInfo> DishTypeList
        {
            get;
            private set;
        }

        #endregion

        #region 自定义事件
        /// <summary>
        /// 当用户选择完商品类型时触发此事件
        /// </summary>
        [Browsable(true)]
        [Bindable(true)]
        [Description("当用户选择完商品类型时发生")]
        public event EventHandler<EventDataArgs<DishTypeInfo>> DishTypeSelected;

        /// <summary>
        /// 触发商品类型选择完成事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDishTypeSelected(EventDataArgs<DishTypeInfo> e)
        {
            if (DishTypeSelected != null)
                DishTypeSelected(this, e);
        }


        /// <summary>
        /// 当数据初始化完成时触发
        /// </summary>
        [Browsable(true)]
        [Bindable(true)]
        [Description("当数据初始化结束时发生")]
        public event EventHandler DataInited;

        /// <summary>
        /// 触发数据初始化完成事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDataInited(EventArgs e)
        {
            if (DataInited != null)
                DataInited(this, e);
        }

        /// <summary>
        /// 指示数据是否初始化完成，避免n次SelectedNodeChanged事件发生。
        /// 事件并不是在SelectedNodeChanged事件触发后再触发的
        /// </summary>
        public bool IsInited
        {
            get;
            private set;
        }
        #endregion

        #region 初始化事件

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            this.TVDishType.DrawMode = TreeViewDrawMode.OwnerDrawText; //必须通过绘制而不通过属性FullRowSelect的原因是后者会作用于树结构的根节点，新增节点时影响很大
            this.TVDishType.DrawNode += new DrawTreeNodeEventHandler(TVDishType_DrawNode);
            this._loadDataWorker.DoWork += new DoWorkEventHandler(_loadDataWorker_DoWork);
            this._loadDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_loadDataWorker_RunWorkerCompleted);
            this.ReLoadDishType();
        }
        #endregion


        #region 方法

        /// <summary>
        /// 重新加载商品类别
        /// </summary>
        public void ReLoadDishType()
        {
            // A request made while a load is still running is dropped, not queued; the running
            // load's result is what gets bound.
            if (!_loadDataWorker.IsBusy)
                _loadDataWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 绘制整行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TVDishType_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Owner drawing is switched on only to take over the draw event; every node is still
            // drawn the default way.
            e.DrawDefault = true;
        }
        #endregion

        #region 异步加载商品类别

        /// <summary>
        /// 在线程之间进行安全操作
        /// </summary>
        /// <param name="node"></param>
        private delegate void BindNode(TreeNode node);

        /// <summary>
        /// 线程完成触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _loadDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs through the synchronization context captured when the worker started, so
            // the TreeView can be touched here. IsInited is false while BindTreeNode changes
            // SelectedNode, so AfterSelect ignores those changes; it turns true only after
            // binding, and then DataInited is raised.
            this.IsInited = false;
            if (this._root != null)
            {
                this._root.Expand();
                this.BindTreeNode(_root);
            }
            this.IsInited = true;
            this.OnDataInited(EventArgs.Empty); //当数据初始化结束时触发
        }

        /// <summary>
        /// Recursively attaches, depth first, each category whose ParentId equals parentId,
        /// scanning the whole list at every level. Example: with A(id 1, parent 0), B(id 2, parent
        /// 0) and C(id 3, parent 1), the call for A adds C under A, while the call for B adds
        /// nothing. Children are attached before the node itself joins its parent.
        /// </summary>
        private void AddTreeNode(TreeNode parent, int parentId, List<DishTypeInfo> dataList)
        {
            var nodeLists = dataList.Where(o => o.ParentId == parentId).ToList();
            if (nodeLists == null || nodeLists.Count == 0)
            {
                return;
            }
            nodeLists.ForEach(t =>
            {
                TreeNode node = new TreeNode(t.DishTypeName);
                node.Tag = t;
                AddTreeNode(node, t.DishTypeId, dataList);
                parent.Nodes.Add(node);
            });
        }
        /// <summary>
        /// 线程执行过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _loadDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The root is replaced before the fetch, so a load that finds no top-level categories
            // (ParentId 0) still binds a lone root node. This code only builds detached nodes;
            // attaching them to the view waits for RunWorkerCompleted.
            this._root = new TreeNode("商品类别");
            this._root.Tag = string.Empty;
            // DishTypeList is replaced by the freshly fetched list on each load.
            this.DishTypeList = DishCategoryBiz.Instance.FindDishTypesList();
            var firstLists = this.DishTypeList.Where(o => o.ParentId == 0).ToList();
            if (firstLists == null || firstLists.Count == 0)
            {
                return;
            }
            firstLists.ForEach(s =>
            {
                TreeNode parentNode = new TreeNode(s.DishTypeName);
                parentNode.Tag = s;
                AddTreeNode(parentNode, s.DishTypeId, this.DishTypeList);
                this._root.Nodes.Add(parentNode);
            });
        }
        #endregion

        #region 加载商品类别
        /// <summary>
        /// 使用树形结构加载商品类别
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private void BindTreeNode(TreeNode node)
        {
            // Any exception while binding is swallowed, so the completion handler still marks the
            // control initialised and raises DataInited.
            try
            {
                // The previous tree is dropped entirely, so the selection is restored by category
                // id, not by node identity.
                TVDishType.Nodes.Clear();
                TVDishType.Nodes.Add(node);
                if (SelectedDishTypeInfo == null)
                {
                    TVDishType.SelectedNode = TVDishType.Nodes[0];
                    TVDishType.Nodes[0].Expand();
                }
                else
                {
                    TreeNodeCollection treeNodeCollection = TVDishType.Nodes;
                    TreeNode selectedNode = null;
                    // If the previous selection's DishTypeId is found in the new tree, its parent
                    // is expanded to make it visible and it is selected; otherwise the root is
                    // selected instead.
                    selectedNode = this.FindSelectedNode(treeNodeCollection);
                    if (selectedNode != null)
                    {
                        selectedNode.Parent.Expand(); //这两句代码会影响加载性能，但是修改后刷新需要一点时间
                        TVDishType.SelectedNode = selectedNode;
                    }
                    else
                    {
                        TVDishType.SelectedNode = TVDishType.Nodes[0];
                        TVDishType.Nodes[0].Expand();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 查找选中节点
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private TreeNode FindSelectedNode(TreeNodeCollection nodes)
        {
            // Depth-first, pre-order search that returns the first node whose DishTypeId matches
            // SelectedDishTypeInfo, which the caller only calls when a selection exists. Nodes
            // tagged with an empty string, such as the root, are not compared, but their children
            // are still searched.
            if (nodes == null)
            {
                return null;
            }

            var selectedNode = (TreeNode)null;
            foreach (TreeNode node in nodes)
            {
                if ((node.Tag != null) && (node.Tag.ToString() != string.Empty))
                {
                    if (((DishTypeInfo)node.Tag).DishTypeId.Equals(SelectedDishTypeInfo.DishTypeId))
                    {
                        return node;
                    }
                }
                //在子节点中继续查找
                if (node.Nodes.Count != 0)
                {
                    selectedNode = this.FindSelectedNode(node.Nodes);
                    if (selectedNode != null)
                    {
                        return selectedNode;
                    }
                }
            }

            return selectedNode;
        }
        #endregion

        #region 商品类别的事件选择
        /// <summary>
        /// 鼠标点击节点选择节点时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TVDishType_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Clicks are ignored until the first load has finished binding.
            if (!this.IsInited)
            {
                return;
            }
            if (e.Node == null)
            {
                return;
            }
            //找到商品类别
            DishTypeInfo dishType = e.Node.Tag as DishTypeInfo;
            this.SelectedDishTypeInfo = dishType;
            this.OnDishTypeSelected(new EventDataArgs<DishTypeInfo>(dishType));//触发事件

        }

        /// <summary>
        /// 使用键盘选择节点时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TVDishType_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!this.IsInited)
            {
                return;
            }
            if (e.Node == null)
            {
                return;
            }
            //找到商品类别
            DishTypeInfo dishType = e.Node.Tag as DishTypeInfo;
            // Each selection also toggles the node's expanded state, so selecting a category opens
            // or closes its subtree.
            e.Node.Toggle();
            // Selecting the root yields null from the as-cast, so SelectedDishTypeInfo becomes
            // null and the event carries null.
            this.SelectedDishTypeInfo = dishType;
            this.OnDishTypeSelected(new EventDataArgs<DishTypeInfo>(dishType));//触发事件
        }
        #endregion


    }
}
