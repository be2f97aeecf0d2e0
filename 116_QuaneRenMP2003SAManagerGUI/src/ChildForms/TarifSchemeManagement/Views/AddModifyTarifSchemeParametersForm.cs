/*
 * Edits a tariff scheme in a modal dialog. AddModifyTarifSchemeParameters fills the name, period
 * and both check lists from the scheme and shows the dialog. On OK it writes the fields back and
 * rebuilds the scheme's items. DataIsValid checks name, uniqueness, period, days and tariff times
 * in that order, showing only the first failure. The tariff time list and the name check come from
 * the caller, and the scheme is kept in a field so the uniqueness check can see its other values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.TarifSchemeManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Views
{
    /// <summary>
    /// Tariff scheme dialog: name (unique), the period in minutes, the days of the week and the
    /// tariff times that apply on them.
    /// </summary>
    public sealed class AddModifyTarifSchemeParametersForm : AddModifyTemplateForm
    {
        private readonly List<TarifTime> tarifTimes;
        private readonly Predicate<TarifScheme> isNameUnique;
        private TarifScheme tarifScheme;

        private TextBox tbName;
        private TextBox tbPeriod;
        private CheckedListBox clbDays;
        private CheckedListBox clbTarifTimes;

        public AddModifyTarifSchemeParametersForm(Form owner, string captionText, List<TarifTime> tarifTimes, Predicate<TarifScheme> isNameUnique)
            : base(owner)
        {
            this.tarifTimes = tarifTimes;
            this.isNameUnique = isNameUnique;
            InitializeComponent();
            Text = captionText;
            clbDays.Items.AddRange(TarifScheme.DayNames);
            // Tariff times are added in list order, so an index in clbTarifTimes matches the same
            // index in tarifTimes, which the FindIndex below relies on.
            foreach (TarifTime tarifTime in tarifTimes)
                clbTarifTimes.Items.Add(tarifTime);
        }

        public DialogResult AddModifyTarifSchemeParameters(TarifScheme scheme)
        {
            tarifScheme = scheme;
            tbName.Text = scheme.Name;
            // A period of zero or less shows an empty field, as for a new scheme.
            tbPeriod.Text = scheme.Period > 0 ? scheme.Period.ToString() : string.Empty;
            foreach (TarifSchemeItem item in scheme.Items)
            {
                // Days are stored 1-based and mapped to 0-based rows. Days outside the list are
                // skipped, and so are tariff time ids that are not in tarifTimes.
                if (item.Day >= 1 && item.Day <= clbDays.Items.Count)
                    clbDays.SetItemChecked(item.Day - 1, true);
                int index = tarifTimes.FindIndex(delegate(TarifTime t) { return t.Id == item.TarifTimeId; });
                if (index >= 0)
                    clbTarifTimes.SetItemChecked(index, true);
            }

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                scheme.Name = tbName.Text.Trim();
                // Parses the same trimmed text that DataIsValid checked with TryParse.
                scheme.Period = int.Parse(tbPeriod.Text.Trim());
                scheme.Items.Clear();
                // Items become every checked day paired with every checked tariff time. For
                // example, days 1 and 3 with times A and B give four items: (1,A), (1,B), (3,A)
                // and (3,B).
                foreach (int dayIndex in clbDays.CheckedIndices)
                    foreach (TarifTime tarifTime in clbTarifTimes.CheckedItems)
                        scheme.Items.Add(new TarifSchemeItem(dayIndex + 1, tarifTime.Id));
            }
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            string name = tbName.Text.Trim();
            if (name.Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterTrfSchemeNameMessage));
                return false;
            }
            // Uniqueness is tested on a new scheme built from the edited one with the typed name,
            // so the edited scheme stays unchanged until OK.
            TarifScheme named = new TarifScheme(tarifScheme);
            named.Name = name;
            if (!isNameUnique(named))
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.TrfSchemeNameIsNoUniqueMessage));
                return false;
            }
            int period;
            // Text that is not an integer, zero and negative numbers all fail here.
            if (!int.TryParse(tbPeriod.Text.Trim(), out period) || period <= 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterTrfSchemePeriodMessage));
                return false;
            }
            if (clbDays.CheckedIndices.Count == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.ThereIsNoChosenDayMessage));
                return false;
            }
            if (clbTarifTimes.CheckedIndices.Count == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.ChoseAtLeastOneTarifTimeMessage));
                return false;
            }
            return true;
        }

        private void InitializeComponent()
        {
            tbName = new TextBox();
            tbPeriod = new TextBox();
            clbDays = new CheckedListBox();
            clbTarifTimes = new CheckedListBox();
            panel2.SuspendLayout();
            SuspendLayout();
            tbName.MaxLength = 255;
            clbDays.CheckOnClick = true;
            clbTarifTimes.CheckOnClick = true;
            AddRow("Наименование:", tbName, "tbName", 20, 20);
            AddRow("Период, мин:", tbPeriod, "tbPeriod", 48, 20);
            AddRow("Дни:", clbDays, "clbDays", 76, 110);
            AddRow("Тарифное время:", clbTarifTimes, "clbTarifTimes", 194, 110);
            ClientSize = new Size(360, 370);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Puts a label at x 10, 3 pixels lower than its control, and the control at x 116, all
        /// inside panel2. The rows start at y 20, 48, 76 and 194, and the two lists are 110 high.
        /// </summary>
        private void AddRow(string caption, Control control, string name, int y, int height)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Size = new Size(100, 16);
            control.Name = name;
            control.Location = new Point(116, y);
            control.Size = new Size(226, height);
            panel2.Controls.Add(label);
            panel2.Controls.Add(control);
        }
    }
}
