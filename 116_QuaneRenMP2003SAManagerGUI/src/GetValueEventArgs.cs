/*
 * Carries a data row to a GetValue handler together with a value the handler may replace;
 * SaManagerColoredTextBoxColumn shows any non-null Value in place of the column's own value for
 * that row.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.SAManager.GUI
{
    public class GetValueEventArgs : EventArgs
    {
        private DataRow row;
        private object _value;

        public GetValueEventArgs(DataRow row, object value)
        {
            this.row = row;
            this._value = value;
        }

        public DataRow Row
        {
            get { return row; }
        }

        public object Value
        {
            set { this._value = value; }
            get { return _value; }
        }
    }
}
