/*
 * Gives task documents the registry view with no overrides, so every member comes from the base
 * registry.
 */
using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.Globals.Units;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DocManager.Wrappers
{
	internal class TaskDocumentRegistry : DocumentRegistry
	{
		public TaskDocumentRegistry(TaskDocument document):base(document)
		{
		}
	}
}
