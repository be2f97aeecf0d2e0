/*
 * Delegate signature that passes back an account action and an exception.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal delegate void AccountActionCallback(AccountAction accountAction, Exception ex);
}
