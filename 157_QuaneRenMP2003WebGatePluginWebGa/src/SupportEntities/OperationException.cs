/*
 * Common base exception for PermissionException and PrintException. Both constructors pass
 * straight through to Exception, with or without a message.
 */
using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities
{
    public class OperationException : Exception
    {
        public OperationException()
            : base()
        {
        }


        public OperationException(String message)
            : base (message)
        {
        }
    }
}
