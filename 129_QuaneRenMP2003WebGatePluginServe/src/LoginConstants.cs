/*
 * Holds the login function name, its password key and its two failure result codes.
 */
using System;using System.Collections.Generic;using System.Text;
namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public static class LoginConstants
    {
        public static readonly string loginFunctionName = "Login";
        public static readonly string passwordParameterName = "Password";
        public static readonly int resultCodeExecutionError = 4;
        /// <summary>
        /// Code 2 marks a wrong password, kept apart from the general execution error code 4.
        /// </summary>
        public static readonly int resultCodeLoginPasswordIncorrect = 2;
    }
}
