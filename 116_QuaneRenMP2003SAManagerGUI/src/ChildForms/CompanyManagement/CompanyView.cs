/*
 * Implements ICompanyView on the grouped list view: a group tree (gtvGroups) and a company grid
 * bound through companyBindingSource. Every accessor and dialog method wraps its work in an
 * Invoker passed to DoOperationTheViewThread. The getters and dialog methods then return the local
 * value the delegate set. Setting CompanyObjects also refills the selected group's own object
 * collection. The dialog methods create the parameter forms with this view as owner and return
 * true only when the form's result is OK.
 */
#region Using

using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using Invoker = System.Windows.Forms.MethodInvoker;

#endregion

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    public partial class CompanyView : ShowGrpTemplateView, ICompanyView
    {
        public CompanyView()
        {
            InitializeComponent();
        }

        #region ICompanyView Members

        /// <summary>
        /// This property is set-only. The list is turned into an array because the tree's Groups
        /// property is assigned an array.
        /// </summary>
        public List<CompanyGrp> CompanyGrpObjects
        {
            set
            {
                Invoker invoker =
                    () => { gtvGroups.Groups = value.ToArray(); };

                DoOperationTheViewThread(invoker);
            }
        }

        public List<Company> CompanyObjects
        {
            set
            {
                Invoker invoker =
                    () =>
                    {
                        // With no group selected, the incoming list is ignored and the grid keeps
                        // its current rows.
                        if (ChosenCompanyGrp != null)
                        {
                            // The group's own object collection is cleared and refilled from the
                            // new list before the grid is rebound.
                            ChosenCompanyGrp.ClearObjects();
                            ChosenCompanyGrp.AddRangeObject(value.ToArray());

                            companyBindingSource.DataSource = value;
                            // ResetBindings(false) makes bound controls reread the items. false
                            // signals that the property schema has not changed.
                            companyBindingSource.ResetBindings(false);
                        }
                    };

                DoOperationTheViewThread(invoker);
            }
        }

        public Company ChosenCompany
        {
            get
            {
                Company chosenCompany = null;
                Invoker invoker =
                    () =>
                    {
                        // Position is -1 when the binding source holds no rows, so an empty grid
                        // yields a null ChosenCompany.
                        if (companyBindingSource.Position > -1)
                        {
                            chosenCompany = (Company)(companyBindingSource.Current);
                        }
                    };

                DoOperationTheViewThread(invoker);
                return chosenCompany;
            }
        }

        public CompanyGrp ChosenCompanyGrp
        {
            get
            {
                CompanyGrp chosenCompanyGrp = null;
                Invoker invoker =
                    () => { chosenCompanyGrp = (CompanyGrp)gtvGroups.SelectedGroup; };

                DoOperationTheViewThread(invoker);
                return chosenCompanyGrp;
            }
        }

        /// <summary>
        /// Показать форму добавления/изменения параметров контрагента.
        /// </summary>
        /// <param name="company">Объект контрагента.</param>
        /// <param name="sareaId">Идентификатор текущего рабочего места.</param>
        /// <param name="captionText">Текст заголовка формы.</param>
        public bool ShowAddModifyCompanyParametersForm(
            Company company, int? sareaId, string captionText)
        {
            bool result = false;
            Invoker invoker =
                () =>
                {
                    AddModifyCompanyParametersForm addModifyCompanyParametersForm =
                        new AddModifyCompanyParametersForm(this, captionText);
                    // The workplace id reaches the form here only through the presenter created
                    // for it, not through the form's constructor.
                    new AddModifyCompanyPresenter(addModifyCompanyParametersForm).SetSareaId(sareaId);

                    result =
                        addModifyCompanyParametersForm.AddModifyCompanyParameters(company) ==
                        DialogResult.OK;
                };

            DoOperationTheViewThread(invoker);
            return result;
        }

        public bool ShowAddModifyCompanyGrpParametersForm(
            CompanyGrp companyGrp, string captionText)
        {
            bool result = false;
            Invoker invoker =
                () =>
                {
                    AddModifyCompanyGrpParametersForm addModifyCompanyGrpParametersForm =
                        new AddModifyCompanyGrpParametersForm(this, captionText);

                    result =
                        addModifyCompanyGrpParametersForm.AddModifyCompanyGrpParameters(
                            companyGrp) ==
                        DialogResult.OK;
                };

            DoOperationTheViewThread(invoker);
            return result;
        }

        public void ClearOldValues(bool obj)
        {
            // Only false clears anything, and only when a group is selected; true leaves the grid
            // as it is.
            if (obj == false)
            {
                if (ChosenCompanyGrp != null && companyBindingSource != null)
                {
                    companyBindingSource.Clear();
                }
            }
        }

        #endregion
    }
}
