/*
 * Runs a list of account actions as one unit. With the database object locked, each action is
 * processed in order inside one TransactionContext, which is committed only after every one of
 * them returns.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;
	using QuaneRen.MP2003.DataProviders;

	internal sealed class CompositeAction : AccountAction
	{
		private AccountAction[] actionList;

		public CompositeAction(AccountAction[] actionList, bool isRootServer) :
			base(isRootServer)
		{
			if (actionList == null)
				throw new ArgumentNullException("actionList is null");

			this.actionList = actionList;
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{
				using (TransactionContext context = new TransactionContext(dataBase))
				{
					foreach (AccountAction action in actionList)
						action.ProcessAccount(dataBase);

					context.Commit();
				}
			}
		}
	}
}
