using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain.BaseFunctionality
{
	/// <summary>
	/// Окно, которым управляет презентер: сообщает о своём показе (Sart), показывает ход
	/// длительной операции и выполняет действия в своём потоке.
	/// </summary>
	public interface IBaseView
	{
		event EventHandler Sart;

		void StartProgress();
		void StopProgress();
		void SetText(string text);
		void DoOperationTheViewThread(MethodInvoker method);
	}
}
