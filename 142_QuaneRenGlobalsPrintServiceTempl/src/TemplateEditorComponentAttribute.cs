using System;

namespace QuaneRen.Globals.PrintService.Templates
{
	/// <summary>
	/// Помечает классы, которые будут использоваться в редакторе шаблонов как компоненты.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class TemplateEditorComponentAttribute : Attribute
	{
	}
}
