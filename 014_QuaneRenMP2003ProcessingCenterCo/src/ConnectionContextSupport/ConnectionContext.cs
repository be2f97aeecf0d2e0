using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ActionsSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.StatusControlSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
    /// <summary>
    /// Controls context for single plugin connection.
    /// </summary>
    public abstract class ConnectionContext : IDisposable
    {
        /// <summary>
        /// Returns <see cref="DivisionController"/> to which 
        /// the plugin divisions are added.
        /// </summary>
        /// <returns>
        /// <see cref="DivisionController"/> for the connection.
        /// </returns>
        protected abstract DivisionController GetDivisionController();

        /// <summary>
        /// Gets or sets divisions initial actions.
        /// </summary>
        private IEnumerable<GUIAction> intialActions;

        /// <summary>
        /// Plugin <see cref="ConnectionInformation"/>.
        /// </summary>
        private ConnectionInformation connectionInformation;

        /// <summary>
        /// <see cref="ServicePlugin"/> implementation.
        /// </summary>
        private IServicePlugin plugin;

        /// <summary>
        /// Plugin actions presentation menu.
        /// </summary>
        private ToolStripMenuItem menuItem;

        /// <summary>
        /// Plugin actions presentation panel.
        /// </summary>
        private ToolStrip toolStripPanel;

        /// <summary>
        /// Controls visual components of plugin services.
        /// </summary>
        private MenuStripActionManager menuStripActionManager;

        /// <summary>
        /// Controls toolbar and menu strips in plugin.
        /// </summary>
        private ToolPanelActionManager toolPanelActionManager;

        /// <summary>
        /// Image size for tool panel controls.
        /// </summary>
        private GUIAction.ImageSize imageSize;

        /// <summary>
        /// Controls divisions tabs and container.
        /// </summary>
        private DivisionController divisionController;

        /// <summary>
        /// Keeps divisions for editing capability.
        /// </summary>
        private IEnumerable<Division> divisions;

        /// <summary>
        /// Container for status information from plugin.
        /// </summary>
        private Control statusControl;

        /// <summary>
        /// Controls status control.
        /// </summary>
        protected StatusControlController statusController;
        
        /// <summary>
        /// Gets plugin <see cref="ConnectionInformation"/>.
        /// </summary>
        public ConnectionInformation ConnectionInformation
        {
            get
            {
                return connectionInformation;
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="ConnectionContext"/>.
        /// </summary>
        /// <param name="connectionInformation">
        /// Information for serializing plugin in application configuration file.
        /// </param>
        /// <param name="plugin">Instance of the plugin.</param>
        /// <param name="imageSize"> Image size on panel.</param>
        /// <param name="menuItem">
        /// Menu container for plugin actions.
        /// </param>
        /// <param name="toolStripPanel">
        /// Tool panel for plugin actions.
        /// </param>
        /// <param name="intialActions">
        /// Divisions common initial action which should be added to plugin actions collection.
        /// </param>
        /// <param name="statusControl">
        /// Container for plugin status information.
        /// </param>
        /// <exception cref="ArgumentNullException"/>
        public ConnectionContext(ConnectionInformation connectionInformation,
                                 IServicePlugin plugin,
                                 GUIAction.ImageSize imageSize,            
                                 ToolStripMenuItem menuItem,
                                 ToolStrip toolStripPanel,
                                 IEnumerable<GUIAction> intialActions,
                                 Control statusControl)
        {
            if (connectionInformation == null)
            {
                throw new ArgumentNullException("connectionInformation");
            }
            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }
            if (menuItem == null)
            {
                throw new ArgumentNullException("menuItem");
            }
            if (toolStripPanel == null)
            {
                throw new ArgumentNullException("toolStripPanel");
            }
            if (intialActions == null)
            {
                throw new ArgumentNullException("intialActions");
            }
            if (statusControl == null)
            {
                throw new ArgumentNullException("statusControl");
            } 

            this.connectionInformation = connectionInformation;
            this.plugin = plugin;
            this.imageSize = imageSize;
            this.menuItem = menuItem;
            this.toolStripPanel = toolStripPanel;
            this.intialActions = intialActions;
            this.statusControl = statusControl;

            // Order matters: actions and divisions are wired before the status controller, and a
            // failure in any step leaves earlier wiring in place.
            InitiailizeActions();
            ConnectDivisionController();
            statusController = new StatusControlController(statusControl, plugin.GetEventChannels(),
                                                            plugin.GetStateShannels());
        }

        /// <summary>
        /// Connects plugin to remote service.
        /// </summary>
        /// <param name="remoteService">Remote service for connection.</param>
        /// <returns>
        /// <b>true</b> if connection is successfull, <b>false</b> otherwise.
        /// </returns>
        public virtual bool Connect(ProcessingCenter.RemoteServiceBase.IRemoteServiceBase remoteService)
        {
            if (plugin.ConnectToRemoteService(remoteService))
            {
                statusController.SetConnectedMode();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disconnects plugin from remote service.
        /// </summary>
        public virtual void Disconnect()
        {
            // The status goes to disconnected before the plugin disconnects, so the display never
            // shows connected for a closed link.
            statusController.SetDisconnectedMode();
            plugin.Disconnect();
        }

        /// <summary>
        /// Should be invoked by console to activate plugin.
        /// </summary>
        public virtual void  Activate()
        {
            // Activation only attaches the menu and toolbar items; divisions were added in the
            // constructor and stay until Dispose.
            menuStripActionManager.Connect();
            toolPanelActionManager.Connect();
        }

        /// <summary>
        /// Should be invoked by console to deactivate plugin.
        /// </summary>
        public virtual void Deactivate()
        {
            menuStripActionManager.Disconnect();
            toolPanelActionManager.Disconnect();
        }

        /// <summary>
        /// Initializes plugin actions controls.
        /// </summary>
        private void InitiailizeActions()
        {
            // The common initial actions come first, so they lead the plugin's own actions in the
            // menu and the toolbar.
            List<GUIAction> actions = new List<GUIAction>(intialActions);
            actions.AddRange(plugin.GetActions());

            menuStripActionManager = new MenuStripActionManager(actions, menuItem);
            toolPanelActionManager = new ToolPanelActionManager(toolStripPanel, actions, imageSize);
        }

        /// <summary>
        /// Gets the division controller and attaches the plugin divisions.
        /// </summary>
        /// <remarks>
        /// Invokes the <see cref="GetDivisionController"/> method.
        /// </remarks>
        private void ConnectDivisionController()
        {
            divisionController = GetDivisionController();
            divisions = plugin.GetDivisions();
            // The divisions are stored, so Dispose can remove exactly the set that was added.
            divisionController.AddDivisions(divisions);
        }

        /// <summary>
        /// Deactivates, destroyes and realeses unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
            menuStripActionManager.Disconnect();
            toolPanelActionManager.Disconnect();
            // Removes only this plugin's divisions from a controller that may be shared by other
            // connections.
            divisionController.RemoveDivisions(divisions);
            menuStripActionManager = null;
            toolPanelActionManager = null;
            divisionController = null;
            statusController.Dispose();
            ((IDisposable)plugin).Dispose();
        }
    }
}
