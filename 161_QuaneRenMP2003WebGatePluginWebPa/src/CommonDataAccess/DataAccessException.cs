/*
 * Exception type for the data-access layer that records, next to the message and optional inner
 * exception, the names of the class and method that reported the failure. The public constructors
 * store the two names in fields. Because the type is serializable, GetObjectData writes the names
 * into SerializationInfo under fixed keys and the protected constructor reads them back, so they
 * survive serialization.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
    [Serializable]
    public class DataAccessException : Exception, ISerializable
    {
        /// <summary>
        /// These keys must match between GetObjectData and the deserializing constructor, or the
        /// names come back missing on deserialization.
        /// </summary>
        private static readonly String classNameKey = "ClassNameKey";
        private static readonly String methodNameKey = "MethodNameKey";

        public DataAccessException(String eMessage, String eClassName, String eMethodName)
            : base(eMessage)
        {
            InitializeMembers(eClassName, eMethodName);
        }

        public DataAccessException(String eMessage, String eClassName, String eMethodName, Exception innerException)
            : base(eMessage, innerException)
        {
            InitializeMembers(eClassName, eMethodName);
        }

        /// <summary>
        /// The base constructor restores the message and inner exception first, then the two names
        /// are read under the keys GetObjectData writes.
        /// </summary>
        protected DataAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            className = info.GetString(classNameKey);
            methodName = info.GetString(methodNameKey);
        }

        private void InitializeMembers(String className, String methodName)
        {
            this.className = className;
            this.methodName = methodName;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);

            info.AddValue(classNameKey, className);
            info.AddValue(methodNameKey, methodName);
        }

        private String className;

        private String methodName;

        public String ClassName 
        {
            get { return className; }
        }

        public String MethodName
        {
            get { return methodName; }
        }
    }
}
