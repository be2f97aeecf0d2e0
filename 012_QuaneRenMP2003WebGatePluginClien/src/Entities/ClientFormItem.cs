using System;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.Entities
{
    [Serializable]
    public class ClientFormItem : ClientFormItemBase, ICloneable
    {
        #region Constructors

        public ClientFormItem() : base()
        {
        }

        /// <summary>
        /// Создаёт элемент формы.
        /// </summary>
        /// <param name="baseItem">Обобщённые сведения о поле формы клиента.</param>
        /// <param name="orderNum">Очередность выведения поля формы клиента на экран при больших объемах данных в сессии.</param>
        /// <param name="formItem">Свойство поля формы. Соответствует значению поля ACTIONPROPERTYATTR.ACTPROPERTYATTRID.</param>
        /// <param name="isMandatory">Отметка о необходимости обязательного ввода данных в поле формы.</param>
        public ClientFormItem(ClientFormItemBase baseItem, int orderNum, string formItem, bool isMandatory)
            : this(baseItem.ClientId, baseItem.ClientFormId, baseItem.ClientFormItemId, orderNum, formItem, isMandatory, baseItem.Value)
        {
        }

        /// <summary>
        /// Создаёт элемент формы.
        /// </summary>
        /// <param name="clientId">Идентификатор клиента.</param>
        /// <param name="clientFormId">Идентификатор формы клиента.</param>
        /// <param name="clientFormItemId">Идентификатор поля формы клиента.</param>
        /// <param name="orderNum">Очередность выведения поля формы клиента на экран при больших объемах данных в сессии.</param>
        /// <param name="formItem">Свойство поля формы. Соответствует значению поля ACTIONPROPERTYATTR.ACTPROPERTYATTRID.</param>
        /// <param name="isMandatory">Отметка о необходимости обязательного ввода данных в поле формы.</param>
        /// <param name="value">Значение поля.</param>
        public ClientFormItem(int clientId, int clientFormId, int clientFormItemId, int orderNum, string formItem, bool isMandatory, string value)
            : base(clientId, clientFormId, clientFormItemId, value)
        {
            this.orderNum = orderNum;
            this.formItem = formItem;
            this.isMandatory = isMandatory;
        }

        #endregion

        #region Properties

        public int OrderNum
        {
            get { return orderNum; }
        }

        public string FormItem
        {
            get { return formItem; }
        }

        public bool IsMandatory
        {
            get { return isMandatory; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Копирует себя в указанный объект.
        /// </summary>
        /// <param name="target">Объект, в который необходимо скопировать себя.</param>
        public void CloneTo(ClientFormItem target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // The base fields are copied first, then the fields of this class, so that the target
            // ends up as a full copy.
            base.CloneTo(target);

            target.orderNum = orderNum;
            target.formItem = formItem;
            target.isMandatory = isMandatory;
        }

        /// <summary>
        /// Возвращает клон объекта.
        /// </summary>
        /// <returns>Клон.</returns>
        public override object Clone()
        {
            // This relies on the parameterless constructor, then CloneTo fills in every field.
            ClientFormItem instance = new ClientFormItem();
            this.CloneTo(instance);
            return instance;
        }

        #endregion

        #region Fields

        private int orderNum;

        private string formItem;

        private bool isMandatory;

        #endregion
    }
}
