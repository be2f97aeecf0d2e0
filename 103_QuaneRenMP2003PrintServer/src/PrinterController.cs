/*
 * Turns template files from the MediaData/PrintTemplate folder under the application base
 * directory into print jobs. GetPrinterTemplates lists the .tml files found there. ProceedPrinting
 * first checks that the chosen template lies inside that folder. It then loads the template as a
 * cheque body template and passes the resulting printer info, together with the device
 * description, the loopback address and the given port, to the shared print service holder. The
 * holder must already be initialized and running, or that last call throws.
 */
namespace QuaneRen.MP2003.PrintServer {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using QuaneRen.Globals;
    using QuaneRen.Globals.PrintService;
    using QuaneRen.Globals.PrintService.Templates;
    using QuaneRen.Globals.PrintService.Templates.Cheque;
    using QuaneRen.MP2003.DeviceSupport.Entities;
    using QuaneRen.MP2003.PrintServer.PrintersSupport;

    /// <summary>
    /// Represents printer controller.
    /// </summary>
    internal sealed class PrinterController {
        /// <summary>
        /// Initializes a new instance of the PrinterController class.
        /// </summary>
        public PrinterController() {
        }

        /// <summary>
        /// Proceeds printing with given device, template and message.
        /// </summary>
        /// <param name="device">Given device to be proceed.</param>
        /// <param name="template">Given printing template.</param>
        /// <param name="message">Given printing message.</param>
        public void ProceedPrinting(Device device, PrintingTemplate template, string message, int portNumber) {
            string templateDirectory = Path.GetFullPath(GetTemplateDirectory());
            string templatePath = Path.GetFullPath(template.FilePath);
            // Both paths are made absolute first, so ".." segments are resolved before the prefix
            // test. The directory ends with a separator, so a sibling folder such as
            // "PrintTemplateX" does not pass the test.
            if (!templatePath.StartsWith(templateDirectory, StringComparison.OrdinalIgnoreCase)) {
                throw new ArgumentException("Template file is outside of the template directory.", "template");
            }
            FileStream stream = new FileStream(templatePath, FileMode.Open);
            var templateBase = new ChequeBodyTemplate(TemplateType.Cheque);
            templateBase.LoadState(stream);
            stream.Close();
            var info = templateBase.GetTemplatePrinter();
            // The device must actually be a StoredDevice, otherwise the cast throws
            // InvalidCastException.
            var printServiceTemplate = new PrintServiceTemplate(
                info, ((StoredDevice)device).Description, "127.0.0.1", portNumber
            );
            PrintServiceInstanceHolder.Instance.Print(printServiceTemplate);

        }

        /// <summary>
        /// Gets files with templates from MediaData\PrintTemplate directory.
        /// </summary>
        /// <returns>Filtered files with templates.</returns>
        public IEnumerable<PrintingTemplate> GetPrinterTemplates() {
            List<PrintingTemplate> templates = new List<PrintingTemplate>();
            const string filterPattern2 = ".tml";
            string templateDirectory = GetTemplateDirectory();
            string[] templateFiles;
            try {
                // Only the top folder is searched, with pattern "*.tml".
                templateFiles = Directory.GetFiles(templateDirectory, "*" + filterPattern2);
            } catch (Exception exception) {
                // Any listing failure, such as a missing folder, is logged and yields an empty
                // list instead of an exception.
                Log.Write(exception, this);
                return templates;
            }
            foreach (string templateFile in templateFiles) {
                templates.Add(new PrintingTemplate(templateFile));
            }
            return templates;
        }

        private static string GetTemplateDirectory() {
            // With base directory "C:\App\", this yields "C:\App\MediaData\PrintTemplate\". The
            // trailing separator matters to the prefix check in ProceedPrinting.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MediaData") +
                   Path.DirectorySeparatorChar + "PrintTemplate" + Path.DirectorySeparatorChar;
        }
    }
}
