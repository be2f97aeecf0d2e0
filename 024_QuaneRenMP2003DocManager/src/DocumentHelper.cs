/*
 * Static helpers that decide whether a task provider's document and its task list may be changed,
 * and that turn enum values into display names. The document is checked by looking it up in the
 * database by DocID. Each task check reloads the tasks through Task.LoadTasks with
 * Program.UserSession, so every call queries again and none of the results are cached. The name
 * helpers return fixed or localized text for known values and fall back to the enum's own name.
 */
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager
{
    class DocumentHelper
    {
        public static bool CanModifyTaskList(ITaskProvider taskProvider)
        {
            // The && chain stops at the first false, so a read-only document never triggers the
            // existence lookup or the task loading. The existence lookup also runs before any
            // tasks are loaded.
            return !taskProvider.Document.IsReadonly && DocumentHelper.IsDocumentExists(taskProvider.Document) && !DocumentHelper.HasImportedTasks(taskProvider);
        }

        public static bool HasImportedTasks(ITaskProvider taskProvider)
        {
            Task[] tasks = Task.LoadTasks(taskProvider, Program.UserSession);
            if (tasks.Length == 0) return false;

            foreach (Task task in tasks)
                if (task.Status == TaskStatus.Imported)
                    return true;

            return false;
        }

        public static bool HasOpenedTask(ITaskProvider taskProvider)
        {
            if (!DocumentHelper.IsDocumentExists(taskProvider.Document))
                return false;

            Task[] tasks = Task.LoadTasks(taskProvider, Program.UserSession);
            if (tasks.Length == 0) return false;

            // Imported tasks and tasks whose document is marked deleted are skipped; the first
            // task left over makes the result true.
            foreach (Task task in tasks)
                if (task.Status != TaskStatus.Imported && !task.TaskDocument.MarkedDeleted)
                    return true;

            return false;
        }

        public static bool HasUnFinishedTask(ITaskProvider taskProvider)
        {
            if (!DocumentHelper.IsDocumentExists(taskProvider.Document))
                return false;

            Task[] tasks = Task.LoadTasks(taskProvider, Program.UserSession);
            if (tasks.Length == 0) return false;

            // Completed tasks are also skipped here. For example, tasks {Completed, Imported,
            // another status not deleted} give true only because of the third task.
            foreach (Task task in tasks)
                if (task.Status != TaskStatus.Completed && task.Status != TaskStatus.Imported && !task.TaskDocument.MarkedDeleted)
                    return true;

            return false;
        }

        public static bool IsDocumentExists(Document document)
        {
            DocumentFilter filter = new DocumentFilter();
            filter.DocID = document.DocID;
            // The document counts as existing when the DocID lookup returns at least one match.
            return Document.Find(filter, false, Program.UserSession).Length != 0;
        }


        public static string GetPaymentAccountTypeDescription(PaymentAccountType paymentAccountType)
        {
            switch (paymentAccountType)
            {
                case PaymentAccountType.Cash:
                    return CultureStrings.PaymentAccountTypeCash;
                case PaymentAccountType.Cashless:
                    return CultureStrings.PaymentAccountTypeCashless;
            }
            // Any value other than Cash or Cashless, including an undefined numeric value, gets
            // the "unknown" text.
            return CultureStrings.PaymentAccountTypeUnknown;
        }

        /// <summary>
        /// Название вида документа (как у Document.DocName).
        /// </summary>
        public static string GetDocName(DocumentType docType)
        {
            // The enum member name itself serves as the document name.
            return docType.ToString();
        }

        /// <summary>
        /// Название типа количества для списков выбора.
        /// </summary>
        public static string GetName(QuaneRen.Globals.Units.Quantity.QuantityTypes quantityType)
        {
            switch (quantityType)
            {
                case QuaneRen.Globals.Units.Quantity.QuantityTypes.Weight:
                    return "Весовой";
                case QuaneRen.Globals.Units.Quantity.QuantityTypes.Piece:
                    return "Штучный";
                case QuaneRen.Globals.Units.Quantity.QuantityTypes.Partial:
                    return "Дробный";
            }
            // Values outside the three cases fall back to the enum member name, or to the number
            // if the value is undefined.
            return quantityType.ToString();
        }

        /// <summary>
        /// Название дробности количества для списков выбора.
        /// </summary>
        public static string GetName(QuaneRen.Globals.Units.Quantity.PartialTypes partialType)
        {
            switch (partialType)
            {
                case QuaneRen.Globals.Units.Quantity.PartialTypes.None:
                    return "Целое";
                case QuaneRen.Globals.Units.Quantity.PartialTypes.Half:
                    return "Половины";
                case QuaneRen.Globals.Units.Quantity.PartialTypes.Quarter:
                    return "Четверти";
            }
            // As above, an unlisted partial type shows its enum name.
            return partialType.ToString();
        }
    }
}
