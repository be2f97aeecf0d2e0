/*
 * Declares two empty internal marker attributes with no members, one in Microsoft.CodeAnalysis and
 * one in System.Runtime.CompilerServices.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;

namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : Attribute { }
}
namespace System.Runtime.CompilerServices
{
	internal sealed class IsReadOnlyAttribute : Attribute { }
}
