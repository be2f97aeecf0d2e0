using System;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
	/// <summary>
	/// Marks a BusinessLogicServerOperation as the one that serves an operation; the server
	/// finds it by this attribute in the DLLs of its folder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ServerOperationAttribute : Attribute
	{
		private readonly PacketOperEnum operation;

		public ServerOperationAttribute(PacketOperEnum operation)
		{
			this.operation = operation;
		}

		/// <summary>The operation served</summary>
		public PacketOperEnum Operation
		{
			get { return this.operation; }
		}
	}
}
