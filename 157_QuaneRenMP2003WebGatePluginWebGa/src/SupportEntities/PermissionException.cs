/*
 * Derives from OperationException, so handlers that catch OperationException also catch it. Both
 * constructors only forward to the base.
 */
using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities
{
    public class PermissionException : OperationException
    {
        public PermissionException() : base()
        {
        }


        public PermissionException(String message) : base(message)
        {
        }
    }
}
