/*
 * Links a group box of radio buttons to a data-bound ArticleSubSetType value stored in each
 * button's Tag. Format checks the button matching the bound value, and Parse writes the checked
 * button's Tag back to the source. Checking a button also copies its Tag onto this wrapper's Tag
 * and raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using ConditionNode = QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    public class BindingGroupBox : GroupBox, INotifyPropertyChanged
    {
        private readonly GroupBox _groupBox;
        private readonly List<RadioButton> ArrRadioButtons = new List<RadioButton>();
        public BindingGroupBox(GroupBox groupBox)
        {
            _groupBox = groupBox;
            FillListRadioButtoons(_groupBox);
            // Only bindings already on the group box are hooked, so they must be added before this
            // constructor runs.
            foreach (Binding b in _groupBox.DataBindings)
            {
                b.Format += GrpFormat;
                b.Parse += GrpParse;
            }
        }

        private void FillListRadioButtoons(GroupBox _groupBox)
        {
            foreach(Control c in _groupBox.Controls)
            { 
                // Only direct children are scanned; radio buttons nested inside panels are not
                // collected.
                RadioButton cb = c as RadioButton;
                if (cb != null)
                {
                    ArrRadioButtons.Add(cb);
                    cb.CheckedChanged += button_CheckedChanged;
                }
            }
        }

        private void GrpFormat(object sender, ConvertEventArgs e)
        {
            // Mono formats the parent row (the subset) while a chained list is being reset: nothing to show then.
            if (!(e.Value is ConditionNode.ArticleSubSetType))
                return;
            foreach (RadioButton rb in ArrRadioButtons)
            {
                // Every collected button's Tag must hold an ArticleSubSetType, or this cast
                // throws; with no match the current selection stays.
                if ((ConditionNode.ArticleSubSetType)rb.Tag == (ConditionNode.ArticleSubSetType)e.Value)
                {
                    rb.Checked = true;
                    break;
                }
            }
        }

        private void GrpParse(object sender, ConvertEventArgs e)
        {
            foreach (RadioButton rb in ArrRadioButtons)
            {
                // With no button checked, e.Value is left as it came in.
                if (rb.Checked == true)
                {
                    e.Value = rb.Tag;
                    SendPropertyChanged("Tag");
                }
            }
            
        }
        private void button_CheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb != null && rb.Checked)
            {
                // Unchecking also raises CheckedChanged; the Checked test skips the button being
                // cleared.
                Tag = rb.Tag;
                SendPropertyChanged("Tag");            
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        #endregion
    }
}
