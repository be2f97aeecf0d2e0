/*
 * Drives the alias create, edit and delete dialogs and sends the results through
 * RemoteServerController. Create and edit re-show the form until the user cancels or enters a name
 * that no other alias on the server already uses (case-insensitive). Only then is the alias saved.
 * Remote errors are shown to the user rather than thrown. Each public method returns true only
 * when the change reached the server.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using System.Security.Cryptography.X509Certificates;
using QuaneRen.Globals.Forms;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.MPASPServer.ServerInteract;
using ServerAlias = QuaneRen.MP2003.MPASPServer.SettingsSupport.Alias;

namespace QuaneRen.MP2003.MPASPServer.SettingsManagment
{
	internal sealed class AliasController
	{
		private IShellInterface shellInterface = null;
	
		private RemoteServerController remoteController = null;
	
		private AliasForm form = null;
	
		public AliasController(RemoteServerController remoteController)
		{
			if (remoteController == null)
				throw new ArgumentNullException("remoteController");
			
			this.remoteController = remoteController;
		}
		
		/// <summary>
		/// Устанавливает ссылку на интерфейс исполнительной среды
		/// </summary>
		/// <param name="shellInterface"></param>
		public void SetShellInterface(IShellInterface shellInterface)
		{
			if (shellInterface == null)
				throw new ArgumentNullException("shellInterface");

			this.shellInterface = shellInterface;
		}
		
		/// <summary>
		/// Открывает окно создания алиса на сервере авторизации
		/// </summary>
		/// <returns></returns>
		public bool CreateAlias()
		{
			// Starts from an alias with an empty name; the same object is given to the form and
			// then checked and saved.
			ServerAlias alias = new ServerAlias("");
			
			using (this.form = new AliasForm(alias, this.shellInterface))
			{
				while (true)
				{
					if (this.shellInterface.ShowDialog(this.form) != DialogResult.OK)
						return false;
					
					// IsAliasUnique also returns false after a remote error. For example, if
					// LoadAliases times out, the timeout error is shown, then the not-unique
					// warning, and the dialog opens again.
					if (this.IsAliasUnique(alias) == false)
						MPMessage.ShowWarning(this.shellInterface.TopControl, 
							String.Format(CultureStrings.AliasIsNotUnique, alias.Name));
					else
						break;
				}
			}

			try
			{
				this.remoteController.SaveAlias(alias);
			}
			catch (RemoteServerTimeoutException)
			{
				QuaneRen.Globals.Forms.MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
				return false;
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(this.shellInterface.TopControl, CultureStrings.RemoteServerUnknownError, ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Открывает окно редактирования алиса на сервере  авторизации
		/// </summary>
		/// <param name="alias"></param>
		/// <returns></returns>
		public bool EditAlias(ServerAlias alias)
		{
			// A snapshot taken before the dialog, used to detect whether the user changed
			// anything.
			ServerAlias oldAlias = (ServerAlias)alias.Clone();
			
			using (this.form = new AliasForm(alias, this.shellInterface))
			{
				while (true)
				{
					if (this.shellInterface.ShowDialog(form) != DialogResult.OK)
						return false;

					// If the edited alias still equals the snapshot, nothing is saved and false is
					// returned, the same as on cancel.
					if (oldAlias.Equals(alias))
						return false;
					
					if (this.IsAliasUnique(alias) == false)
						MPMessage.ShowWarning(this.shellInterface.TopControl, String.Format(CultureStrings.AliasIsNotUnique, alias.Name));
					else
						break;
				}
			}
			
			try
			{
				this.remoteController.SaveAlias(alias);
			}
			catch (RemoteServerTimeoutException)
			{
				MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
				return false;
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(this.shellInterface.TopControl, CultureStrings.RemoteServerUnknownError, ex);
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Открывает окно удаления алиса на сервере авторизации
		/// </summary>
		/// <param name="alias"></param>
		/// <returns></returns>
		public bool DeleteAlias(ServerAlias alias)
		{
			try
			{
				// The alias is deleted only on an explicit Yes; a remote failure is shown as an
				// error.
				DialogResult res = MPMessage.YesNoQuestion(this.shellInterface.TopControl, CultureStrings.IsDeleteAlias);
				if (res == DialogResult.Yes)
				{
					this.remoteController.DeleteAlias(alias);
					return true;
				}
			}
			catch (RemoteServerTimeoutException)
			{
				MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(this.shellInterface.TopControl, CultureStrings.RemoteServerUnknownError, ex);
			}
			// Reached on No and after any shown error, so false means nothing was deleted.
			return false;
		}
		
		/// <summary>
		/// Проверяет есть ли в таблице команды на сервере alias с таким же именем (кроме текущего alias)
		/// </summary>
		/// <returns></returns>
		private bool IsAliasUnique(ServerAlias alias)
		{
			if (alias == null)
				return false;

			try
			{
				List<ServerAlias> list = this.remoteController.LoadAliases();
				foreach (ServerAlias item in list)
				{
					// An entry with the same ID is skipped, so an alias does not clash with itself
					// while being edited. Names are compared after ToLower in the current culture,
					// so "Main" and "main" with different IDs count as duplicates.
					if (item.ID != alias.ID && item.Name.ToLower() == alias.Name.ToLower())
						return false;
				}
			}
			catch (RemoteServerTimeoutException)
			{
				MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
				return false;
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(this.shellInterface.TopControl, CultureStrings.RemoteServerUnknownError, ex);
				return false;
			}

			return true;
		}
	}
}
