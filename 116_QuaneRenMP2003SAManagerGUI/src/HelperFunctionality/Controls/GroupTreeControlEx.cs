/*
 * Builds a TreeView from a DataTable of groups whose column names are set through properties, and
 * rebuilds the whole tree when the table, the sales point or the show-deleted switch changes.
 * Rebuild filters rows through IsVisible and makes one node per visible row tagged with its group
 * id. A second pass links the nodes to their parents, and the previously chosen group is then
 * reselected by id. FindRow reads the table, so parent queries also see groups hidden from the
 * tree, while FindNode, SelectNode and the id getters read the nodes. Set the column-name
 * properties before DataSource, because only DataSource and the filters trigger a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    /// <summary>
    /// Дерево групп по таблице групп (код, имя, код родителя, признак удаления, точка продаж):
    /// удалённые группы серым и по желанию скрыты; с заданным полем точки продаж — только группы
    /// выбранной точки; одноуровневое дерево не строит вложенность. Перестроение сохраняет
    /// выбранную группу.
    /// </summary>
    public class GroupTreeControlEx : TreeView
    {
        private DataTable dataSource;
        private int? sareaId;
        private bool deletedAreShown;

        public GroupTreeControlEx()
        {
            HideSelection = false;
        }

        public string GroupIdColumnName { get; set; }
        public string GroupNameColumnName { get; set; }
        public string ParentGroupIdColumnName { get; set; }
        public string GroupDelflagNameColumnName { get; set; }
        public string SareaIdColumnName { get; set; }
        /// <summary>
        /// When true, every group becomes a root node and parent ids are ignored while building.
        /// </summary>
        public bool TreeIsOneLevel { get; set; }

        public DataTable DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                Rebuild();
            }
        }

        /// <summary>Точка продаж, группы которой видны (при заданном SareaIdColumnName).</summary>
        public int? SareaId
        {
            get { return sareaId; }
            set
            {
                sareaId = value;
                Rebuild();
            }
        }

        public void ShowDeletedGroups()
        {
            deletedAreShown = true;
            Rebuild();
        }

        public void HideDeletedGroups()
        {
            deletedAreShown = false;
            Rebuild();
        }

        /// <summary>
        /// Counts every node at all depths; for example, two roots, one with a child that itself
        /// has a child, give 4.
        /// </summary>
        public int CountGroups()
        {
            int count = 0;
            foreach (TreeNode node in Nodes)
                count += 1 + CountChildren(node);
            return count;
        }

        private static int CountChildren(TreeNode node)
        {
            int count = 0;
            foreach (TreeNode child in node.Nodes)
                count += 1 + CountChildren(child);
            return count;
        }

        public int? GetCurrentGrpId()
        {
            // A read of SelectedNode from another thread is sent to the control's thread through
            // Invoke, which blocks until the value comes back.
            if (InvokeRequired)
                return (int?)Invoke(new Func<int?>(GetCurrentGrpId));
            return SelectedNode == null ? (int?)null : (int)SelectedNode.Tag;
        }

        public int? GetCurrentGrpIdAt(Point point)
        {
            TreeNode node = GetNodeAt(point);
            return node == null ? (int?)null : (int)node.Tag;
        }

        /// <summary>Родитель группы по таблице; у корневой — null.</summary>
        public int? GetParentGrpId(int grpId)
        {
            DataRow row = FindRow(grpId);
            // Returns null for an unknown group, when no parent column is set, or when the parent
            // field is DBNull; the visibility filters are not applied here.
            if (row == null || ParentGroupIdColumnName == null || row[ParentGroupIdColumnName] == DBNull.Value)
                return null;
            return Convert.ToInt32(row[ParentGroupIdColumnName]);
        }

        /// <summary>Все предки группы, от родителя к корню.</summary>
        public List<int> GetParentGroups(int grpId)
        {
            List<int> parents = new List<int>();
            int? parent = GetParentGrpId(grpId);
            // The Contains check stops the walk if the parent chain loops; for example, 5→7→5
            // yields [7, 5] and then ends.
            while (parent.HasValue && !parents.Contains(parent.Value))
            {
                parents.Add(parent.Value);
                parent = GetParentGrpId(parent.Value);
            }
            return parents;
        }

        public void SelectNode(int grpId)
        {
            TreeNode node = FindNode(Nodes, grpId);
            if (node != null)
                SelectedNode = node;
        }

        private DataRow FindRow(int grpId)
        {
            if (dataSource == null)
                return null;
            foreach (DataRow row in dataSource.Rows)
                if (row.RowState != DataRowState.Deleted && Convert.ToInt32(row[GroupIdColumnName]) == grpId)
                    return row;
            return null;
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, int grpId)
        {
            foreach (TreeNode node in nodes)
            {
                if ((int)node.Tag == grpId)
                    return node;
                TreeNode found = FindNode(node.Nodes, grpId);
                if (found != null)
                    return found;
            }
            return null;
        }

        private bool IsVisible(DataRow row)
        {
            // A nonzero delete flag hides the row unless deleted groups are shown; DBNull counts
            // as not deleted.
            if (!deletedAreShown && GroupDelflagNameColumnName != null && row[GroupDelflagNameColumnName] != DBNull.Value
                && Convert.ToInt32(row[GroupDelflagNameColumnName]) != 0)
                return false;
            // The sales-point filter applies only if the named column exists. In that case a row
            // is visible only when SareaId is set and equals the row's value, so a null SareaId
            // hides every row.
            if (SareaIdColumnName != null && dataSource.Columns.Contains(SareaIdColumnName))
            {
                object value = row[SareaIdColumnName];
                if (!sareaId.HasValue || value == DBNull.Value || Convert.ToInt32(value) != sareaId.Value)
                    return false;
            }
            return true;
        }

        private void Rebuild()
        {
            int? selected = SelectedNode == null ? (int?)null : (int)SelectedNode.Tag;
            // BeginUpdate and EndUpdate stop repainting while the tree is refilled; the finally
            // block makes EndUpdate run even on the early return or on an exception.
            BeginUpdate();
            try
            {
                Nodes.Clear();
                if (dataSource == null || GroupIdColumnName == null)
                    return;
                Dictionary<int, TreeNode> nodes = new Dictionary<int, TreeNode>();
                Dictionary<int, int?> parents = new Dictionary<int, int?>();
                List<int> order = new List<int>();
                foreach (DataRow row in dataSource.Rows)
                {
                    if (row.RowState == DataRowState.Deleted || !IsVisible(row))
                        continue;
                    int id = Convert.ToInt32(row[GroupIdColumnName]);
                    TreeNode node = new TreeNode(Convert.ToString(row[GroupNameColumnName]));
                    node.Tag = id;
                    if (GroupDelflagNameColumnName != null && row[GroupDelflagNameColumnName] != DBNull.Value
                        && Convert.ToInt32(row[GroupDelflagNameColumnName]) != 0)
                        node.ForeColor = SystemColors.GrayText;
                    nodes[id] = node;
                    // Parent links are stored rather than applied right away, because a child row
                    // may come before its parent row in the table.
                    parents[id] = (TreeIsOneLevel || ParentGroupIdColumnName == null || row[ParentGroupIdColumnName] == DBNull.Value)
                        ? (int?)null : Convert.ToInt32(row[ParentGroupIdColumnName]);
                    order.Add(id);
                }
                foreach (int id in order)
                {
                    int? parent = parents[id];
                    // A node becomes a root when it has no parent, names itself as its parent, or
                    // has a parent that is not visible, for example one filtered out as deleted.
                    if (parent.HasValue && parent.Value != id && nodes.ContainsKey(parent.Value))
                        nodes[parent.Value].Nodes.Add(nodes[id]);
                    else
                        Nodes.Add(nodes[id]);
                }
            }
            finally
            {
                EndUpdate();
            }
            // Selection is restored after EndUpdate; if the group is no longer visible, the tree
            // ends with no selection, because Nodes.Clear dropped the old one.
            if (selected.HasValue)
                SelectNode(selected.Value);
        }
    }
}
