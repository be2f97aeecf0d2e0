namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary> Представляет набор параметров запроса модуля, доступных по имени. </summary> 
    public class ParameterSet : IEnumerable<RequestParameter>
    {
        private List<RequestParameter> parameters;

        /// <summary> Создает пустой набор параметров. </summary> 
        public ParameterSet() : this(new List<RequestParameter>()) { }

        /// <summary> Создает набор из списка параметров. </summary> 
        public ParameterSet(List<RequestParameter> eParameters)
        {
            if (eParameters == null)
                throw new ArgumentNullException("eParameters");

            parameters = eParameters;
        }

        /// <summary> Создает набор из массива параметров. </summary> 
        public ParameterSet(RequestParameter[] eParameters)
            : this(eParameters == null ? null : new List<RequestParameter>(eParameters)) { }

        /// <summary> Получает параметр по имени (без учета регистра) или null, если его нет. </summary> 
        public RequestParameter this[String name]
        {
            get
            {
                foreach (RequestParameter parameter in parameters)
                {
                    if (String.Equals(parameter.Name, name, StringComparison.OrdinalIgnoreCase))
                        return parameter;
                }
                return null;
            }
        }

        /// <summary> Получает число параметров. </summary> 
        public Int32 Count
        {
            get { return parameters.Count; }
        }

        /// <summary> Добавляет параметр; параметр с тем же именем заменяется. </summary> 
        public void Add(RequestParameter parameter)
        {
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            RequestParameter existing = this[parameter.Name];
            if (existing != null)
                parameters.Remove(existing);
            parameters.Add(parameter);
        }

        /// <summary> Возвращает параметры, доступные в наборе set. </summary> 
        public ParameterSet GetSetParameters(RequestSet set)
        {
            List<RequestParameter> result = new List<RequestParameter>();
            foreach (RequestParameter parameter in parameters)
            {
                if (set == null || parameter.AvailableSet.Contains(set))
                    result.Add(parameter);
            }
            return new ParameterSet(result);
        }

        public IEnumerator<RequestParameter> GetEnumerator()
        {
            return parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return parameters.GetEnumerator();
        }
    }
}
