namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI
{
    using System;
    using System.Windows.Forms;

    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

    /// <summary> Представляет интерфейс элемента управления настройками. </summary> 
    public interface IBasisSettingsControl
    {
        /// <summary> Получает уникальное идентификационное имя 
        /// элемента управления настройками модуля. </summary> 
        String ShortName { get; }

        /// <summary> Получает имя элемента управления настройками модуля. </summary> 
        String Name { get; }

        /// <summary> Получает описание элемента управления настройками модуля. </summary> 
        String Description { get; }

        /// <summary> Получает индекс пиктограммы элемента управления настройками модуля. </summary> 
        Int32 ImageIndex { get; }

        /// <summary>
        /// When true, the control should let users view settings but not change them.
        /// </summary>
        Boolean IsReadOnly { get; set; }

        /// <summary> Задает контролируемы настройки. </summary> 
        BasicSettings Settings { set; }

        /// <summary> Получает элемент управления пользовательского интерфейса. </summary> 
        UserControl Control { get; }
    }
}
