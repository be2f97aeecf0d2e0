/*
 * Asks for a password again and again through the authentication form until it matches the one
 * given to the constructor, or until the user declines to go on; in that case it logs the failure
 * and calls the derived class's CloseApplication. CheckPassword counts wrong entries. When the
 * count reaches the limit it sets needToSleep, and the next GetPassword call is then made with its
 * sleep flag set. The sleep time itself is stored once in a static field of AuthenticationForm, so
 * every controller shares the last value set.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.Authentication
{
	public abstract class AuthenticationController
	{
		private	int		wrongAttemptsLimit;
		private	int		wrongEffortsCount = 1;
		private	string	currentPassword;
		private	bool	needToSleep;

		public AuthenticationController(int wrongAttemptsLimit, int sleepTime, string password)
		{
			if (password == null)
				throw new ArgumentNullException("password");

			this.wrongAttemptsLimit = wrongAttemptsLimit;
			currentPassword = password;
			AuthenticationForm.SleepTime = sleepTime;
		}

		public virtual string DemandAuthentication(Form ownerForm)
		{
			if (ownerForm == null)
				throw new ArgumentNullException("ownerForm");

			// Counting starts again for each demand, so wrong entries from an earlier demand do
			// not carry over.
			wrongEffortsCount = 0;

			string password;
			while (true)
			{
				// The flag is copied and then cleared, so one sleep request affects only the next
				// prompt.
				bool localNeedToSleep = needToSleep;
				needToSleep = false;
				if (AuthenticationForm.GetPassword(out password, localNeedToSleep, ownerForm))
				{
					if (CheckPassword(password))
					{
						Log.Write(CultureStrings.AuthenticationSucceed,
							Log.MessageType.ServiceMessage, this);
						return password;
                    }
				}
				else
				{
					// GetPassword returned false because the form was dismissed; any answer but
					// Yes leaves the loop and ends in failure.
					if (MPMessage.YesNoQuestion(String.Format(
							CultureStrings.PasswordIsNeededForFurtherWork, '\n')) != DialogResult.Yes)
						break;
				}
			}

			Log.Write(CultureStrings.AuthenticationFailed, Log.MessageType.Error, this);
			CloseApplication();
			return null;
		}

		protected abstract void CloseApplication();

		protected void ShowAuthenticationForm()
		{
			AuthenticationForm.ShowForm();
		}

		private bool CheckPassword(string password)
		{
			if (password != currentPassword)
			{
				MPMessage.ShowWarning(CultureStrings.WrongPassword);
				wrongEffortsCount += 1;
				// Example with a limit of 3: the third wrong entry resets the count to 0 and
				// requests a sleep. With a limit of 0 or less, every wrong entry requests one.
				if (wrongEffortsCount >= wrongAttemptsLimit)
				{
					wrongEffortsCount = 0;
					needToSleep = true;
				}
				return false;
			}
			return true;
		}
	}
}
