/*
 * Collects the fixed texts and integers that name methods, parameters, fields and codes. Most
 * static classes pair a MethodName string with the parameter or field names kept beside it, while
 * a few hold only field or element names, integer codes or table states. Every value is a literal
 * set once, so any code that matches or builds names through these members depends on the exact
 * text written here, including letter case. Most members are static readonly and are read from
 * these classes at run time. The const members in LoadHallPictureConstants and PrintBillConstants
 * are copied into calling code when it compiles. CancelReasonInfo is the only class here that can
 * be instantiated.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin
{
    public static class GlobalConstants
    {
        /// <summary>
        /// Held as a string, not a Guid value, so comparing against it is a text comparison and
        /// depends on the exact letters and case written here.
        /// </summary>
        public static readonly string PluginGUID = "5D7E079B-3656-4698-93FF-133946545B88";
        /// <summary>
        /// Renaming this value means a cookie already stored under the old name is no longer found
        /// by a lookup that goes through this constant.
        /// </summary>
        public static readonly string SessionCookieName = "MPCashDeskPluginUserSessionGuid";
    }

    public static class LoginConstants
    {
        public static readonly string MethodName = "Login";
        public static readonly string PasswordParameterName = "Password";
        public static readonly string SAreaIdParameter = "SAreaId";
        public static readonly string ProfileIdParameter = "ProfileId";
    }

    public static class LogoutConstants
    {
        public static readonly string MethodName = "Logout";
    }
    public static class GetOrderInfoConstants
    {
        public static readonly string MethodName = "GetOrderInfo";
        /// <summary>
        /// The table name is OrderInfo, the same text as the method name without its Get prefix,
        /// and the Field members after it are kept alongside that table name.
        /// </summary>
        public static readonly string OrderInfoTebleName = "OrderInfo";
        public static readonly string HallIdField = "HallId";
        public static readonly string TableIdField = "TableId";
        public static readonly string ChairIdField = "ChairId"; 
        public static readonly string OrderNumberField = "OrderNumber"; 
        /// <summary>
        /// CashierIdtField holds the text CashierId, so when tracing uses of this field, search by
        /// the value rather than by the member name.
        /// </summary>
        public static readonly string CashierIdtField = "CashierId"; 
        public static readonly string CashierNameField = "CashierName"; 
        public static readonly string TotalCostField = "TotalCost"; 
        public static readonly string DiscountField = "Discount"; 
        public static readonly string GuestsCountField = "GuestsCount"; 
        public static readonly string WasPrintedField = "WasPrinted"; 
        public static readonly string OpenTimeField = "OpenTime";
        /// <summary>
        /// Holds the same text, ItemsCount, as LoadTableOrderInfoConstants.OrderItemsCountField,
        /// though the two are separate members and can be changed independently.
        /// </summary>
        public static readonly string ItemsCountField = "ItemsCount";
    }

    public static class HasModificatorsConstants
    {
        public static readonly string MethodName = "HasModificators";
        /// <summary>
        /// HasModificators, DeleteItemModificators and GetItemModificators each use ItemId as their
        /// key text through their own member. Editing one of these members leaves the other two
        /// unchanged.
        /// </summary>
        public static readonly string ItemIdParameter = "ItemId";  
    }

    public static class DeleteItemModificatorsConstants
    {
        public static readonly string MethodName = "DeleteItemModificators";
        public static readonly string ItemIdParameter = "ItemId";    
    }

    public static class GetItemModificatorsConstants
    {
        public static readonly string MethodName = "GetItemModificators";
        public static readonly string ItemIdParamter = "ItemId";
    }

    public static class NomenclatureConstants
    {
        public static readonly string MethodName = "Nomenclature";
        /// <summary>
        /// These three keys end in upper-case ID (GrpID, ArtID, PackID), unlike the GroupId and
        /// PackId texts in other classes, so a case-sensitive match treats them as different keys.
        /// </summary>
        public static readonly string GroupIdParameter = "GrpID";
        public static readonly string ArtIdParameter = "ArtID";   
        public static readonly string PackIdParameter = "PackID";   
    }

    public static class ArticleInfoConstants
    {
        public static readonly string MethodName = "ArticleInfo";
        /// <summary>
        /// Same text, ArtID, as NomenclatureConstants.ArtIdParameter.
        /// </summary>
        public static readonly string ArticleIdParameter = "ArtID";  
    }

    public static class ArtInfoConstants
    {
        /// <summary>
        /// This class has no MethodName member and holds only field names; GroupId and PackId here
        /// are spelled with a lower-case d.
        /// </summary>
        public static readonly string ArtCodeField = "ArtCode";
        public static readonly string ArtNameField = "ArtName";
        public static readonly string GroupIdField = "GroupId";
        public static readonly string PackIdField = "PackId";
    }

    public static class LoadTableOrderInfoConstants
    {
        public static readonly string MethodName = "LoadTableOrderInfo";
        public static readonly string TableIdField = "TableId";
        public static readonly string HallIdField = "HallId";
        public static readonly string OrderNumberField = "OrderNumber";
        public static readonly string OrderItemsCountField = "ItemsCount";
    }

    public static class LoadGroupsConstants
    {
        public static readonly string MethodName = "LoadGroups";
        public static readonly string GroupIdParameter = "GroupId"; 
        public static readonly string ParentGroupIdParameter = "ParentGroupId";
    }

    public static class AddOrderItemConstants
    {
        public static readonly string MethodName = "AddOrderItem";
        /// <summary>
        /// Holds the same text, Packs, as PackParameterConstants.PacksElementName and
        /// SetOrderItemsQuantityConstants.PacksParameter.
        /// </summary>
        public static readonly string PacksParameter = "Packs";
    }

    public static class PackParameterConstants
    {
        /// <summary>
        /// Element names rather than method parameters; Packs and Pack differ only by the trailing
        /// s, so a lookup of one never matches the other.
        /// </summary>
        public static readonly string PacksElementName = "Packs";
        public static readonly string PackElementName = "Pack";
        public static readonly string ItemIdElementName = "ItemId";
        public static readonly string PackIdElementName = "PackId";
        public static readonly string QuantityElementName = "Quantity";
        public static readonly string QuantityTypeElementName = "QuantityType";
        /// <summary>
        /// QuantityType and QuantityPackType are two separate element names with a shared prefix,
        /// so a prefix match would pick up both.
        /// </summary>
        public static readonly string QuantityPackTypeElementName = "QuantityPackType";
    }

    public static class AddModificatorConstants
    {
        public static readonly string MethodName = "AddModificator";
        public static readonly string ParentItemIdParameter = "ParentItemId";
        /// <summary>
        /// PackId here has a lower-case d, matching PackParameterConstants.PackIdElementName but
        /// not NomenclatureConstants.PackIdParameter.
        /// </summary>
        public static readonly string PackIdParameter = "PackId";
    }

    public static class SetItemStatusConstants
    {
        public static readonly string MethodName = "SetItemStatus";
        public static readonly string ItemIdParameter = "ItemId";
        public static readonly string StateParameter = "State";
    }

    public static class AddTarificationItemConstants
    {
        public static readonly string MethodName = "AddTarificationItem";
        /// <summary>
        /// Holds ArtId with a lower-case d, whereas Nomenclature and ArticleInfo use ArtID.
        /// </summary>
        public static readonly string TarificationArtyIdParameter = "ArtId";
    }

    public static class SetTarifficationItemStatusConstants
    {
        public static readonly string MethodName = "SetTarifficationItemStatus";
        /// <summary>
        /// The member ItemId carries no Parameter suffix. The status key is Status, while
        /// SetItemStatusConstants uses State, so the two methods do not share a status key text.
        /// </summary>
        public static readonly string ItemId = "ItemId";
        public static readonly string StatusParameter = "Status";
    }

    public static class DeleteCreatedItemConstants
    {
        public static readonly string MethodName = "DeleteCreatedItem";
        /// <summary>
        /// The key text is ItemIdParameter itself, not the ItemId used by HasModificators and
        /// others, so the two are not interchangeable.
        /// </summary>
        public static readonly string ItemIdParameter = "ItemIdParameter";    
    }

    public static class LoadOrderItemsConstants
    {
        public static readonly string MethodName = "LoadOrderItems";
        public static readonly string OrderNumberParameter = "OrderNumber";
    }

    /// <summary>
    /// Holds only field names with no MethodName member. Several come in triples of an amount, a
    /// partial quantity type and a quantity type, such as the ViewCount and RestCount groups below.
    /// </summary>
    public static class OrderedItemsConstants
    {
        public static readonly string BarCode = "BarCode";
        public static readonly string ArticleCode = "ArticleCode";
        public static readonly string PackID = "PackID";
        public static readonly string ArticleName = "ArticleName";
        public static readonly string ShortArticleName = "ShortArticleName";
        public static readonly string Price = "Price";
        public static readonly string UnitName = "UnitName";
        public static readonly string TotalDiscountSum = "TotalDiscountSum";
        public static readonly string TotalCost = "TotalCost";
        public static readonly string Count = "Count";
        public static readonly string IsCanceled = "IsCanceled";
        public static readonly string IsModificator = "IsModificator";
        public static readonly string IsTariffication = "IsTariffication";
        public static readonly string IsParentModificator = "IsParentModificator";
        public static readonly string ItemWasServedUp = "ItemWasServedUp";
        public static readonly string ItemID = "ItemID";
        public static readonly string QuantityPartialTypeField = "QuantityPartialType";
        /// <summary>
        /// The text is PackDType, not QuantityType, so a lookup through this member finds the field
        /// PackDType.
        /// </summary>
        public static readonly string QuantityTypeField = "PackDType";
        public static readonly string IsSaved = "IsSaved";
        public static readonly string IsFirstSaved = "IsFirstSaved";
        public static readonly string ParentItemId = "ParentItemId";
        /// <summary>
        /// The ViewCount triple and the RestCount triple below follow the same three-part pattern
        /// but are separate field names.
        /// </summary>
        public static readonly string ViewCountAmountField = "ViewCountAmount";
        public static readonly string ViewCountQuantityPartialTypeField = "ViewCountQuantityPartialType";
        public static readonly string ViewCountQuantityTypeField = "ViewCountQuantityType";
        public static readonly string TarifficationStatus = "TarifficationStatus";
        public static readonly string RestCountAmountField = "RestCountAmount";
        public static readonly string RestCountQuantityPartialTypeField = "RestCountQuantityPartialType";
        public static readonly string RestCountQuantityTypeField = "RestCountQuantityType";
    }

    public static class SaveOrderConstants
    {
        public static readonly string MethodName = "SaveOrder";
    }

    public static class SetOrderItemsQuantityConstants
    {
        public static readonly string MethodName = "SetOrderItemsQuantity";
        public static readonly string PacksParameter = "Packs";
        /// <summary>
        /// The TxtBinId, TxtBinCls and TxtBinKey texts recur in DeleteOrderItemConstants and
        /// DeleteOrderConstants, and they share their names with the three properties of
        /// CancelReasonInfo.
        /// </summary>
        public static readonly string TxtBinIdParameter = "TxtBinId";
        public static readonly string TxtBinClsParameter = "TxtBinCls";
        public static readonly string TxtBinKeyParameter = "TxtBinKey";
    }

    public static class DeleteOrderItemConstants
    {
        public static readonly string MethodName = "DeleteOrderItem";
        public static readonly string ItemIdParameter = "ItemIdParameter";
        public static readonly string TxtBinIdParameter = "TxtBinId";
        public static readonly string TxtBinClsParameter = "TxtBinCls";
        public static readonly string TxtBinKeyParameter = "TxtBinKey";
    }

    public static class LoadCancelReasonsConstants
    {
        public static readonly string MethodName = "LoadCancelReasons";
    }

    /// <summary>
    /// Holds three integers under the same names as the TxtBin parameter constants. The fields are
    /// private and set only in the constructor, so an instance keeps its values for its whole
    /// lifetime.
    /// </summary>
    public class CancelReasonInfo
    {
        /// <summary>
        /// Any int values are accepted, including zero or negative ones, because the constructor
        /// stores them without checks.
        /// </summary>
        public CancelReasonInfo(int txtBinId, int txtBinCls, int txtBinKey)
        {
            this.txtBinId = txtBinId;
            this.txtBinCls = txtBinCls;
            this.txtBinKey = txtBinKey;
        }

        private int txtBinId;
        public int TxtBinId
        {
            get { return txtBinId; }
        }

        private int txtBinCls;
        public int TxtBinCls
        {
            get { return txtBinCls; }
        }

        private int txtBinKey;
        public int TxtBinKey
        {
            get { return txtBinKey; }
        }
    }

    public static class EnterTableViewStateConstants
    {

        public static readonly string MethodName = "EnterTableViewState";
        public static readonly string HallIdParameter = "HallId";
        public static readonly string TableIdParameter = "TableId";
    }

    public static class ExitTableViewModeConstants
    {
        public static readonly string MethodName = "ExitTableViewMode";
    }

    public static class LoadTablesConstants
    {
        public static readonly string MethodName = "LoadTables";
        public static readonly string HallIdParameter = "HallId";
        /// <summary>
        /// State is the column name that sits beside the three integer state values below in this
        /// class.
        /// </summary>
        public static readonly string TableStateColumnName = "State";

        /// <summary>
        /// The three states are distinct values 0, 1 and 2, so an equality test against one of them
        /// excludes the other two.
        /// </summary>
        public static readonly int FreeState = 0;
        public static readonly int BlockState = 1;
        public static readonly int OrderedState = 2;
    }


    public static class EnterOrderEditStateConstants
    {
        public static readonly string MethodName = "EnterOrderEditState";
        public static readonly string OrderNumberParameter = "OrderNumber";
        public static readonly string ChairNumberParameter = "ChairNumber";
        /// <summary>
        /// Unlike the other members of this class, this one has no Parameter suffix, but it is
        /// still just the literal text NeedToExitToHallViewState.
        /// </summary>
        public static readonly string NeedToExitToHallViewState = "NeedToExitToHallViewState";
    }

    public static class ExitOrderEditStateConstants
    {
        public static readonly string MethodName = "ExitOrderEditState";
    }

    public static class CancelOrderChangesConstants
    {
        public static readonly string MethodName = "CancelOrderChanges";
    }

    public static class DeleteOrderConstants
    {
        public static readonly string MethodName = "DeleteOrder";
        public static readonly string OrderNumberParameter = "OderNumber";
        public static readonly string TxtBinIdParameter = "TxtBinId";
        public static readonly string TxtBinClsParameter = "TxtBinCls";
        public static readonly string TxtBinKeyParameter = "TxtBinKey";
    }

    public static class LoadStewardConstants
    {
        public static readonly string MethodName = "LoadSteward";
        public static readonly string StewardPasswordParameter = "StewardPassword";
    }

    public static class ResultCodesConstants
    {
        /// <summary>
        /// SuccessCode is 0 and every other code is nonzero, so a test for zero separates success
        /// from any listed failure or boolean outcome.
        /// </summary>
        public static readonly int SuccessCode = 0;
        public static readonly int MandatoryParameterAbsence = 1;
        public static readonly int ParameterParsingError = 1;
        public static readonly int AuthenticationIsNeeded = 7;
        public static readonly int IncorrectPassword = 11;
        public static readonly int UserAlreadyAuthenticated = 12;
        public static readonly int PluginInvalidState = 13;
        public static readonly int RestaurantServiceInteractionError = 14;
        public static readonly int OperationFailed = 15;
        /// <summary>
        /// A true answer and a false answer are two distinct codes, 16 and 17, rather than one code
        /// with a flag.
        /// </summary>
        public static readonly int BooleanTrueResult = 16;
        public static readonly int BooleanFalseResult = 17;
        public static readonly int PrintingFailed = 18;
    }

    public static class LoadHallsConstants
    {
        public static string MethodName = "LoadHalls";
    }

    public static class LoadTablePicturesConstants
    {
        public static readonly string MethodName = "LoadTablePictures";
        public static readonly string HallIdParameter = "HallId";
    }

    public static class LoadTableStatesConstants
    {
        public static readonly string MethodName = "LoadTableStates";
        public static readonly string HallIdParameter = "HallId";
    }

    public static class LoadHallPictureConstants
    {
        /// <summary>
        /// As a const, this value is copied into each caller when it compiles, so changing it has
        /// no effect on callers that are not recompiled.
        /// </summary>
        public const string MethodName = "LoadHallPicture";
    }

    public static class GetProfileParametersConstants
    {
        public static readonly string MethodName = "GetProfileParameters";
    }

    public static class ProfileParametersConstants
    {
        /// <summary>
        /// These two members hold field names only; nothing in this class names the method they
        /// belong to.
        /// </summary>
        public static readonly string UseAlternativeGroupsField = "UseAlternativeGroups";
        public static readonly string EditQuantityForPartialTypesField = "EditQuantityForPartialTypes";
    }

    public static class PrintBillConstants
    {
        /// <summary>
        /// Both members are const, so callers compiled against them keep the old text until they
        /// are rebuilt.
        /// </summary>
        public const string MethodName = "PrintBill";
        public const string OrderNumberParameter = "OrderNumber";
    }
}
