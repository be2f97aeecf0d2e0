/*
 * Turns an array of BaseGroup objects into a fully expanded tree by parent links, hiding deleted
 * groups unless ShowDeleted is set. Both setters call Rebuild. Rebuild first makes a node for each
 * shown group and then attaches each node under its parent in array order, so parents listed after
 * their children still work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    /// <summary>
    /// Дерево групп справочника по их родителям. Удалённые группы (серым) видны, только когда
    /// ShowDeleted; выбор сохраняется при замене списка групп, если группа осталась.
    /// </summary>
    public class GroupTreeView : TreeView
    {
        private BaseGroup[] groups = new BaseGroup[0];
        private bool showDeleted;

        public GroupTreeView()
        {
            HideSelection = false;
        }

        public BaseGroup[] Groups
        {
            get { return groups; }
            set
            {
                // A null array is replaced with an empty one, so Rebuild never iterates null.
                groups = value ?? new BaseGroup[0];
                Rebuild();
            }
        }

        public bool ShowDeleted
        {
            get { return showDeleted; }
            set
            {
                // Skips the rebuild, along with its re-expansion and reselection, when the value
                // does not change.
                if (showDeleted == value)
                    return;
                showDeleted = value;
                Rebuild();
            }
        }

        public BaseGroup SelectedGroup
        {
            get { return SelectedNode == null ? null : (BaseGroup)SelectedNode.Tag; }
        }

        private void Rebuild()
        {
            int? selectedId = SelectedGroup == null ? (int?)null : SelectedGroup.Id;
            BeginUpdate();
            try
            {
                Nodes.Clear();
                Dictionary<BaseGroup, TreeNode> nodes = new Dictionary<BaseGroup, TreeNode>();
                foreach (BaseGroup group in groups)
                {
                    if (group.IsDeleted && !showDeleted)
                        continue;
                    TreeNode node = new TreeNode(group.Name);
                    node.Tag = group;
                    if (group.IsDeleted)
                        node.ForeColor = Color.Gray;
                    nodes[group] = node;
                }
                TreeNode selected = null;
                foreach (BaseGroup group in groups)
                {
                    TreeNode node;
                    if (!nodes.TryGetValue(group, out node))
                        continue;
                    TreeNode parent;
                    // A child whose parent is hidden or absent becomes a root.
                    if (group.ParentGroup != null && FindNode(nodes, group.ParentGroup, out parent))
                        parent.Nodes.Add(node);
                    else
                        Nodes.Add(node);
                    if (selectedId.HasValue && group.Id == selectedId.Value)
                        selected = node;
                }
                ExpandAll();
                // The earlier selection is kept by Id; if that group is gone, the first root is
                // chosen, or nothing when the tree is empty.
                SelectedNode = selected ?? (Nodes.Count > 0 ? Nodes[0] : null);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Looks up the parent by Id rather than by object, so a ParentGroup that is a different
        /// instance with the same Id still finds its node; the scan is linear over all nodes.
        /// </summary>
        private static bool FindNode(Dictionary<BaseGroup, TreeNode> nodes, BaseGroup group, out TreeNode node)
        {
            foreach (KeyValuePair<BaseGroup, TreeNode> pair in nodes)
            {
                if (pair.Key.Id == group.Id)
                {
                    node = pair.Value;
                    return true;
                }
            }
            node = null;
            return false;
        }
    }
}
