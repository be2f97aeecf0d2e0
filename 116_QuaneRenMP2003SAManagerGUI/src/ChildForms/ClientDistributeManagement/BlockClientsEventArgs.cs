/*
 * Carries the boolean chosen in the block dialog to BlockClients event subscribers.
 */
using System;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
	public class BlockClientsEventArgs: EventArgs
	{
		private bool block;

		public BlockClientsEventArgs(bool block)
		{
			this.block = block;
		}

		public bool Block
		{
			get { return block; }
		}
	}
}
