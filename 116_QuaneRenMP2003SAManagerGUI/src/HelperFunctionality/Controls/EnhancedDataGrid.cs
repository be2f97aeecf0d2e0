using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    public class EnhancedDataGrid : DataGrid
    {
        /// <summary>
        /// Re-exposes TableStyles only to attach a custom collection editor in the designer.
        /// </summary>
        [Editor(typeof(TableStylesCollectionEditor), typeof(UITypeEditor))]
        public new GridTableStylesCollection TableStyles
        {
            get
            {
                return base.TableStyles;
            }
        }

        /// <summary>  
        /// The editor of the TableStyles collection of the DataGrid  
        /// </summary>  
        private CurrencyManager boundManager;

        /// <summary>
        /// Mono's DataGrid moves to the new position of a changed list before it has made rows for the list, and
        /// fails when the list has more rows than the grid: for a BindingSource shown here the grid's rows are remade
        /// first (the grid's own handler of the position comes after this one).
        /// </summary>
        public new object DataSource
        {
            get { return base.DataSource; }
            set
            {
                if (boundManager != null)
                    boundManager.PositionChanged -= boundManager_PositionChanged;
                BindingSource source = value as BindingSource;
                boundManager = source == null ? null : source.CurrencyManager;
                if (boundManager != null)
                    boundManager.PositionChanged += boundManager_PositionChanged;
                base.DataSource = value;
            }
        }

        private const System.Reflection.BindingFlags Private =
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        private static readonly System.Reflection.MethodInfo recreateRows =
            typeof(DataGrid).GetMethod("RecreateDataGridRows", Private, null, new Type[] { typeof(bool) }, null);
        private static readonly System.Reflection.FieldInfo rowsField = typeof(DataGrid).GetField("rows", Private);

        private void boundManager_PositionChanged(object sender, EventArgs e)
        {
            if (recreateRows == null || rowsField == null || !IsHandleCreated)
                return;
            Array rows = rowsField.GetValue(this) as Array;
            if (rows == null || rows.Length < boundManager.Count)
                recreateRows.Invoke(this, new object[] { true });
        }

        // Mono's DataGrid starts editing the current cell on Enter and ends the edit of its list on Leave; a grid
        // without rows (or without a list) fails there, when there is nothing to edit.
        protected override void OnEnter(EventArgs e)
        {
            try { base.OnEnter(e); } catch (IndexOutOfRangeException) { } catch (NullReferenceException) { }
        }

        protected override void OnLeave(EventArgs e)
        {
            try { base.OnLeave(e); } catch (IndexOutOfRangeException) { } catch (NullReferenceException) { }
        }

        private class TableStylesCollectionEditor : CollectionEditor
        {
            public TableStylesCollectionEditor(Type type)
                : base(type)
            {
            }

            /// <summary>
            /// Restricts the designer so it only adds DataGridTableStyle entries to the collection.
            /// </summary>
            protected override Type[] CreateNewItemTypes()
            {
                return new Type[] { typeof(DataGridTableStyle) };
            }
        }
    }

}
