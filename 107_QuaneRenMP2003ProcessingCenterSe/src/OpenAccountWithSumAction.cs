using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Действие открытия счета с суммой.
	/// </summary>
	internal sealed class OpenAccountWithSumAction : AccountAction
	{
		private OpenAccountWithSumDocument document;
		private Guid? result;

		/// <summary>
		/// Создает экземпляр <see cref="OpenAccountWithSumAction"/>.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="isRootServer">Корневой сервер.</param>
		public OpenAccountWithSumAction( OpenAccountWithSumDocument document, bool isRootServer )
			: base( isRootServer )
		{
			this.document = document;
		}// OpenAccountWithSumAction( document, isRootServer )

		/// <summary>
		/// Получает результат выполнения действия.
		/// </summary>
		public Guid? Result
		{
			get { return result; }
		}// Result

		#region DocumentAction

		/// <summary>
		/// Производит обработку действия с счетами.
		/// </summary>
		/// <param name="dataBase">База данных для обработки действия.</param>
		protected override void ProcessAccountAction( IMPDataBase dataBase )
		{
			// The account creation and the initial credit share one lock and one transaction, so a
			// failed credit also discards the new account.
			lock( dataBase )
			{
				using( TransactionContext tx = new TransactionContext( dataBase ) )
				{
					document.OpenAccountAction.ProcessAccount( dataBase );
					// Value throws if the open action produced no ID; that exception skips the
					// commit and rolls back.
					var accountID = document.OpenAccountAction.Result.Value;
					document.AddDocument.AccountID = accountID;
					// The credit document is pointed at the new account before it is processed, so
					// it cannot target any other account.
					AccountServiceHelper.CreateAccountAction( document.AddDocument, IsRootServer ).ProcessAccount( dataBase );
					tx.Commit();

					// Result is set only after a successful commit; on failure it stays null.
					result = accountID;
				}
			}
		}// ProcessAccountAction( dataBase )

		#endregion // DocumentAction
	}// class OpenAccountWithSumAction
}
