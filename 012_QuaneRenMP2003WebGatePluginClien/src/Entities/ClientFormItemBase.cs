using System;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.Entities
{
    /// <summary>
    /// Обобщённые сведения о поле формы клиента.
    /// </summary>
    [Serializable()]
    public class ClientFormItemBase : System.ICloneable
    {
        #region Constructors

        /// <summary>
        /// Создаёт элемент формы без инициализирующих параметров.
        /// </summary>
        internal ClientFormItemBase()
        {
        }

        /// <summary>
        /// Создаёт элемент формы.
        /// </summary>
        /// <param name="clientId">Идентификатор клиента.</param>
        /// <param name="clientFormId">Идентификатор формы клиента.</param>
        /// <param name="clientFormItemId">Идентификатор поля формы клиента.</param>
        /// <param name="value">Значение поля.</param>
        public ClientFormItemBase(int clientId, int clientFormId, int clientFormItemId, string value)
        {
            this.clientId = clientId;
            this.clientFormId = clientFormId;
            this.clientFormItemId = clientFormItemId;
            this.value = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Идентификатор клиента.
        /// </summary>
        public int ClientId
        {
            get
            {
                return this.clientId;
            }
        }

        /// <summary>
        /// Идентификатор формы клиента.
        /// </summary>
        public int ClientFormId
        {
            get
            {
                return this.clientFormId;
            }
        }

        /// <summary>
        /// Идентификатор поля формы клиента.
        /// </summary>
        public int ClientFormItemId
        {
            get
            {
                return this.clientFormItemId;
            }
        }

        /// <summary>
        /// Значение поля.
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        #endregion

        #region Methods

        #region Overrided Methods

        /// <summary>
        /// Сравнивает свойства двух объектов на совпадения.
        /// </summary>
        /// <param name="obj">Объект для сравнения с текущим.</param>
        /// <returns>Если объекты совпадают, то возвращает true, иначе - false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ClientFormItemBase tableForObj = obj as ClientFormItemBase;
            if (tableForObj == null)
            {
                return false;
            }

            // The comparison does not check the exact runtime type, so a ClientFormItem and a
            // ClientFormItemBase with the same ids are equal.
            return (
                tableForObj.clientId == this.clientId &&
                tableForObj.clientFormId == this.clientFormId &&
                tableForObj.clientFormItemId == this.clientFormItemId);
        }

        /// <summary>
        /// Возвращает значение Hash-кода для объекта.
        /// </summary>
        /// <returns>Hash-код.</returns>
        public override int GetHashCode()
        {
            // Equality uses only the three ids and ignores Value, so two items that differ only in
            // value are equal. The hash combines the ids with a bitwise AND, which keeps it
            // consistent with Equals.
            return (this.clientId.GetHashCode() & this.clientFormId.GetHashCode() & this.clientFormItemId.GetHashCode());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Копирует поля данного объекта в target
        /// </summary>
        /// <param name="target">Объект, в который нужно скопировать  информацию</param>
        public void CloneTo(ClientFormItemBase target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // This copies every field, Value included. It is the basis of Clone and of
            // ClientFormItem.CloneTo.
            target.clientId = this.clientId;
            target.clientFormId = this.clientFormId;
            target.clientFormItemId = this.clientFormItemId;
            target.value = this.value;
        }

        /// <summary>
        /// Клонирует объект.
        /// </summary>
        /// <returns>Клон.</returns>
        public virtual object Clone()
        {
            // This always creates a base instance. ClientFormItem overrides this method so that
            // its own clones keep the derived fields.
            ClientFormItemBase instance = new ClientFormItemBase();
            this.CloneTo(instance);
            return instance;
        }

        #endregion
        #endregion

        #region Fields

        /// <summary>
        /// Идентификатор клиента.
        /// </summary>
        private int clientId;

        /// <summary>
        /// Идентификатор формы клиента.
        /// </summary>
        private int clientFormId;

        /// <summary>
        /// Идентификатор поля формы клиента.
        /// </summary>
        private int clientFormItemId;

        /// <summary>
        /// Значение поля.
        /// </summary>
        private string value;

        #endregion
    }
}
