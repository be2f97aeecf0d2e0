/*
 * Base for role-bound components. It turns the role type into common error, warning and message
 * log codes and their database log records. It keeps the last reported error so that error's
 * notification can be replaced. It also formats messages for history.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Информация о роли
	/// </summary>
	internal class RoleInfo
	{
		private RoleType roleType;
		private Exception lastError;

		/// <summary>
		///  Конструктор
		/// </summary>
		/// <param name="roleType">Тип роли</param>
		public RoleInfo(RoleType roleType)
		{
			this.roleType = roleType;
		}

		/// <summary>
		/// Тип роли
		/// </summary>
		public RoleType RoleType
		{
			get{return roleType;}
		}

		#region Common log codes
		protected int ErrCommon
		{
			get {return LogEventCodes.ErrCommon(roleType);}
		}

		protected int WrnCommon
		{
			get {return LogEventCodes.WrnCommon(roleType);}
		}

		protected int MsgCommon
		{
			get {return LogEventCodes.MsgCommon(roleType);}
		}
		#endregion
		#region Common DB log records

		protected DBLogData LogInfoError
		{
			get {return MPLogInfoHolder.GetLogInfo(ErrCommon);}
		}

		protected DBLogData LogInfoWarning
		{
			get {return MPLogInfoHolder.GetLogInfo(WrnCommon);}
		}

		protected DBLogData LogInfoMessage
		{
			get {return MPLogInfoHolder.GetLogInfo(MsgCommon);}
		}
		#endregion

		/// <summary>
		/// A non-null error is logged and added as a notification, and then the previous error's
		/// notification is removed. Passing null only removes the previous notification. In both
		/// cases lastError becomes err.
		/// </summary>
		protected void SetError(Exception err)
		{
			if(err != null)
			{
				Log.Write(err, LogInfoError);
				NotifyService.AddMessage(err);
			}

			if(lastError != null)
			{
				NotifyService.DeleteMessage(lastError);
			}
			lastError = err;
		}

		/// <summary>
		/// Trims the text, turns tabs and line breaks into spaces, and puts the current time in
		/// front. For example, "  a\nb " becomes "dd.MM.yyyy HH:mm:ss: a b". A message that is only
		/// whitespace comes back empty, with no timestamp.
		/// </summary>
		protected static string PrepareMessage(string msg)
		{
			msg = msg.Trim();
			if(msg.Length > 0)
			{
				msg = msg.Replace('\t', ' ');
				msg = msg.Replace('\r', ' ');
				msg = msg.Replace('\n', ' ');
				msg = string.Format("{0}: {1}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), msg); // для удобства работы в истории
			}
			return msg;
		}
	}
}
