using System;
using System.IO;

namespace QuaneRen.MP2003.PrintServer.PrintersSupport
{
    /// <summary>
    ///		Шаблон XSLT-преобразования.
    /// </summary>
    [Serializable()]
    public class PrintingTemplate
    {
        #region constructor

        /// <summary>
        ///		Конструктор XSLT-преобразования.
        /// </summary>
        /// <param name="filePath">
        ///		Путь к файлу XSLT-преобразования.
        /// </param>
        public PrintingTemplate(string filePath)
        {            
            // A null path is rejected here, so FileName and DirectoryName never receive null from
            // this object.
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            this.filePath = filePath;
        }

        #endregion
        /// <summary>
        ///		Имя файла.
        /// </summary>
        public string FileName
        {
            // Derived from the stored path each time; for "C:\t\a.xsl" this gives "a.xsl".
            get
            { return Path.GetFileName(filePath); }
        }

        /// <summary>
        ///		Имя директории.
        /// </summary>
        public string DirectoryName
        {
            // Derived from the stored path each time; for "C:\t\a.xsl" this gives "C:\t".
            get
            { return Path.GetDirectoryName(filePath); }
        }

        /// <summary>
        ///		Путь к файлу.
        /// </summary>
        public string FilePath
        {
            get
            { return filePath; }
        }

        #region private

        private string filePath;

        #endregion
    }
}
