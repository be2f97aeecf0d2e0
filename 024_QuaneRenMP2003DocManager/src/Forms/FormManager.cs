using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.Globals.OnlineServices;
namespace QuaneRen.MP2003.DocManager.Forms
{
    /// <summary>
    /// Класс, управляющий созданием и отображением формы
    /// </summary>
    internal class FormManager
    {
        /// <summary>
        /// Метод обработки события создания документа
        /// </summary>
        /// <param name="args">Аргументы события создания документа</param>
        public delegate void DocumentCreatedEventHandler(object sender, DocumentEventArgs args);
        /// <summary>
        /// Метод обработки события обновления документа
        /// </summary>
        /// <param name="args">Аргументы события обновления документа</param>
        public delegate void ReloadDocumentEventHandler(object sender, DocumentEventArgs args);
        /// <summary>
        /// Событие, возникающее после создания документа
        /// </summary>
        public event DocumentCreatedEventHandler DocumentCreated;
        /// <summary>
        /// Событие, возникающее после обновления документа
        /// </summary>
        public event ReloadDocumentEventHandler ReloadDocument;
        /// <summary>
        /// Ссылка на экземпляр формы задач: реестр документов
        /// </summary>
        private DocumentRegistryForm docRegistryForm = 
            new DocumentRegistryForm();
        /// <summary>
        /// Ссылка на экземпляр формы задач: реестр заявок для контрагентов
        /// </summary>
        private CompanyRequestRegistryForm companyRequestForm =
            new CompanyRequestRegistryForm();
        /// <summary>
        /// Ссылка на экземпляр формы задач: реестр заявок для РЦ
        /// </summary>
        private ArtRequestRegistryForm artRequestForm =
            new ArtRequestRegistryForm();
        /// <summary>
        /// Ссылка на экземпляр формы задач: реестр заявок на создание штрихкода
        /// </summary>
        private BarcodeRequestRegistryForm barcodeRequestForm =
            new BarcodeRequestRegistryForm();
        /// <summary>
        /// Ссылка на экземпляр формы задач: реестр заявок для ОП
        /// </summary>
        private RestRequestRegistryForm restRequestForm =
            new RestRequestRegistryForm();
        /// <summary>
        /// Ссылка на единственный экземпляр класса
        /// </summary>
        private static FormManager formManager;
        /// <summary>
        /// Ссылка на главное окно программы
        /// </summary>
        private MainForm mainForm;
        /// <summary>
        /// An empty static constructor keeps the type from being marked beforefieldinit, so static
        /// fields are set up no earlier than first use.
        /// </summary>
        static FormManager()
        {
        }
        /// <summary>
        /// The private constructor leaves GetUniqueInstance as the only way to get a manager.
        /// </summary>
        private FormManager()
        {
        }
        /// <summary>
        /// Метод получения ссылки на единственный экземпляр класса
        /// </summary>
        /// <returns>Ссылка на единственный экземпляр класса</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static FormManager GetUniqueInstance()
        {
            if (formManager == null)
                formManager = new FormManager();
            return formManager;
        }
        /// <summary>
        /// Метод создания пустого главного окна
        /// </summary>
        public IMainForm GetMainForm()
        {
            // The main window is created lazily once and shared by every method here as MDI parent
            // and taskbar owner.
            if (mainForm == null)
                mainForm = new MainForm();
            return mainForm;
        }
        /// <summary>
        /// Метод оповещения всем формам-документам события выхода 
        /// из приложения
        /// </summary>
        public bool BroadcastExitEvent()
        {
            // The document forms are copied out first because SetExitEvent may close a form and
            // change the taskbar while it is being walked.
            List<IDocumentForm> docForms = new List<IDocumentForm>();
            for (int i = 0; i < GetMainForm().Taskbar.Count; i++)
            {
                IDocumentForm docForm = GetMainForm().Taskbar.GetAt(i)
                    as IDocumentForm;
                if (docForm != null)
                    docForms.Add(docForm);
            }
            // The first form that refuses to exit stops the loop and returns false; later forms
            // are not asked. An empty taskbar returns true.
            foreach (IDocumentForm docForm in docForms)
                if (!docForm.SetExitEvent())
                    return false;
            return true;
        }
        /// <summary>
        /// Метод отображения формы реестра документов
        /// </summary>
        public void ShowDocumentRegistry()
        {
            // A registry form that is not visible, including one closed by the user, is replaced
            // by a fresh instance rather than reshown, since a closed form cannot be shown again.
            if (!docRegistryForm.Visible)
            {
                // Unlike the request registries, this form runs Execute before it is added to the
                // taskbar.
                docRegistryForm = new DocumentRegistryForm();
                docRegistryForm.MdiParent = GetMainForm().Form;
                docRegistryForm.Execute();
                GetMainForm().Taskbar.Add(docRegistryForm);
            }
            else
                docRegistryForm.Activate();
        }
        /// <summary>
        /// Метод отображения формы реестра заявок для поставщиков
        /// </summary>
        public void ShowCompanyRequest()
        {
            // The same ReferenceCompanyRequest view right guards all four request registries. The
            // check comes before any form work, so a denied user gets no window.
            Program.UserSession.DemandPermission(
                PermissionObject.ReferenceCompanyRequest,
                Permission.View);
            // A hidden or closed registry is replaced by a new instance and added to the taskbar
            // before Execute; a visible one is only activated.
            if (!companyRequestForm.Visible)
            {
                companyRequestForm = new CompanyRequestRegistryForm();
                companyRequestForm.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(companyRequestForm);
                companyRequestForm.Execute();
            }
            else
                companyRequestForm.Activate();
        }
        /// <summary>
        /// Метод отображения формы реестра заявок для РЦ
        /// </summary>
        public void ShowArticleRequest()
        {
            Program.UserSession.DemandPermission(
                PermissionObject.ReferenceCompanyRequest,
                Permission.View);
            if (!artRequestForm.Visible)
            {
                artRequestForm = new ArtRequestRegistryForm();
                artRequestForm.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(artRequestForm);
                artRequestForm.Execute();
            }
            else
                artRequestForm.Activate();
        }
        /// <summary>
        /// Метод отображения формы реестра заявок на создание штрихкодов
        /// </summary>
        public void ShowBarcodeRequest()
        {
            Program.UserSession.DemandPermission(
                PermissionObject.ReferenceCompanyRequest,
                Permission.View);
            if (!barcodeRequestForm.Visible)
            {
                barcodeRequestForm = new BarcodeRequestRegistryForm();
                barcodeRequestForm.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(barcodeRequestForm);
                barcodeRequestForm.Execute();
            }
            else
                barcodeRequestForm.Activate();
        }
        /// <summary>
        /// Метод отображения формы реестра заявок для ОП
        /// </summary>
        public void ShowRestRequest()
        {
            Program.UserSession.DemandPermission(
                PermissionObject.ReferenceCompanyRequest,
                Permission.View);
            if (!restRequestForm.Visible)
            {
                restRequestForm = new RestRequestRegistryForm();
                restRequestForm.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(restRequestForm);
                restRequestForm.Execute();
            }
            else
                restRequestForm.Activate();
        }		
        /// <summary>
        /// Метод просмотра документа
        /// </summary>
        /// <param name="document">Просматриваемый документ</param>
        public void ViewDocument(Document document)
        {
            // The rights check runs against the document itself before any form is created, so a
            // denied user causes no window to be built.
            Program.UserSession.DemandPermission(document, Permission.View);
            DocumentBaseForm form = CreateDocumentForm(document.DocType);
            ViewDocument(form, document);
        }
        /// <summary>
        /// Метод создания нового документа
        /// </summary>
        public void CreateDocument()
        {
            DocTypesForm dialogForm = new DocTypesForm();
            // Anything other than OK in the type dialog ends the call without creating a document.
            if (dialogForm.Execute() != System.Windows.Forms.DialogResult.OK)
                return;
            CreateDocument(dialogForm.DocType);
        }
        /// <summary>
        /// Метод создания приходной накладной на основе наряда на выполнение работ
        /// </summary>
        public void CreateInvoice(DeliveryOrder deliveryOrder)
        {
            // Creating a document from another one needs the CreateOnBasis right for the target
            // type, not the plain Create right.
            Program.UserSession.DemandPermission(
                DocumentType.Invoice,
                Permission.CreateOnBasis);
            DocumentBaseForm form = 
                CreateDocumentForm(DocumentType.Invoice);
            // The cast is sound because CreateDocumentForm always returns an InvoiceForm for
            // DocumentType.Invoice.
            CreateInvoice((InvoiceForm)form, deliveryOrder);
        }
        /// <summary>
        /// Метод создания Счета к оплате на основании Расходной накладной
        /// </summary>
        /// <param name="expenditure">Расходная накладная</param>
        public void CreateBillToPay(Expenditure expenditure)
        {
            Program.UserSession.DemandPermission(
                DocumentType.BillToPay, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.BillToPay);
            CreateBillToPay((BillToPayForm)form, expenditure);
        }
        /// <summary>
        /// Метод создания Расходной накладной на основании Счета к оплате
        /// </summary>
        /// <param name="bill">Счет к оплате</param>
        public void CreateExpenditure(Bill bill)
        {
            Program.UserSession.DemandPermission(
                DocumentType.Expenditure, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.Expenditure);
            CreateExpenditure((ExpenditureForm)form, bill);
        }
        /// <summary>
        /// Метод создания Налоговой накладной на основании Расходной накладной
        /// </summary>
        /// <param name="expenditure">Расходная накладная</param>
        public void CreateTaxBill(Expenditure expenditure)
        {
            // This tax bill overload demands CreateOwn, while the other two demand CreateRcID and
            // CreateOpID; each source kind has its own right.
            Program.UserSession.DemandPermission(
                DocumentType.TaxBill, Permission.CreateOwn);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.TaxBill);
            CreateTaxBill((TaxBillForm)form, expenditure);
        }
        /// <summary>
        /// Метод создания Налоговой накладной на основании оплаты
        /// </summary>
        /// <param name="billPaid">Оплата по Расходной накладной</param>
        public void CreateTaxBill(BillPaid billPaid)
        {
            Program.UserSession.DemandPermission(
                DocumentType.TaxBill, Permission.CreateRcID);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.TaxBill);
            CreateTaxBill((TaxBillForm)form, billPaid);
        }
        /// <summary>
        /// Метод создания Налоговой накладной на возврат товара по неработающему товару
        /// </summary>
        /// <param name="receiptDataSet">Возвраты товара по неработающему товару</param>
        public void CreateTaxBill(RefundServiceDataSet receiptDataSet)
        {
            Program.UserSession.DemandPermission(
                DocumentType.TaxBill, Permission.CreateOpID);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.TaxBill);
            CreateTaxBill((TaxBillForm)form, receiptDataSet);
        }        
        /// <summary>
        /// Метод создания Приходного кассового ордера на основании Счета к оплате
        /// </summary>
        /// <param name="billToPay">Счет к оплате</param>
        public void CreateCashInOrder(BillToPay billToPay)
        {
            Program.UserSession.DemandPermission(
                DocumentType.CashInOrder, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.CashInOrder);
            CreateCashInOrder((CashInOrderForm)form, billToPay);
        }
        /// <summary>
        /// Метод создания Приходного кассового ордера на основании Расходной накладной
        /// </summary>
        /// <param name="expenditure">Расходная накладная</param>
        public void CreateCashInOrder(Expenditure expenditure)
        {
            Program.UserSession.DemandPermission(
                DocumentType.CashInOrder, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.CashInOrder);
            CreateCashInOrder((CashInOrderForm)form, expenditure);
        }
        /// <summary>
        /// Метод создания Приходного кассового ордера на основании Расходного кассового ордера
        /// </summary>
        /// <param name="cashOutOrder">Расходный кассовый ордер</param>
        public void CreateCashInOrder(CashOutOrder cashOutOrder)
        {
            Program.UserSession.DemandPermission(
                DocumentType.CashInOrder, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.CashInOrder);
            CreateCashInOrder((CashInOrderForm)form, cashOutOrder);
        }
        /// <summary>
        /// Метод создания Расходного кассового ордера на основании Приходного кассового ордера
        /// </summary>
        /// <param name="cashInOrder">Приходный кассовый ордер</param>
        public void CreateCashOutOrder(CashInOrder cashInOrder)
        {
            Program.UserSession.DemandPermission(
                DocumentType.CashOutOrder, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.CashOutOrder);
            CreateCashOutOrder((CashOutOrderForm)form, cashInOrder);
        }
        /// <summary>
        /// Метод создания Расходного кассового ордера на основании Приходной накладной
        /// </summary>
        /// <param name="invoice">Приходная накладная</param>
        public void CreateCashOutOrder(Invoice invoice)
        {
            Program.UserSession.DemandPermission(
                DocumentType.CashOutOrder, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.CashOutOrder);
            CreateCashOutOrder((CashOutOrderForm)form, invoice);
        }
        /// <summary>
        /// Метод создания накладной на перемещение на основании Приходной накладной
        /// </summary>
        /// <param name="invoice">Приходная накладная</param>
        public void CreateRelocation(Invoice invoice)
        {
            Program.UserSession.DemandPermission(
                DocumentType.Relocation, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.Relocation);
            CreateRelocation((RelocationForm)form, invoice);
        }
        /// <summary>
        /// Метод создания Возврата по расходной накладной на основании приходной накладной
        /// </summary>
        /// <param name="invoice">Приходная накладная</param>
        public void CreateExpenditureRefund(Invoice invoice)
        {
            Program.UserSession.DemandPermission(
                DocumentType.ExpenditureRefund, Permission.CreateOnBasis);
            DocumentBaseForm form =
                CreateDocumentForm(DocumentType.ExpenditureRefund);
            CreateExpenditureRefund((ExpenditureRefundForm)form, invoice);
        }
        /// <summary>
        /// Метод создания нового документа
        /// </summary>
        /// <param name="docType">Тип создаваемого документа</param>
        public void CreateDocument(DocumentType docType)
        {
            Program.UserSession.DemandPermission(
                docType,
                Permission.Create);
            DocumentBaseForm form = CreateDocumentForm(docType);
            CreateDocument(form);
        }
        /// <summary>
        /// Метод создания нового документа на основе имеющегося
        /// </summary>
        /// <param name="sourceDocument">Документ - источник создания копии</param>
        public void CreateDocumentCopy(ICopyProvider sourceDocument)
        {
            // The right is checked against the source document's type and against the type
            // returned by GetCopiedDocType, for which the form is built; the two types can differ.
            DocumentType sourceType = ((Document)sourceDocument).DocType;
            Program.UserSession.DemandPermission(
                sourceType,
                Permission.Create);
            Program.UserSession.DemandPermission(
                sourceDocument.GetCopiedDocType(),
                Permission.Create);
            // The cast to Document above throws InvalidCastException when the copy provider is not
            // a Document, before any rights check.
            DocumentBaseForm form = CreateDocumentForm(
                sourceDocument.GetCopiedDocType());

            CreateDocumentCopy(form, sourceDocument);
        }
        /// <summary>
        /// Метод редактирования существующего документа
        /// </summary>
        /// <param name="document">Редактируемый документ</param>
        public void EditDocument(Document document)
        {
            // Edit rights are checked before the open-form lookup, so a user without them is
            // refused even when the document is already open.
            Program.UserSession.DemandPermission(document, Permission.Edit);
            DocumentBaseForm form = CreateDocumentForm(document.DocType);
            EditDocument(form, document);
        }
        /// <summary>
        /// Метод проверяет, открыта ли уже форма заданного документа
        /// </summary>
        /// <param name="document">Документ</param>
        /// <returns>
        /// true - соответствующая форма открыта, false - иначе
        /// </returns>
        public bool IsDocumentOpen(Document document)
        {
            // Only taskbar entries that are document forms are compared, and the match is by DocID
            // alone.
            for (int i = 0; i < GetMainForm().Taskbar.Count; i++)
            {
                System.Windows.Forms.Form form =
                    GetMainForm().Taskbar.GetAt(i);
                IDocumentForm docForm = form as IDocumentForm;
                if (docForm != null)
                    if (docForm.Document.DocID == document.DocID)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Метод активизирует форму заданного документа
        /// </summary>
        /// <param name="document">Документ</param>
        /// <returns>true - форма открыта, false -иначе</returns>
        public bool ActivateDocumentForm(Document document)
        {
            // Only the first form with a matching DocID is activated.
            for (int i = 0; i < GetMainForm().Taskbar.Count; i++)
            {
                System.Windows.Forms.Form form =
                    GetMainForm().Taskbar.GetAt(i);
                IDocumentForm docForm = form as IDocumentForm;
                if (docForm != null)
                    if (docForm.Document.DocID == document.DocID)
                    {
                        form.Activate();
                        return true;
                    }
            }
            return false;
        }
 
        /// <summary>
        /// Метод просмотра документа
        /// </summary>
        /// <param name="form">Форма документов данного типа</param>
        /// <param name="document">Просматриваемый документ</param>
        private void ViewDocument(DocumentBaseForm form, Document document)
        {
            // When a form for the same DocID is already in the taskbar it is brought forward and
            // the new form is dropped without being shown, so one document never gets two view
            // windows.
            if (ActivateDocumentForm(document))
                return;
            // The form joins the taskbar and subscribes to FormClosed before ViewDocument runs, so
            // a form that loads and closes during the call still reports back. On failure both
            // steps are undone and the exception is logged and rethrown to the caller.
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.ViewDocument(document);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания нового документа событии отображения формы
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        private void CreateDocument(DocumentBaseForm form)
        {
            // Same order and rollback as in ViewDocument: taskbar entry and close handler first,
            // then the form's own create call, and on error the entry and handler are removed
            // before rethrowing.
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument();
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания приходной накладной
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="deliveryOrder">Наряд на выполнение работ</param>
        private void CreateInvoice(InvoiceForm form, DeliveryOrder deliveryOrder)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(deliveryOrder);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Счета к оплате
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="expenditure">Расходная накладная - источник</param>
        private void CreateBillToPay(BillToPayForm form, Expenditure expenditure)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(expenditure);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Расходной накладной
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="bill">Счет к оплате - источник</param>
        private void CreateExpenditure(ExpenditureForm form, Bill bill)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(bill);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Приходного кассового ордера на основании существующего Счета к оплате
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="billToPay">Счет к оплате</param>
        private void CreateCashInOrder(CashInOrderForm form, BillToPay billToPay)
        {
		    try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(billToPay);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Приходного кассового ордера на основании существующего Расходной накладной
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="expenditure">Расходная накладная</param>
        private void CreateCashInOrder(CashInOrderForm form, Expenditure expenditure)
        {
		    try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(expenditure);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Приходного кассового ордера на основании существующего Расходного кассового ордера
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="cashOutOrder">Расходный кассовый ордер</param>
        private void CreateCashInOrder(CashInOrderForm form, CashOutOrder cashOutOrder)
        {
		    try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(cashOutOrder);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Расходного кассового ордера на основании существующего Приходного кассового ордера
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="cashInOrder">Приходный кассовый ордер</param>
        private void CreateCashOutOrder(CashOutOrderForm form, CashInOrder cashInOrder)
        {
		    try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(cashInOrder);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Расходного кассового ордера на основании существующей Приходной накладной
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="invoice">Приходная накладная</param>
        private void CreateCashOutOrder(CashOutOrderForm form, Invoice invoice)
        {
		    try             
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(invoice);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания накладной на перемещение на основании существующей Приходной накладной
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="invoice">Приходная накладная</param>
        private void CreateRelocation(RelocationForm form, Invoice invoice)
        {
		    try             
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(invoice);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        private void CreateExpenditureRefund(ExpenditureRefundForm form, Invoice invoice)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(invoice);
            }
            catch (Exception e)
            {
                QuaneRen.Globals.Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Налоговой накладной на основании Расходной накладной
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="expenditure">Расходная накладная-источник</param>
        private void CreateTaxBill(TaxBillForm form, Expenditure expenditure)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(expenditure);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Налоговой накладной на основании существующей оплаты
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="billPaid">Оплата - источник</param>
        private void CreateTaxBill(TaxBillForm form, BillPaid billPaid)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(billPaid);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания Налоговой накладной на основании существующих возвратов по неработающему товару
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="receiptDataSet">Возвраты по неработающему товару - источник</param>
        private void CreateTaxBill(TaxBillForm form, RefundServiceDataSet receiptDataSet)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocument(receiptDataSet);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }        
        /// <summary>
        /// Метод редактирования существующего документа
        /// </summary>
        /// <param name="form">Форма документов данного типа</param>
        /// <param name="document">Редактируемый документ</param>
        private void EditDocument(DocumentBaseForm form, Document document)
        {
            // An open form for the same DocID is reused even when it was opened only for viewing;
            // no edit form is opened then.
            if (ActivateDocumentForm(document))
                return;
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.EditDocument(document);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод создания нового документа на основе существующего
        /// </summary>
        /// <param name="form">Соответствующая форма</param>
        /// <param name="sourceDocument">Документ-источник</param>
        private void CreateDocumentCopy(DocumentBaseForm form,
            ICopyProvider sourceDocument)
        {
            try
            {
                form.MdiParent = GetMainForm().Form;
                GetMainForm().Taskbar.Add(form);
                form.FormClosed += OnFormClosed;
                form.CreateDocumentCopy(sourceDocument);
            }
            catch (Exception e)
            {
                Log.Write(e);
                GetMainForm().Taskbar.Remove(form);
                form.FormClosed -= OnFormClosed;
                throw;
            }
        }
        /// <summary>
        /// Метод обработки события закрытия формы редактирования документов
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="args">Аргументы события</param>
        private void OnFormClosed(object sender,
            System.Windows.Forms.FormClosedEventArgs args)
        {
            // The handler detaches itself first so a closed form holds no reference back to this
            // manager and cannot raise the events twice.
            System.Windows.Forms.Form form = (System.Windows.Forms.Form)sender;
            form.FormClosed -= OnFormClosed;
            // Forms that are not document forms only lose the subscription and raise nothing.
            IDocumentForm docForm = sender as IDocumentForm;
            if (docForm == null)
                return;
            // A form that created a new document raises DocumentCreated with the form as sender;
            // any other form raises ReloadDocument with the manager as sender. Exactly one of the
            // two fires for each document form.
            if (docForm.DocumentCreated)
                if (DocumentCreated != null)
                    DocumentCreated(sender, 
                        new DocumentEventArgs(docForm.Document));           
            if (!docForm.DocumentCreated)
                if (ReloadDocument != null)
                    ReloadDocument(this, 
                        new DocumentEventArgs(docForm.Document));
        }
        /// <summary>
        /// Метод получения формы редактирования документов по типу доумента
        /// </summary>
        /// <param name="documentType">Тип документа</param>
        /// <returns>Форма документов соответствующего типа</returns>
        private static DocumentBaseForm CreateDocumentForm(DocumentType documentType)
        {
            // Some types share a form: Inventory and WriteOffDoc, DeliveryOrder and ServiceOrder,
            // Relocation and RelocationReceipt, ExpenditureRefund and ExpenditureRefundReceipt.
            // The typed Create overloads rely on these mappings for their casts.
            switch (documentType)
            {
                case DocumentType.Invoice: 
                    return new InvoiceForm();
                case DocumentType.Inventory: 
                case DocumentType.WriteOffDoc:
                    return new InventoryForm();
                case DocumentType.DiscardingCertificate: 
                    return new DiscardingCertificateForm();
                case DocumentType.DeliveryOrder:
                case DocumentType.ServiceOrder:
                    return new DeliveryOrderForm();
                case DocumentType.Invoice2Do: 
                    return new InvoiceTaskForm();
                case DocumentType.Inventory2Do: 
                    return new InventoryTaskForm();
                case DocumentType.BillPaid: 
                    return new BillPaidForm();
                case DocumentType.BillToPay: 
                    return new BillToPayForm();
                case DocumentType.BillToPay2Do: 
                    return new BillToPayTaskForm();
                case DocumentType.Expenditure: 
                    return new ExpenditureForm();
                case DocumentType.Expenditure2Do: 
                    return new ExpenditureTaskForm();
                case DocumentType.TaxBill:
                    return new TaxBillForm();
                case DocumentType.CashInOrder: 
                    return new CashInOrderForm();
                case DocumentType.CashOutOrder: 
                    return new CashOutOrderForm();
                case DocumentType.Relocation: 
                case DocumentType.RelocationReceipt:
                    return new RelocationForm();
                case DocumentType.Relocation2Do:
                    return new RelocationTaskForm();
                case DocumentType.ExpenditureRefund:
                case DocumentType.ExpenditureRefundReceipt:
                    return new ExpenditureRefundForm();
                case DocumentType.ExpenditureRefund2Do:
                    return new ExpenditureRefundTaskForm();
                // Any type not listed here throws ArgumentException, so a new document type needs
                // a case before it can be opened, created or copied.
                default: 
                    throw new ArgumentException(
                        CultureStrings.UnknownDocumentType);
            }
        }
    }
}
