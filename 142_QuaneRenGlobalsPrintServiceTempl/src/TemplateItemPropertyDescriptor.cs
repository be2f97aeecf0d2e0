/*
 * Provides a property descriptor that forwards every member to the wrapped descriptor except
 * DisplayName. That name comes from a TemplatePropertyNameAttribute when the property has one, so
 * each TemplateItem property appears under its template caption.
 */
using System;
using System.ComponentModel;

namespace QuaneRen.Globals.PrintService.Templates
{
    class TemplateItemPropertyDescriptor : PropertyDescriptor
    {
        PropertyDescriptor baseProp;

        internal TemplateItemPropertyDescriptor(PropertyDescriptor baseProp)
            : base(baseProp)
        {
            this.baseProp = baseProp;
        }

        public override string Name
        {
            get
            {
                return baseProp.Name;
            }
        }

        /// <summary>
        /// The first TemplatePropertyNameAttribute found wins. A property without one, such as
        /// Name, keeps the display name of the wrapped descriptor.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string result = baseProp.DisplayName;
                foreach (Attribute attrib in baseProp.Attributes)
                {
                    TemplatePropertyNameAttribute templateAttrib =
                        attrib as TemplatePropertyNameAttribute;
                    if (templateAttrib != null)
                    {
                        result = templateAttrib.Name;
                        break;
                    }
                }
                return result;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return baseProp.IsReadOnly;
            }
        }

        public override bool CanResetValue(object component)
        {
            return baseProp.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return baseProp.ComponentType; }
        }

        public override object GetValue(object component)
        {
            return baseProp.GetValue(component);
        }

        public override Type PropertyType
        {
            get { return baseProp.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            baseProp.ResetValue(component);
        }

        /// <summary>
        /// Forwards to the wrapped descriptor, so the item's own setter runs with its snapping and
        /// permission checks, and a refused value is silently ignored.
        /// </summary>
        public override void SetValue(object component, object Value)
        {
            baseProp.SetValue(component, Value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return baseProp.ShouldSerializeValue(component);
        }
    }
}
