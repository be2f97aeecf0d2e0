/*
 * Describes a toolbox entry: display and component names, group, and a factory method.
 */
using QuaneRen.Globals.PrintService.Templates;

namespace QuaneRen.Globals.PrintService.Templates
{
    public interface IToolboxItem
    {        
        string ToolboxViewName { get; }
        string ToolboxComponentName { get; }
        TemplateGroup Group { get; }
        TemplateItem CreateInstance();    
    }
}
