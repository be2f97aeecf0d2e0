/*
 * Plugs this import into the host: each run opens a new start-import dialog with the given
 * environment.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Import;

namespace ImportMeltaZas
{
    public class ImportMeltaZas : IClientImport
    {
        public void Run(IImportEnvironment importEnvironment)
        {           
            new FormStartImportDialog().RunImport(importEnvironment);
        }
    }
}
