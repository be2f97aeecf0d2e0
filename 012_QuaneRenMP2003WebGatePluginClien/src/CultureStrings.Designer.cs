namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Строго типизированный класс ресурсов для локализованных строк.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class CultureStrings
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal CultureStrings()
        {
        }

        /// <summary>
        /// Менеджер ресурсов, используемый этим классом.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.CultureStrings", typeof(CultureStrings).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Культура, используемая при поиске ресурсов.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string DataSetLoadingError
        {
            get
            {
                return ResourceManager.GetString("DataSetLoadingError", resourceCulture);
            }
        }

        internal static string DataSetNoTables
        {
            get
            {
                return ResourceManager.GetString("DataSetNoTables", resourceCulture);
            }
        }

        internal static string ResultCodeFieldAbsence
        {
            get
            {
                return ResourceManager.GetString("ResultCodeFieldAbsence", resourceCulture);
            }
        }

        internal static string ResultCodeParsingError
        {
            get
            {
                return ResourceManager.GetString("ResultCodeParsingError", resourceCulture);
            }
        }

        internal static string ResultCodeSectionAbsence
        {
            get
            {
                return ResourceManager.GetString("ResultCodeSectionAbsence", resourceCulture);
            }
        }

        internal static string ResultCodeTableRowAbsence
        {
            get
            {
                return ResourceManager.GetString("ResultCodeTableRowAbsence", resourceCulture);
            }
        }
    }
}
