namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;

    /// <summary>
    /// Describes one request parameter: its name, its type and the sets it belongs to. Typed
    /// subclasses parse the text value through SetValue.
    /// </summary>
    public class RequestParameter
    {
        private String name;

        private RequestParameterType parameterType;

        private RequestSet availableSet;

        private Boolean isMandatory;

        private Boolean isExist;

        private Boolean isUrlParameter = true;

        private String value = String.Empty;

        /// <summary>
        /// Name and set are required. The mandatory flag starts false and the URL flag starts true
        /// unless the longer constructor overrides them.
        /// </summary>
        protected RequestParameter(String eName, 
            RequestParameterType eParameterType, 
            RequestSet eAvailableSet)
        {
            if (eName == null)
                throw new ArgumentNullException("eName");

            if (eAvailableSet == null)
                throw new ArgumentNullException("eAvailableSet");

            name = eName;
            parameterType = eParameterType;
            availableSet = eAvailableSet;
        }

        protected RequestParameter(String eName, 
            RequestParameterType eParameterType, 
            RequestSet eAvailableSet,
            Boolean eIsMandatory,
            Boolean eIsUrlParameter) : this(eName, eParameterType, eAvailableSet)
        {
            isMandatory = eIsMandatory;
            isUrlParameter = eIsUrlParameter;
        }

        /// <summary> Создает экземпляр строкового параметра. </summary> 
        /// <param name="eName"> Имя параметра. </param> 
        /// <param name="eAvailableSet"> Список наборов, в которых доступен параметр. </param> 
        public RequestParameter(String eName, RequestSet eAvailableSet)
            : this(eName, RequestParameterType.String, eAvailableSet) { }

        /// <summary> Создает экземпляр строкового параметра. </summary> 
        /// <param name="eName"> Имя параметра. </param> 
        /// <param name="eAvailableSet"> Список наборов, в которых доступен параметр. </param> 
        /// <param name="eIsMandatory">Флаг необходимости указания параметра. </param> 
        public RequestParameter(String eName, RequestSet eAvailableSet, Boolean eIsMandatory, Boolean eIsUrlParameter)
            : this(eName, RequestParameterType.String, eAvailableSet, eIsMandatory, eIsUrlParameter) { }

        /// <summary>
        /// The As* properties are plain casts. Calling one on a parameter that is not that subclass
        /// throws InvalidCastException rather than returning null.
        /// </summary>
        public BooleanParameter AsBoolean
        {
            get { return (BooleanParameter)this; }
        }

        public DateTimeParameter AsDateTime
        {
            get { return (DateTimeParameter)this; }
        }

        public IntegerParameter AsInteger
        {
            get { return (IntegerParameter)this; }
        }

        public DecimalParameter AsDecimal
        {
            get { return (DecimalParameter)this; }
        }

        public OrderParameter AsOrder
        {
            get { return (OrderParameter)this; }
        }

        public SetParameter AsSet
        {
            get { return (SetParameter)this; }
        }

        public BasisDateTimeParameter AsBasisDateTieParameter
        {
            get { return (BasisDateTimeParameter)this; }
        }

        /// <summary> Получает имя параметра передаваемого через query string и имя поля для sql запросов. </summary> 
        public String Name
        {
            get { return name; }
        }

        /// <summary> Получает тип параметра параметра. </summary> 
        public RequestParameterType ParameterType
        {
            get { return parameterType; }
        }

        /// <summary> Получает список наборов, в которых доступен параметр. </summary> 
        public RequestSet AvailableSet
        {
            get { return availableSet; }
        }

        /// <summary> Получает флаг необходимости указания параметра. </summary> 
        public Boolean IsMandatory
        {
            get { return isMandatory; }
        }

        /// <summary> Получает флаг, указывающий является ли параметр частью url строки. </summary> 
        public Boolean IsUrlParameter
        {
            get { return isUrlParameter; }
        }

        /// <summary> Получает флаг указывающий, что параметр существует. </summary> 
        public Boolean IsExist
        {
            get { return isExist; }
        }

        /// <summary> Получает или задает защищаемое значение параметра. </summary> 
        /// <exception cref="ArgumentNullException"> Возникает если задаваемое значение равно null. </exception> 
        public String Value
        {
            get { return value; }

            set
            {
                // Null is rejected here, so SetValue in subclasses always receives a non-null
                // string.
                if (value == null)
                    throw new ArgumentNullException("value");

                // SetValue runs before anything is stored. If a subclass rejects the text by
                // throwing, the previous value and the IsExist flag stay as they were.
                SetValue(value);
                // IsExist becomes true on any assignment, including an empty string, and nothing
                // shown resets it.
                isExist = true;
                this.value = value;
            }
        }

        /// <summary> Устанавливает значение. </summary> 
        /// <param name="newValue">Checked not null string.</param> 
        protected virtual void SetValue(String newValue) { }

        /// <summary>
        /// The base version only calls ToString, so a null argument throws NullReferenceException.
        /// Typed subclasses may override it to produce their own text form.
        /// </summary>
        public virtual String FormatToString(Object value) { return value.ToString(); }

        /// <summary> Возвращает имя параметра. </summary> 
        /// <returns> Имя параметра. </returns> 
        public override String ToString() { return name; }
    }

    /// <summary> Представляет набор наборов параметров запросов. </summary> 
    /// <remarks> 
    /// Класс реализует принцип flags enum-а. 
    /// Эти наборы используются для оптимизации присоединения 
    /// только необходимых параметров запроса при формировании 
    /// строки запроса и его sql кода. 
    /// </remarks> 
    public class RequestSet
    {
        /// <summary>
        /// Each named set holds one distinct bit, so sets can be combined with | and tested with
        /// Contains. All sets every bit except the sign bit, and None sets no bits.
        /// </summary>
        public readonly static RequestSet ZeroSet =             new RequestSet(0x01);

        public readonly static RequestSet FirstSet =           new RequestSet(0x02);

        public readonly static RequestSet SecondSet =          new RequestSet(0x04);

        public readonly static RequestSet ThirdSet =           new RequestSet(0x08);

        public readonly static RequestSet Fourth =            new RequestSet(0x10);

        public readonly static RequestSet All =               new RequestSet(Int32.MaxValue);

        public readonly static RequestSet None =              new RequestSet(0x00);

        private Int32 value;

        /// <summary>
        /// The constructor is private, so new instances only come from the named sets, the copy
        /// constructor and the operators.
        /// </summary>
        private RequestSet(Int32 eValue)
        {
            value = eValue;
        }

        /// <summary> Создает набор наборов параметров запросов на основе другого. </summary> 
        /// <param name="reauestSet"> Набор, на основе которого создается набор. </param> 
        public RequestSet(RequestSet reauestSet)
        {
            value = reauestSet.value;
        }

        /// <summary> Реализует операцию логического ИЛИ для двух наборов. </summary> 
        public static RequestSet operator |(RequestSet leftSet, RequestSet rightSet)
        {
            if (leftSet == null)
                throw new ArgumentNullException("leftSet");
            if (rightSet == null)
                throw new ArgumentNullException("rightSet");

            // Always returns a new instance, so the shared static sets are never changed by
            // combining them.
            return new RequestSet(leftSet.value | rightSet.value);
        }

        /// <summary> Реализует операцию логического исключающего ИЛИ для двух наборов. </summary> 
        public static RequestSet operator ^(RequestSet leftSet, RequestSet rightSet)
        {
            if (leftSet == null)
                throw new ArgumentNullException("leftSet");
            if (rightSet == null)
                throw new ArgumentNullException("rightSet");

            // XOR toggles bits. For example, All ^ ZeroSet gives every set except ZeroSet.
            return new RequestSet(leftSet.value ^ rightSet.value);
        }

        /// <summary> Определяет является ли целочисленный параметр правильным представлением в виде набора. </summary> 
        /// <param name="intValue"> Значение параметра целочисленного типа. </param> 
        /// <param name="requestSet"> Набор, если значение параметра является правильным. </param> 
        public static Boolean TryParse(Int32 intValue, out RequestSet requestSet)
        {
            switch (intValue)
            {
                case 0:
                    requestSet = ZeroSet;
                    break;

                case 1:
                    requestSet = FirstSet;
                    break;
                
                case 2:
                    requestSet = SecondSet;
                    break;

                case 3:
                    requestSet = ThirdSet;
                    break;

                case 4:
                    requestSet = RequestSet.Fourth;
                    break;

                default:
                    requestSet = null;
                    return false;
            }

            return true;
        }

        /// <summary> Определяет присутствие набора определенной группы. </summary> 
        /// <param name="requestSet"> Набор. </param> 
        /// <returns>True если присутствие набора определенной группы имеет место.</returns>
        public Boolean Contains(RequestSet requestSet)
        {
            // Because & binds tighter than ^, this reads ((r & v) ^ r) == 0, which is true when
            // every bit of the argument is also present here. For example, with v = 0x06 and r =
            // 0x02 the result is 0, so it is contained. None (0) is contained in every set. A null
            // argument throws.
            return (requestSet.value & value ^ requestSet.value) == 0;
        }

        /// <summary> Определяет является ли противоположный объект равным текущему. </summary> 
        /// <param name="obj"> Противоположный объект. </param> 
        /// <returns>True если объекты равны.</returns>
        public override Boolean Equals(object obj)
        {
            RequestSet comparedSet = obj as RequestSet;

            if (comparedSet == null)
                return false;

            return comparedSet.value == value;
        }

        /// <summary> Получает хеш код объекта. </summary> 
        /// <returns> Хеш код объекта. </returns> 
        public override Int32 GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}
