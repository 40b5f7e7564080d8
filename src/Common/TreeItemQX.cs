using System.ComponentModel;
using System.Collections.ObjectModel;

namespace photoMan.Common
{
    /// <summary>
    /// Tree node with a three-state check box. A node is checked, unchecked or null, where null
    /// means its children are mixed.
    /// </summary>
    class TreeItemQX : INotifyPropertyChanged
    {
        public TreeItemQX()
        {
            // Starts with an empty child collection, so iteration never meets null unless a caller
            // replaces the collection.
            this.children = new ObservableCollection<TreeItemQX>();
        }

        public string Content
        {
            get;
            set;
        }
        public string Id
        {
            get;
            set;
        }
        public string Label
        {
            get;
            set;
        }
        public int notNull
        {
            get;
            set;
        }
        public string isEnumProp
        {
            get;
            set;
        }
        public string itemIcon
        {
            get;
            set;
        }
        /// <summary>
        /// Must be set by whoever builds the tree; without it, check changes do not travel upward.
        /// </summary>
        public TreeItemQX parent
        {
            get;
            set;
        }
        /// <summary>
        /// 儿子节点集合
        /// </summary>
        public ObservableCollection<TreeItemQX> children { get; set; }

        private bool? _isChecked = false;

        /// <summary>
        /// The public setter only stores and notifies; it does not push the value to children or
        /// recompute the parent.
        /// </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        // 递归设置子元素的选中状态，如果子元素的选中状态设置成功了的话，那么父元素也递归的向上设置自己的选中状态
        // 递归的规则如下：
        // (1) 子元素如果全部选中，那么父元素的选中状态也设置为选中
        // (2) 子元素如果没有全部选中，那么父元素的选中状态设置为：Null状态
        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // Returning when nothing changed also ends the recursion, so an unchanged node stops
            // propagation in both directions.
            if (value == _isChecked)

                return;

            _isChecked = value;

            // (1)将该元素的选中状态向下传递给所有子元素
            if (updateChildren && _isChecked.HasValue)
            {
                foreach (TreeItemQX i in this.children)
                {
                    // Children receive updateParent false so each child does not recompute this
                    // node once per child.
                    i.SetIsChecked(_isChecked, true, false);
                }
            }

            // (2)让父元素根据其子元素重新计算自己的选中状态
            if (updateParent && parent != null)
            {
                parent.VerifyCheckState();
            }

            this.OnPropertyChanged("IsChecked");
        }

        // 检查该元素的父元素的选中状态，根据该父元素下儿子的选中结果来设置该父元素的选中状态
        public void VerifyCheckState()
        {
            // With no children the state stays null, so a leaf that calls this becomes null.
            bool? state = null;

            for (int i = 0; i < this.children.Count; i++)
            {
                bool? current = this.children[i].IsChecked;

                // The first child sets the state and any later mismatch makes it null. For
                // children true, true, false the result is null; for all true it is true.
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;

                    break;
                }
            }

            // Updates this node from its children and then continues upward through its own
            // parent.
            this.SetIsChecked(state, false, true);
        }

        // 通知属性改变
        private void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
