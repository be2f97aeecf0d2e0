using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.Units;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    [Serializable]
    public abstract class ChequeBasePosition {
        internal void SavePosition(XmlIniFile iniFile, string key) {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            try {
                bf.Serialize(stream, this);
                iniFile.WriteBinary(key, stream.ToArray());
            } catch(ArgumentNullException) {
                iniFile.DeleteElement(key);
            } catch(SerializationException) {
                iniFile.DeleteElement(key);
            } catch(SecurityException) {
                iniFile.DeleteElement(key);
            } finally {
                stream.Dispose();
            }
        }

        internal static ChequeBasePosition LoadPosition(XmlIniFile iniFile, string key) {
            ChequeBasePosition resultPosition = null;
            byte[] data = iniFile.ReadBinary(key, null);
            if(data == null)
                resultPosition = null;
            else {
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream stream = new MemoryStream(data);
                try {
                    resultPosition = bf.Deserialize(stream) as ChequeBasePosition;
                } catch(ArgumentNullException) {
                    resultPosition = null;
                } catch(SerializationException) {
                    resultPosition = null;
                } catch(SecurityException) {
                    resultPosition = null;
                } finally {
                    stream.Dispose();
                }
            }
            return resultPosition;
        }

        internal abstract object GetDataForPrint(FontRatio fontRatio);

        internal abstract PageItemType ItemType { get; }
        private FontSizeType fontSizeType;
        private string groupName = string.Empty;
        public ChequeBasePosition() {
        }

        public ChequeBasePosition(string groupName) {
            this.groupName = groupName;
        }

        public string GroupName {
            get {
                return groupName;
            }
        }
        
        public virtual FontSizeType FontSizeType {
            get {
                return fontSizeType;
            }
            set {
                fontSizeType = value;
            }
        }
    }
}
