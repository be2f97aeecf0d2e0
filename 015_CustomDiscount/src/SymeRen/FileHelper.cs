/*
 * Builds paths for per-client XML files kept in an XmlStore folder beside the application, and
 * finds and prunes those files. The static constructor creates the folder on first use and stores
 * its path with a trailing separator, so each getter only appends a prefix, the client id and
 * ".xml". A NonSendedFile entry marks a client whose data still waits to be sent. IsFileForSend
 * reports one such id, and DeleteExcessFiles keeps the RequestByClient file of each such client
 * while deleting every other request file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CustomDiscount.SymeRen
{
    public static class FileHelper
    {
        static readonly string BasePathXmlStore;

        static FileHelper()
        {
            BasePathXmlStore = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XmlStore") +
                               Path.DirectorySeparatorChar;

            if (!Directory.Exists(BasePathXmlStore))
                Directory.CreateDirectory(BasePathXmlStore);
        }
        
        public static string GetRequestXmlPath(string clientId)
        {
            return BasePathXmlStore + "RequestByClient" + clientId + ".xml";
        }

        public static string GetResponseXmlPath(string clientId)
        {
            return BasePathXmlStore + "ResponseByClient" + clientId + ".xml";
        }


        public static string GetNonSendedFileXmlPath(string clientId)
        {
            return BasePathXmlStore + "NonSendedFile" + clientId + ".xml";
        }

        public static string IsFileForSend()
        {
            var list = Directory.GetFiles(BasePathXmlStore, "NonSendedFile*.xml");
            if (list.Length != 0)
            {
                var fileInfo = new FileInfo(list[0]);
                // The id is the text after the last 'e' in the name with ".xml" removed; for
                // NonSendedFile123.xml the last 'e' ends "File", leaving "123.xml" and then "123".
                // Returns null when no such file exists.
                return fileInfo.Name.Substring(fileInfo.Name.LastIndexOf('e') + 1).Replace(".xml", "");
            }
            return null;
        }
        
        public static string GetResponseResultXmlPath(string clientId)
        {
            return BasePathXmlStore + "ResponseByClientResult" + clientId + ".xml";
        }


        public static string GetServiceTestXmlPath()
        {
            return BasePathXmlStore + "ServiceTest.xml";
        }



        public static void DeleteExcessFiles()
        {
            var files = Directory.GetFiles(BasePathXmlStore, "RequestByClient*.xml");

            if (files.Length != 0)
            {
                var failedFiles = new List<string>(Directory.GetFiles(BasePathXmlStore, "NonSendedFile*.xml"));

                //failedFiles содержит имена пытавшихся передать и не сумевших этого сделать
                for (int i = 0; i < failedFiles.Count; i++)
                {
                    // GetFiles returns full paths, so swapping the prefix yields the exact full
                    // path of the matching request file, which the Contains check below compares
                    // against.
                    failedFiles[i] = failedFiles[i].Replace("NonSendedFile", "RequestByClient");
                }


                foreach (var file in files)
                {
                    if (!failedFiles.Contains(file))
                    {
                        File.Delete(file);
                    }
                }
            }
        }
    }
}
