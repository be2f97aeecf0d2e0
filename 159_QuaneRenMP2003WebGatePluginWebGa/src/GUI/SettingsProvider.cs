/*
 * Runs the plugin's settings session: ShowSettingsDialog opens the data provider, loads groups and
 * a ConnectionsController, and shows SettingsForm, which calls back into the other public methods.
 * Each edit method shows a modal form in a loop until the user cancels or the gateway accepts the
 * data. It then saves through the DBInterfacesFactory gateways and updates the local groups or
 * groupFunctions lists to match. The function methods rely on LoadGroupFunctions having run first,
 * because groupFunctions stays null until then. Dispose closes the form, switching to the form's
 * thread when needed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Execution;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
    /// <summary>
    /// Holds one settings session's state; the lists and controller are rebuilt on every
    /// ShowSettingsDialog call.
    /// </summary>
    internal class SettingsProvider : IWebGatePluginSettingsProvider, IDisposable
    {
        /// <summary>
        /// Created in Initialze, so SetConnections and CreateNewGroup only work after
        /// ShowSettingsDialog has started.
        /// </summary>
        private ConnectionsController connectionsController;
        private object disposeLocker = new object();
        private bool isReadOnly;
        /// <summary>
        /// Local copy of the gateway's groups, kept in step by SetGroup, CreateNewGroup and
        /// DeleteGroup.
        /// </summary>
        private List<Group> groups;
        /// <summary>
        /// Functions of the group last passed to LoadGroupFunctions; the function methods edit this
        /// list.
        /// </summary>
        private List<Function> groupFunctions;

        private SettingsForm settingForm;
        #region IWebGatePluginSettingsProvider Members

        public void SetConnections()
        {
            connectionsController.SetConnections(isReadOnly);
        }

        /// <summary>
        /// The index is found before the loop because the form may replace the reference through
        /// ref. An index of -1 means the group is new, and then this method leaves the list alone.
        /// Returns false on cancel, with nothing saved.
        /// </summary>
        public bool SetGroup(ref Group group)
        {
            IGroupGateway groupGateway = DBInterfacesFactory.Instance.GroupGateway;
            /// Ищем группу в нашем списке
            int index = groups.IndexOf(group);
            /// Пока не отменили или не задали правильные данные - крутим форму
            while(GroupForm.SetGroup(ref group, connectionsController, isReadOnly) == DialogResult.OK){
                /// Проверяем имя группы
                if (groupGateway.CanBeSaved(group))
                {
                	groupGateway.SetGroup(group);
                	// A new group from CreateNewGroup is not in the list yet, so the caller adds
                	// it once this returns true.
                	if (index != -1)
                    	groups[index] = group;
                    return true;
                }
                // The name was rejected, so the loop shows the form again with the user's edited
                // values.
                MessageBox.Show(CultureStrings.GroupNameAlreadyExist,
                    CultureStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return false;
        }

        public bool CreateNewGroup(out Group group)
        {
            group = null;
            // A new group needs a connection, so with none configured the user is told and nothing
            // is created.
            if (connectionsController.Connections.Count == 0)
            {
                MessageBox.Show(CultureStrings.ConncetionIsNeeded,
                    CultureStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            Group newGroup;
            // The new group starts with the first configured connection; the user can change it in
            // the form.
            DBInterfacesFactory.Instance.GroupGateway.CreateNewGroup(out newGroup, connectionsController.Connections[0]);
            if (SetGroup(ref newGroup))
            {
                group = newGroup;
                groups.Add(newGroup);
                return true;
            }
            return false;
        }

        public void DeleteGroup(Group group)
        {
            DBInterfacesFactory.Instance.GroupGateway.DeleteGroup(group);
            groups.Remove(group);
        }

        public void SetGroupsConnection(Group group, Connection connection)
        {
            // Cloned so the group does not share the caller's Connection object; the group is then
            // saved at once.
            group.Connection = (Connection)connection.Clone();
            DBInterfacesFactory.Instance.GroupGateway.SetGroup(group);
        }

        public void LoadGroupFunctions(Group group)
        {
            // A null group, meaning nothing is selected, clears the list so GroupFunctions returns
            // an empty list.
            if (group == null)
            {
                groupFunctions = new List<Function>();
                return;
            }
            groupFunctions = new List<Function>(DBInterfacesFactory.Instance.FunctionGateway.GetFunctionsOfGroup(group.DbId));
        }

        public bool SetFunction(ref Function function)
        {
            // The function is expected to come from GroupFunctions, because this index is used to
            // replace its entry after the save.
            int index = groupFunctions.IndexOf(function);
            /// Ищем функцию в нашем списке
            /// Если отменили или всё окей - то выходим
            while (FunctionForm.SetFunction(ref function, groups,true, isReadOnly) == DialogResult.OK)
            {
             	IFunctionGateway functionGateway = DBInterfacesFactory.Instance.FunctionGateway;
                    /// Проверяем имя функции
                    if (functionGateway.CanBeSaved(function))
                    {
                    	functionGateway.SetFunction(function);
                    	groupFunctions[index] = function;
                        return true;
                    }
                    MessageBox.Show(
                        string.Format(CultureStrings.FunctionNameAlreadyExists, function.Name), 
                        CultureStrings.Attention, 
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return false;

        }

        /// <summary>
        /// Does not reuse SetFunction, because the new function is not in groupFunctions. It is
        /// saved and appended only after the gateway accepts its name. On cancel it is discarded
        /// and function stays null.
        /// </summary>
        public bool CreateFunction(out Function function, Group group)
        {
            function = null;

            Function newFunction;
            DBInterfacesFactory.Instance.FunctionGateway.CreateNewFunction(out newFunction, group.DbId);
            while (FunctionForm.SetFunction(ref newFunction, groups,false, isReadOnly) == DialogResult.OK)
            {
                if (DBInterfacesFactory.Instance.FunctionGateway.CanBeSaved(newFunction))
                {
                	function = newFunction;
                	DBInterfacesFactory.Instance.FunctionGateway.SetFunction(function);
                	groupFunctions.Add(function);
                    return true;
                }
                MessageBox.Show(string.Format(CultureStrings.FunctionNameAlreadyExists, newFunction.Name), 
                    CultureStrings.Attention, 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            }
            return false;

        }

        public void DeleteFunction(Function function)
        {
            DBInterfacesFactory.Instance.FunctionGateway.Delete(function);
            groupFunctions.Remove(function);
        }

        public void SaveFunction(Function function)
        {
            DBInterfacesFactory.Instance.FunctionGateway.SetFunction(function);
        }

        /// <summary>
        /// The loop exits with break only once the gateway accepts the parameter name. The save
        /// happens after the loop. The index is found again on each pass because the form can
        /// replace the parameter reference.
        /// </summary>
        public bool SetParameter(ref Parameter parameter, Function function)
        {
            int index;
            while (true)
            {
                index = function.Parameters.IndexOf(parameter);
                if (ParameterForm.SetParameter(ref parameter, isReadOnly) == DialogResult.OK)
                {
                    /// Проверяем имя параметра
                    if (DBInterfacesFactory.Instance.FunctionGateway.CanParameterBeSaved(function, parameter))
                    {
                        break;
                    }
                    MessageBox.Show(
                        string.Format(CultureStrings.ParamNameAlreadyExists, parameter.Name, function.Name),
                        CultureStrings.Attention, 
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    continue;
                }
                return false;
            }

            DBInterfacesFactory.Instance.FunctionGateway.SetParameter(parameter);
            // Only an existing parameter is updated in the function. A new one from AddParameter
            // has index -1 and is added by that caller.
            if (index >= 0)
                function.SetParam(parameter);
            return true;
        }

        public bool AddParameter(out Parameter parameter, Function function)
        {
            // The created parameter is not yet in function.Parameters, so SetParameter saves it
            // without calling SetParam, and it is added here only after it is accepted.
            DBInterfacesFactory.Instance.FunctionGateway.CreateParameter(out parameter, function.DbId);
            if (SetParameter(ref parameter, function))
            {
                function.AddParameter(parameter);
                return true;
            }
            return false;
        }

        public void DeleteParam(Parameter parameter, Function function)
        {
            DBInterfacesFactory.Instance.FunctionGateway.DeleteParam(parameter);
            function.DeleteParam(parameter);
        }

        /// <summary>
        /// Read-only wrappers, so callers can change the lists only through this class's methods.
        /// </summary>
        public IList<Group> Groups
        {
            get 
            {
                return groups.AsReadOnly(); 
            }
        }

        public IList<Function> GroupFunctions
        {
            get
            {
                return groupFunctions.AsReadOnly();
            }
        }

        /// <summary>
        /// The read-only flag set here applies to every later edit form in the session.
        /// </summary>
        public DialogResult ShowSettingsDialog(bool externIsReadonly)
        {
            isReadOnly = externIsReadonly;
            try
            {
                // Connects before Initialze because the gateways load groups through the provider;
                // the finally block disconnects on every path.
                DataProvider.Instance.Connect();
                Initialze();
                settingForm = new SettingsForm(this,connectionsController,isReadOnly);
                DialogResult res = settingForm.ShowDialog();
                // The form is disposed before the cleanup below. An Abort result skips the session
                // disposal and cache reset.
                Dispose();
                if (res != DialogResult.Abort)
                {
                    ExecutableSession.Dispose();
                    PluginProfile.Instance.ResetCache();
                }

                return res;
            }
            catch (Exception e)
            {
                // On any failure the form is torn down, the error is shown, and Cancel is returned
                // instead of rethrowing.
                Dispose();

                MessageBoxExForm f = new MessageBoxExForm();
                f.Show(CultureStrings.Attention,
                      CultureStrings.PluginUnknownEror, e, MessageBoxIcon.Error);
                return DialogResult.Cancel;
            }
            finally
            {
                DataProvider.Instance.Disconnect();
            }
        }

        #endregion

        #region IDisposable
        /// <summary>
        /// The lock serializes callers. When called off the form's thread, Invoke runs the teardown
        /// on that thread and this call returns afterwards.
        /// </summary>
        public void Dispose()
        {
            lock (disposeLocker)
            {
                if (settingForm == null)
                    return;
                if (settingForm.InvokeRequired)
                {
                    settingForm.Invoke(new InvokeHanndler(DisposeImplementation));
                    return;
                }
                DisposeImplementation();
            }

        }

        private delegate void InvokeHanndler();

        private void DisposeImplementation()
        {
            // Checked again because an earlier call may already have cleared the form.
            if (settingForm == null)
                return;
            settingForm.Close();
            settingForm.Dispose();
            // Cleared so a second Dispose, such as the one after ShowDialog and then from the
            // catch block, does nothing.
            settingForm = null;
        }

        #endregion

        #region Private
        private void Initialze()
        {
            // Replaces any controller and group list left from an earlier session.
            connectionsController = new ConnectionsController();

            var dbGroups = DBInterfacesFactory.Instance.GroupGateway.GetGroups();
            groups = new List<Group>(dbGroups);
        }

        /// <summary>
        /// Returns the name of the first group whose DbId matches; throws ArgumentException when no
        /// group matches.
        /// </summary>
        private string GetgroupNameById(int id)
        {
            foreach (Group objGroup in groups)
            {
                if (objGroup.DbId == id)
                    return objGroup.Name;
            }
            throw new ArgumentException();
        }

        #endregion
    }
}
