/*
 * Maps a module name to a freshly built MPCashDeskExecutionHandler. The handler wraps a new
 * instance of the matching module class, the caller's session GUID, the shared ServicesFactory
 * taken from ServicesLauncher.Instance, and the request body encoding. The name is compared in a
 * fixed if/else chain against each module's MethodName constant, or against a string literal for
 * two modules, and the first equal branch wins. Nothing is cached, so every call creates both the
 * module and its handler. A null name, or a name with no branch, ends in an ArgumentException; the
 * second case is logged first.
 */
using System;
using System.Text;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    /// <summary>
    /// Stateless lookup called by ServicesFactoryImplementation.GetModuleExecutor, which passes
    /// ServicesLauncher.Instance.WebGateEncoding as the encoder.
    /// </summary>
    internal static class ModulesStorage
    {
        /// <summary>
        /// The comparisons use C# string equality, which is ordinal and case-sensitive, so a name
        /// that differs from a constant only in letter case falls through to the error branch. The
        /// session GUID and encoder are passed through unchanged to the handler, whatever their
        /// values.
        /// </summary>
        public static CommonModule GetModuleExecutor(string moduleName, Guid userSession, Encoding bodyParameterEncoder)
        {
            // A null name is rejected before any comparison or logging; the ArgumentException
            // carries the parameter name as its message.
            if (moduleName == null)
            {
                throw new ArgumentException("moduleName");
            }

            // Branch order matters only if two constants hold the same text; in that case the
            // earlier branch is always taken and the later one is never reached.
            if (moduleName == LoginConstants.MethodName)
            {
                // Each branch reads ServicesLauncher.Instance.ServicesFactory at call time. The
                // launcher creates that factory in its constructor, so it is already there even
                // before StartServices has run.
                return new MPCashDeskExecutionHandler(new Login(),
                    userSession, ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LogoutConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new Logout(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadHallsConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new LoadHalls(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == "LoadHallPicture")
            {
                return new MPCashDeskExecutionHandler(new LoadHallPicture(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadTablesConstants.MethodName)
            {
                // The table-related lookups follow the same pattern: each builds a new module
                // object per request, so no module instance is shared between calls.
                return new MPCashDeskExecutionHandler(new LoadTables(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadTableStatesConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new LoadTableStates(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadTablePicturesConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new LoadTablePictures(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadGroupsConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new LoadGroups(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == NomenclatureConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new Nomenclature(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == ArticleInfoConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new ArticleInfo(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadTableOrderInfoConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new LoadTableOrderInfo(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadOrderItemsConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new LoadOrderItems(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == DeleteOrderItemConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new DeleteOrderItem(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == DeleteOrderConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new DeleteOrder(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == LoadCancelReasonsConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new LoadCancelReasons(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == SetOrderItemsQuantityConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new SetOrderItemsQuantity(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == EnterTableViewStateConstants.MethodName)
            {
                // The branches for entering and leaving table view and order edit look alike. This
                // method enforces no order between those calls; it only picks the class by name.
                return new MPCashDeskExecutionHandler(new EnterTableViewState(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == ExitTableViewModeConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new ExitTableViewMode(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == EnterOrderEditStateConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new EnterOrderEditState(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == ExitOrderEditStateConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new ExitOrderEditState(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == AddOrderItemConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new AddOrderItem(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == SaveOrderConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new SaveOrder(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == DeleteCreatedItemConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new DeleteCreatedItem(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == CancelOrderChangesConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new CancelOrderChanges(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == GetOrderInfoConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new GetOrderInfo(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == SetItemStatusConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new SetItemStatus(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == GetItemModificatorsConstants.MethodName)
            {
                // The modificator-related modules follow. Each name maps to exactly one class, so
                // adding a module means adding another else-if branch before the final else.
                return new MPCashDeskExecutionHandler(new GetItemModificators(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == AddModificatorConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new AddModificator(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == HasModificatorsConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new HasModificators(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == DeleteItemModificatorsConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new DeleteItemModificators(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == SetTarifficationItemStatusConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new SetTarifficationItemStatus(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == GetProfileParametersConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new GetProfileParameters(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == AddTarificationItemConstants.MethodName)
            {
                return new MPCashDeskExecutionHandler(new AddTarificationItem(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else if (moduleName == "PrintBill")
            {
                return new MPCashDeskExecutionHandler(new PrintBill(), userSession,
                    ServicesLauncher.Instance.ServicesFactory, bodyParameterEncoder);
            }
            else
            {
                // An unrecognised name is first written to the log at Information level, inserted
                // into the CultureStrings.ModuleAbsentInStorage template. The rejected value is
                // therefore recorded even if the caller swallows the exception.
                Log.Write(string.Format(CultureStrings.ModuleAbsentInStorage, moduleName),
                    Log.MessageType.Information, typeof(ModulesStorage));
                // The caller then gets an ArgumentException built from
                // CultureStrings.IncorrectModuleName with the same name; no handler is returned on
                // this path.
                throw new ArgumentException(string.Format(CultureStrings.IncorrectModuleName, moduleName));
            }
        }
    }
}
