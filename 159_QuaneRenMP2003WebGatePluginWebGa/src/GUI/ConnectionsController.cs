/*
 * Keeps an in-memory list of connections, loaded once from the gateway at construction, and links
 * it to the list form, the single-connection edit dialog and the gateway. Edits repeat the edit
 * dialog until the gateway accepts the connection, then update the list and the gateway together.
 * SetConnections and SelectConnection both open the list form and set the read-only flag that
 * later SetConnection calls reuse.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore;
using System.Windows.Forms;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	class ConnectionsController
	{
		IConnectionGateway connectionGateway;

		bool isReadOnly;
		/// <summary>
		/// Cached copy that SetConnection, CreateNewConnection and DeleteConnection keep in step
		/// with the gateway.
		/// </summary>
		List<Connection> connections;

		public ConnectionsController()
		{
			connectionGateway = DBInterfacesFactory.Instance.ConnectionGateway;
			connections = new List<Connection>(connectionGateway.GetConnections());
		}

		public IList<Connection> Connections
		{
			get
			{
				// Callers get a read-only wrapper, so changes must go through this controller's
				// methods.
				return connections.AsReadOnly();
			}
		}

		public void SetConnections(bool externIsReadOnly)
		{
			isReadOnly = externIsReadOnly;
			ConnectionsForm view = new ConnectionsForm(connections, this, isReadOnly);
			using (view)
			{
				try
				{
					view.ShowDialog();
				}
				catch (Exception)
				{
					// Closes the form before rethrowing; the using block still disposes it.
					view.Close();
					throw;
				}
			}
		}

		public bool SetConnection(ref Connection connection)
		{
			// Null when the connection is not in the list, such as a new one from
			// CreateNewConnection; then nothing is saved here and the caller saves it.
			Connection old = connections.IndexOf(connection) == -1 ? null : connections[connections.IndexOf(connection)];
			// Repeats until the user cancels, which returns false, or CanBeSaved accepts; each
			// rejection shows the name-exists message.
			while(true)
			{
				if (ConnectionForm.SetConnection(ref connection, isReadOnly) != DialogResult.OK)
					return false;
				else
				{
					if (connectionGateway.CanBeSaved(connection))
					{
						break;
					}
					else
					{
						ShowConnectionNameExitsMessage();
					}
				}
			}

			if (old != null)
			{
				// Looks up old because the dialog may have replaced the ref argument.
				connections[connections.IndexOf(old)] = connection;
				connectionGateway.SetConnection(connection);
			}

			return true;
		}

		public bool CreateNewConnection(out Connection connection)
		{
			connection = null;

			Connection c;
			connectionGateway.CreateNewConnection(out c);

			if (SetConnection(ref c))
			{
				connection = c;
				// A new connection is saved and listed only after the dialog is accepted.
				connectionGateway.SetConnection(connection);
				connections.Add(connection);
				return true;
			}
			else return false;
		}

		public bool DeleteConnection(Connection connection)
		{
			// Deletion happens only with no groups and a Yes answer; No or Cancel returns false.
			if (!connectionGateway.HasGroups(connection))
			{

				if (MessageBox.Show(CultureStrings.ConncetionDeleteQuestion, CultureStrings.DeleteRequest,
				   MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
					return false;
				connectionGateway.Delete(connection);
				connections.Remove(connection);
				return true;
			}
			else
			{
				MessageBox.Show(CultureStrings.ConncetionIsUsedByGroups + "\n" + CultureStrings.DeleteUnaccessinble,
				   CultureStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}

		public bool SelectConnection(ref Connection connection)
		{
			// Also leaves the flag false for later SetConnection calls.
			isReadOnly = false;
			ConnectionsForm view = new ConnectionsForm(connections, this, isReadOnly);
			view.IsSelectedMode = true;
			using (view)
			{
				try
				{
					// Preselects the match, or null if no id matches; connection must not be null.
					view.Connection = FindConnectionById(connection.DbId);
					if (view.ShowDialog() != DialogResult.OK)
						return false;
					if (view.Connection != null)
					{
						connection = view.Connection;
						return true;
					}
					else return false;
				}
				catch (Exception)
				{
					view.Close();
					throw;
				}
			}
		}

		public Connection FindConnectionById(int id)
		{
			return connections.Find(delegate(Connection connectionToFind) { return connectionToFind.DbId == id; });
		}

		private void ShowConnectionNameExitsMessage()
		{
			MessageBox.Show(CultureStrings.ConnectionNameAlreadyExist, CultureStrings.Attention,
				   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}
}
