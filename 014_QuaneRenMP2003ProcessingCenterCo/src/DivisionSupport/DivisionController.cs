using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.DivisionSupport
{
    /// <summary>
    /// <see cref="IDivisionController"/> implementation.
    /// </summary>
    public class DivisionController : CommonModesController
    {
        /// <summary> Tab control. </summary>
        private TabControl tabControl;

        /// <summary> Panel for <b>Division.Control</b>.</summary>
        private Panel tabPanel;

        /// <summary> Divisions list. </summary>
        private List<Division> divisions;

        /// <summary> TabDivisionProcessing list. </summary>
        private List<TabDivision> tabDivisions = new List<TabDivision>();

        /// <summary>
        /// <see cref="CommonModesController"/> implementation.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        public DivisionController(TabControl tabControl, Panel tabPanel, IEnumerable<Division> divisions) : base(tabPanel)
        {
            if (tabControl == null)
            {
                throw new ArgumentNullException("tabControl");
            }

            if (tabPanel == null)
            {
                throw new ArgumentNullException("tabPanel");
            }

            if (divisions == null)
            {
                throw new ArgumentNullException("divisions");
            }

            this.tabControl = tabControl;
            this.tabPanel = tabPanel;
            // Copied so later additions and removals do not change the caller's sequence.
            this.divisions = new List<Division>(divisions);
            modes = new List<CommonMode>();
        }

        /// <summary>
        /// <see cref="IDivisionController"/> implementation.
        /// </summary>
        protected override IList<CommonMode> GetModes()
        {
            List<CommonMode> divisions = new List<CommonMode>();

            foreach (Division division in this.divisions)
            {
                divisions.Add(division);
            }

            return divisions;
        }

        /// <summary>
        /// <see cref="IDivisionController"/> implementation.
        /// </summary>
        public void Connect()
        {
            foreach (Division division in divisions)
            {
                ConnectDivision(division);
            }
            // Subscribed after all tabs exist; the direct call then selects the mode of whichever
            // tab is selected first.
            tabControl.SelectedIndexChanged += tabControl_SelectedIndexChanged;
            tabControl_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// <see cref="IDivisionController"/> implementation.
        /// </summary>
        public void Disconnect()
        {
            tabControl.SelectedIndexChanged -= tabControl_SelectedIndexChanged;
            // Iterates over a copy because DisconnectDivision removes items from tabDivisions.
            foreach (TabDivision tabDivision in new List<TabDivision>(tabDivisions))
            {
                DisconnectDivision(tabDivision);
            }
            foreach (Division division in divisions)
            {
                division.OnVisibleChanged -= division_OnVisibleChanged;
            }
        }

        /// <summary>
        /// <see cref="IDivisionController"/> implementation.
        /// </summary>
        public void AddDivisions(IEnumerable<Division> divisions)
        {
            foreach (Division division in divisions)
            {
                // Appended before connecting, because CreateTabDivision places the new tab by this
                // division's position in the list.
                this.divisions.Add(division);
                ConnectDivision(division);
            }
        }

        /// <summary>
        /// <see cref="IDivisionController"/> implementation.
        /// </summary>
        public void RemoveDivisions(IEnumerable<Division> divisionsToRemove)
        {
            foreach (Division division in divisionsToRemove)
            {
                this.divisions.Remove(division);
                division.OnVisibleChanged -= division_OnVisibleChanged;
                TabDivision tabDivision = FindTabDivision(division);
                if (tabDivision != null)
                {
                    DisconnectDivision(tabDivision);
                }
            }
        }

        /// <summary>
        /// Gets corresponding tab division for a specified division.
        /// </summary>
        /// <param name="division">
        /// Division for which corresponding tab division has to be found.
        /// </param>
        /// <returns>
        /// Tab division or null if corresponding tab division stays not found.
        /// </returns>
        /// <exception cref="ArgumentNullException"/>
        private TabDivision FindTabDivision(Division division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }

            foreach (TabDivision tabDivision in tabDivisions)
            {
                if (tabDivision.Division == division)
                {
                    return tabDivision;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds event processors, adds visual components to the user interface and creates
        /// processing complete logic.
        /// </summary>
        /// <param name="division">Division which has to be connected.</param>
        private void ConnectDivision(Division division)
        {
            division.OnVisibleChanged += division_OnVisibleChanged;
            CreateTabDivision(division);
        }

        /// <summary>
        /// Creates corresponding tab division depending on division existence and on
        /// other divisions.
        /// </summary>
        /// <param name="division">
        /// Division for which corresponding tab division has to be created.
        /// </param>
        private void CreateTabDivision(Division division)
        {
            if (division.Visible)
            {
                AddMode(division);

                TabDivision tabDivision = null;
                // The first tab is simply appended; ordering matters only once other tabs exist.
                if (this.divisions.Count > 1 && tabDivisions.Count > 0)
                {
                    int i = this.divisions.IndexOf(division);

                    // The last division in the list always goes at the end of the tabs.
                    if (i == this.divisions.Count - 1)
                    {
                        tabDivision = new TabDivision(division, tabControl);
                    }
                    else
                    {
                        // The tab goes right after the nearest earlier division that has a tab;
                        // hidden earlier divisions have none and are skipped. E.g. divisions A,B,C
                        // with only A shown puts C at A's tab index + 1.
                        for (int j = i - 1; j >= 0; j--)
                        {
                            TabDivision divisionToInsertAfter = FindTabDivision(this.divisions[j]);
                            if (divisionToInsertAfter != null)
                            {
                                tabDivision = new TabDivision(division,
                                    tabControl, divisionToInsertAfter.TabIndex + 1);
                                break;
                            }
                        }

                        if (tabDivision == null)
                        {
                            // No earlier division has a tab, so this one goes first.
                            tabDivision = new TabDivision(division, tabControl, 0);
                        }
                    }
                }
                else
                {
                    tabDivision = new TabDivision(division, tabControl);
                }
                tabDivisions.Add(tabDivision);
            }
        }

        /// <summary>
        /// Removes event processors, removes visual components from the user interface and destroyes 
        /// processing complete logic. 
        /// </summary>
        /// <param name="tabDivision">
        /// Tab division which has to be disconnected.
        /// </param>
        private void DisconnectDivision(TabDivision tabDivision)
        {
            tabDivision.Division.OnVisibleChanged -= division_OnVisibleChanged;
            DestroyTabDivision(tabDivision);
        }

        /// <summary>
        /// Destroys logic, removes event processors and removes visual components
        /// of specified tab division.
        /// </summary>
        /// <param name="tabDivision">
        /// Tab division which has to be destroyed.
        /// </param>
        private void DestroyTabDivision(TabDivision tabDivision)
        {
            RemoveMode(tabDivision.Division);
            tabDivision.Dispose();
            tabDivisions.Remove(tabDivision);
        }

        /// <summary>
        /// Processes division visibility change.
        /// </summary>
        private void division_OnVisibleChanged(object sender, EventArgs e)
        {
            Division division = sender as Division;
            // Hiding removes the tab and the mode but keeps the visibility subscription, so
            // showing again recreates the tab in order.
            if (!division.Visible)
            {
                TabDivision tabPage = FindTabDivision(division);
                // If no tab exists for this division, null is passed on and DestroyTabDivision
                // throws.
                DestroyTabDivision(tabPage);
                return;
            }
            CreateTabDivision(division);
        }

        /// <summary>
        /// Processes tab index change.
        /// </summary>
        void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = tabControl.SelectedIndex;

            foreach (TabDivision tabDivision in tabDivisions)
            {
                // Tab indices are looked up live, so this stays correct after tabs are inserted or
                // removed.
                if (tabDivision.TabIndex == index)
                {
                    SetMode(tabDivision.Division);
                }
            }
        }
    }
}
