/*
 * Edits the bonus offer list for a child form. Loading fills a field and the view with either
 * deleted or non-deleted offers from the gate. Add, modify and restore each show the same
 * parameter form, and only when it is confirmed do they run the gate call through
 * PerformDbOperationAnisochronously with UpdateViewState as the follow-up; delete skips the form.
 * The field bonusOfferObjects holds the list the view was last given, and both the item check and
 * the merge of newer modifications read it.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusOfferManagement
{
  public sealed class BonusOfferPresenter : ShowTemplatePresenter <IBonusOfferView>
  {
    private readonly BonusOfferGate bonusOfferGate;

    /// <summary>
    /// Kept in step with View.BonusOfferObjects: each assignment to one is paired with an
    /// assignment to the other.
    /// </summary>
    private List<BonusOffer> bonusOfferObjects;

    public BonusOfferPresenter(IBonusOfferView view) : base(view)
    {
      bonusOfferGate = new BonusOfferGate();

      bonusOfferObjects = new List<BonusOffer>();
    }

    #region Sample methods

    protected override void LoadDeletedRecordsAsync()
    {
      // Passing true asks the gate for deleted offers; the non-deleted loader passes false.
      bonusOfferObjects = bonusOfferGate.GetBonusOfferObjects(true);
      View.BonusOfferObjects = bonusOfferObjects;
    }

    protected override void LoadNotDeletedRecordsAsync()
    {
      bonusOfferObjects = bonusOfferGate.GetBonusOfferObjects(false);
      View.BonusOfferObjects = bonusOfferObjects;
    }

    protected override void AddItem()
    {
      string formCaption = UIResourceManager.GetString(UIResIds.BonusOfferAddNewParameters);
      BonusOffer newBonusOffer = new BonusOffer();

      // The form fills newBonusOffer in place; false means the user backed out and nothing is
      // saved.
      bool itemIsChosen = View.ShowAddModifyBonusOfferParametersForm(newBonusOffer, formCaption);

      if (itemIsChosen)
      {
        string operationCaption = UIResourceManager.GetString(UIResIds.Operation_NewBonusOffer);
        // The delegate captures newBonusOffer, so the gate receives the object the form edited.
        MethodInvoker operation = delegate { bonusOfferGate.Add(newBonusOffer); };
        PerformDbOperationAnisochronously(operation, UpdateViewState, operationCaption);
      }
    }

    protected override void DeleteItem()
    {
      BonusOffer bonusOffer = View.ChosenItem;

      // With no selection nothing happens; unlike add and modify, no form asks for confirmation
      // first.
      if (bonusOffer != null)
      {
        string operationCaption = UIResourceManager.GetString(UIResIds.Operation_DeleteBonusOffer);
        MethodInvoker operation = delegate { bonusOfferGate.Delete(bonusOffer); };
        PerformDbOperationAnisochronously(operation, UpdateViewState, operationCaption);
      }
    }

    protected override void ModifyItem()
    {
      if (View.ChosenItem!= null)
      {
        string formCaption = UIResourceManager.GetString(UIResIds.BonusOfferModifyParameters);
        // The form edits this new object built from the chosen item, not the chosen item the view
        // holds.
        BonusOffer bonusOfferToModify = new BonusOffer(View.ChosenItem);

        bool modificationIsConfirmed = View.ShowAddModifyBonusOfferParametersForm(bonusOfferToModify, formCaption);

        if (modificationIsConfirmed)
        {
          string operationCaption = UIResourceManager.GetString(UIResIds.Operation_ModifyBonusOffer);
          MethodInvoker operation = delegate { bonusOfferGate.Modify(bonusOfferToModify); };
          PerformDbOperationAnisochronously(operation, UpdateViewState, operationCaption);
        }
      }
    }

    protected override void RestoreItem()
    {
      if (View.ChosenItem != null)
      {
        string formCaption = UIResourceManager.GetString(UIResIds.BonusOfferRestore);

        var bonusOfferToRestore = new BonusOffer(View.ChosenItem);
        bool allOK = View.ShowAddModifyBonusOfferParametersForm(bonusOfferToRestore, formCaption);

        if (allOK)
        {
          string operationCaption = UIResourceManager.GetString(UIResIds.Operation_RestoreBonusOffer);
          MethodInvoker operation = delegate { bonusOfferGate.Restore(bonusOfferToRestore); };
          PerformDbOperationAnisochronously(operation, UpdateViewState, operationCaption);
        }
      }
    }

    protected override bool WhetherThereAreItems()
    {
      // A list that was never loaded (null) and an empty list both count as having no items.
      return bonusOfferObjects != null && bonusOfferObjects.Count != 0;
    }

    protected override PermissionObject GetPrmissionObject()
    {
      return PermissionObject.ChangeBonuses;
    }

    protected override void OnApplyLatestDataModifications()
    {
      // UpdateList works on a separate list, and the field and view switch to it only when it
      // reports a change, so an unchanged merge leaves both as they were.
      var bonusOffersCopy = new List<BonusOffer>(bonusOfferObjects);
      bool listWasModified = ModificationManager.UpdateList(bonusOffersCopy);

      if (listWasModified)
      {
        View.BonusOfferObjects = bonusOffersCopy;
        bonusOfferObjects = bonusOffersCopy;
      }
    }
    #endregion
  }
}
