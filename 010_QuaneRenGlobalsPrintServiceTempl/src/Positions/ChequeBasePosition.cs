/*
 * Stores a print position in an XmlIniFile as a BinaryFormatter blob under a given key and
 * restores it from there. SavePosition and LoadPosition are paired: what one writes under a key
 * the other reads back. On the read side PositionBinder limits which types the formatter may
 * create. Subclasses supply the printable data and the page item type.
 */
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
            // The whole object graph, including subclass fields, is serialized, so every field of
            // a subclass must be serializable.
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            try {
                bf.Serialize(stream, this);
                iniFile.WriteBinary(key, stream.ToArray());
            } catch(ArgumentNullException) {
                // On a failed write the key is deleted, so an older blob is never left beside the
                // new state.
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
            // A missing key yields null, as do all the caught failures below; callers must handle
            // null.
            if(data == null)
                resultPosition = null;
            else {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new PositionBinder();
                MemoryStream stream = new MemoryStream(data);
                try {
                    // The as cast also gives null when the blob holds a type that is allowed but
                    // is not a position.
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

        /// <summary>
        /// Resolves each type name in the stream and throws SerializationException for any type
        /// that is not allowed, which aborts deserialization and makes LoadPosition return null.
        /// </summary>
        internal sealed class PositionBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                Type type = null;
                try {
                    // Type.GetType can still throw on a malformed name despite throwOnError false;
                    // the catch turns that into a null type, which is then rejected.
                    type = Type.GetType(typeName + ", " + assemblyName, false);
                } catch(Exception) {
                    type = null;
                }
                if(!IsAllowedType(type))
                    throw new SerializationException("Type is not allowed: " + typeName);
                return type;
            }

            /// <summary>
            /// Arrays and List of T are judged by their element type, recursively: int[] is
            /// accepted, List of string is accepted, and a Dictionary is refused because its
            /// namespace is System.Collections.Generic.
            /// </summary>
            private static bool IsAllowedType(Type type) {
                if(type == null)
                    return false;
                if(type.IsArray)
                    return IsAllowedType(type.GetElementType());
                if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                    return IsAllowedType(type.GetGenericArguments()[0]);
                // Delegates are refused before the namespace test, so even delegate types in the
                // QuaneRen namespaces fail.
                if(typeof(Delegate).IsAssignableFrom(type))
                    return false;
                if(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                    return true;
                // The ordinal prefix check includes the dot, so a namespace named just QuaneRen
                // without a sub-namespace is refused.
                return type.Namespace != null && type.Namespace.StartsWith("QuaneRen.", StringComparison.Ordinal);
            }
        }

        internal abstract object GetDataForPrint(FontRatio fontRatio);

        internal abstract PageItemType ItemType { get; }
        private FontSizeType fontSizeType;
        /// <summary>
        /// Defaults to empty and can only be set through the constructor.
        /// </summary>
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
