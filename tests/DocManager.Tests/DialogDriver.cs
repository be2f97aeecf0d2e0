using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DocManager.Tests
{
	/// <summary>
	/// Answers the dialogs the console opens (they are modal, so the test thread only gets them
	/// through a timer ticking inside their message loop).
	/// </summary>
	sealed class DialogDriver : IDisposable
	{
		readonly Timer timer = new Timer();
		readonly Func<Form, bool> answer;
		readonly List<Form> ignored = new List<Form>();

		public readonly List<string> Seen = new List<string>();

		public DialogDriver(Func<Form, bool> answer, params Form[] ignored)
		{
			this.answer = answer;
			this.ignored.AddRange(ignored);
			timer.Interval = 100;
			timer.Tick += delegate { Tick(); };
			timer.Start();
		}

		void Tick()
		{
			List<Form> forms = new List<Form>();
			foreach (Form form in Application.OpenForms)
				forms.Add(form);

			foreach (Form form in forms)
				if (form.Visible && !ignored.Contains(form) && answer(form))
					Seen.Add(form.GetType().Name);
		}

		/// <summary>
		/// Pumps messages until the condition holds or the time is out.
		/// </summary>
		public static bool PumpUntil(Func<bool> condition, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return true;
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
