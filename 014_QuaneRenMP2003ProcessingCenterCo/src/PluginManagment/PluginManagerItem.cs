using System;
using System.Reflection;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment
{
    /// <summary>
    /// Инкапсуляция данных об одном плагине.
    /// </summary>
    public class PluginManagerItem
    {
        /// <summary>
        /// Сборка с плагином.
        /// </summary>
        private Assembly assembly;

        /// <summary>
        /// Заранее просмотренный тип.
        /// </summary>
        private Type pluginType;

        /// <summary>
        /// Аттрибут сборки.
        /// </summary>
        private PluginAssemblyAttribute pluginAttribute;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="assembly">Сборка с плагином.</param>
        /// <param name="pluginType">Тип плагина.</param>
        /// <param name="pluginAttribute">Аттрибут сборки.</param>
        public PluginManagerItem(Assembly assembly, Type pluginType, PluginAssemblyAttribute pluginAttribute)
        {
            if (assembly == null)
                throw new ArgumentNullException("assembly");

            if (pluginType == null)
                throw new ArgumentNullException("pluginType");

            if (pluginAttribute == null)
                throw new ArgumentNullException("pluginAttribute");

            this.assembly = assembly;
            this.pluginType = pluginType;
            this.pluginAttribute = pluginAttribute;
        }

        /// <summary>
        /// Сборка.
        /// </summary>
        public Assembly Assembly
        {
            get { return assembly; }
        }

        /// <summary>
        /// Тип.
        /// </summary>
        public Type PluginType
        {
            get { return pluginType; }
        }

        /// <summary>
        /// Аттрибут.
        /// </summary>
        public PluginAssemblyAttribute PluginAttribute
        {
            get { return pluginAttribute; }
            set { pluginAttribute = value; }
        }

        /// <summary>
        /// Создает плагин и возвращает его.
        /// </summary>
        /// <returns>Созданный плагин.</returns>
        public IServicePlugin CreatePlugin()
        {  
            try
            {
                // CreateInstance returns null when no type with that name is found, and the cast
                // throws InvalidCastException when the type does not implement IServicePlugin;
                // only that second case reaches the catch block.
                return (IServicePlugin)assembly.CreateInstance(pluginType.FullName);   
            }
            catch (Exception ex)
            {
                // The original exception is wrapped as the inner exception so that the log names
                // the plugin's SystemType while keeping the real cause.
                QuaneRen.Globals.Log.Write(new Exception( // Конкретизируем
                    string.Format(
                        CultureStrings.PluginInstanceCreationFalied,
                        pluginAttribute.SystemType.ToString()),
                    ex), this);

                // Callers receive null instead of an exception and must check for it; one broken
                // plugin does not stop the others from loading.
                return null;
            }
        }
    }
}
