/*
 * Attribute that attaches a display name to a property. At most one is allowed per property, and
 * overriding properties do not inherit it.
 */
using System;

namespace QuaneRen.Globals.PrintService.Templates
{
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class TemplatePropertyNameAttribute : Attribute
	{
		private string templateName;

		public TemplatePropertyNameAttribute(string name)
		{
			this.templateName = name;
		}

		public string Name
		{
			get { return this.templateName; }
		}
	}
}
