using System;

namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    /// <summary>
    /// Помечает свойство презентера, в котором лежит его контроллер.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class ControllerAttribute : Attribute
    {
    }
}
