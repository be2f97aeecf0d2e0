/*
 * A TreeView that shows a hierarchy of groups, storing each group in its node's Tag. Both
 * BuildGrpTree overloads clear the tree, raise ShowInfoForm, add groups depth-first through
 * AddTreeGrp, and raise HideInfoForm in a finally block, so it fires even when loading throws.
 * SelectedGrp reads the selected node's group, or the group cached by OnAfterSelect when no node
 * is selected.
 */
using System;

using System.Windows.Forms;

using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DocManager.Forms
{
    public class GrpTreeControl : TreeView 
    {
        /// <summary>
        /// Lock object that serialises adding and removing handlers on both custom events.
        /// </summary>
        private object eventGuard = new object();

        private EventHandler<EventArgs> showInfoFormHandler;
        private EventHandler<EventArgs> hideInfoFormHandler;

        public event EventHandler<EventArgs> ShowInfoForm
        {
            add { lock (eventGuard) showInfoFormHandler += value; }
            remove { lock (eventGuard) showInfoFormHandler -= value; }
        }

        public event EventHandler<EventArgs> HideInfoForm
        {
            add { lock (eventGuard) hideInfoFormHandler += value; }
            remove { lock (eventGuard) hideInfoFormHandler -= value; }
        }

        public GrpBase SelectedGrp
        {
            get
            {
                if (SelectedNode != null)
                {
                    return (GrpBase)SelectedNode.Tag;
                }
                else
                {
                    // Mono drops the tree's selection when the dialog holding it closes: the group last selected.
                    return selectedGrp;
                }
            }
        }

        /// <summary>
        /// Set on every AfterSelect and not cleared when the selection is lost, so SelectedGrp can
        /// still return it.
        /// </summary>
        private GrpBase selectedGrp;

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // Cached before the base call, so the value is current when AfterSelect subscribers
            // run.
            selectedGrp = e.Node != null ? (GrpBase)e.Node.Tag : null;
            base.OnAfterSelect(e);
        }

        public void BuildGrpTree(GrpBase rootGrp)
        {
            if (rootGrp == null)
                throw new ArgumentNullException("rootGrp");

            try
            {
                Nodes.Clear();

                SendShowInfoForm();

                AddTreeGrp(this, null, rootGrp);
            }
            finally
            {
                SendHideInfoForm();
            }
        }

        public void BuildGrpTree(bool isExtGrp)
        {

            try
            {
                Nodes.Clear();

                SendShowInfoForm();

                GrpBase[] rootGrpList;

                // Chooses whether the root list comes from ExtGrp or Grp, loaded for the current
                // user session.
                if (isExtGrp)
                {
                    rootGrpList = ExtGrp.LoadRootGrpList(Program.UserSession);
                }
                else
                {
                    rootGrpList = Grp.LoadRootGrpList(Program.UserSession);
                }

                foreach (GrpBase grp in rootGrpList)
                {
                    AddTreeGrp(this, null, grp);
                }
            }
            finally
            {
                SendHideInfoForm();
            }

        }

        private void SendShowInfoForm()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler<EventArgs> eh = showInfoFormHandler;

            if (eh != null) eh(this, new EventArgs());
        }

        private void SendHideInfoForm()
        {
            EventHandler<EventArgs> eh = hideInfoFormHandler;

            if (eh != null) eh(this, new EventArgs());
        }

        public static void AddTreeGrp(TreeView ctlGrp, TreeNode parentNode, GrpBase grp)
        {
            // A group that already appears among its own ancestors would make the recursion
            // endless. For example, in A→B→A, adding A under B walks up through B and then A,
            // finds A, and throws MPException.
            if (parentNode != null)
            {
                // Check for recursive references
                for (TreeNode ancestorNode = parentNode; ancestorNode != null; ancestorNode = ancestorNode.Parent)
                {
                    if (((GrpBase)ancestorNode.Tag) == grp)
                    {
                        string msg = String.Format(CultureStrings.GrpRingRef, grp.GrpID);
                        throw new MPException(msg);
                    }
                }
            }

            TreeNode newNode = new TreeNode(grp.GrpName);
            newNode.Tag = grp;
            newNode.ImageIndex = 0;
            // Image 0 is used for unselected nodes and image 1 for the selected node.
            newNode.SelectedImageIndex = 1;

            FormHelper.AddTreeNode(ctlGrp, parentNode, newNode, true);

            // Children are loaded group by group, and each child subtree is finished before the
            // next sibling is added.
            GrpBase[] childGrpList = GrpHelper.LoadChildGrpList(grp);

            foreach (GrpBase childGrp in childGrpList)
            {
                AddTreeGrp(ctlGrp, newNode, childGrp);
            }
        }
    }
}
