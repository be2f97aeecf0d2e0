/*
 * Shared by the journal and system events controls so both lists have the same four columns and
 * are filled the same way.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin
{
    /// <summary>
    /// Список событий сервера (журнал и системные события): время, тип, код, сообщение.
    /// </summary>
    internal static class SystemEventsView
    {
        public static ListView CreateListView()
        {
            ListView listView = new ListView();
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.GridLines = true;
            listView.HideSelection = false;
            listView.Dock = DockStyle.Fill;
            listView.Columns.Add("Время", 140);
            listView.Columns.Add("Тип", 90);
            listView.Columns.Add("Код", 60);
            listView.Columns.Add("Сообщение", 600);
            return listView;
        }

        /// <summary>
        /// Clears and refills the list between BeginUpdate and EndUpdate so it repaints once; the
        /// finally block ends the update even if enumeration throws, and a null collection leaves
        /// the list empty and throws.
        /// </summary>
        public static void Fill(ListView listView, ICollection<SystemEvent> events)
        {
            listView.BeginUpdate();
            try
            {
                listView.Items.Clear();
                foreach (SystemEvent systemEvent in events)
                {
                    // The first text fills the time column and the sub-items follow the column
                    // order created above: type, code, message.
                    ListViewItem item = new ListViewItem(systemEvent.EventTimeString);
                    item.SubItems.Add(systemEvent.Type.ToString());
                    item.SubItems.Add(systemEvent.EventCode.ToString());
                    item.SubItems.Add(systemEvent.Data);
                    listView.Items.Add(item);
                }
            }
            finally
            {
                listView.EndUpdate();
            }
        }
    }
}
