using System;

namespace QuaneRen.MP2003.PrintServer.RemoteAccess
{
    /// <summary>
    ///		Состояние сервера печати.
    /// </summary>
	[Serializable()]
	public class ServerState : ICloneable
	{
        #region constructor
        public ServerState()
        {   }
        #endregion

        /// <summary>
        ///		Признак активности состояния сервера.
        /// </summary>
		public bool IsRunning
		{
			get
			{ return isRunning; }
			set
			{ isRunning = value; }
		}

        #region ICloneable Members

        /// <summary>
        ///		Клонирование текущего состояния в новый объект.
        /// </summary>
        public object Clone()
        {
            ServerState newState = new ServerState();

            this.CloneTo(newState);
            return newState;
        }

        /// <summary>
        ///		Клонирование текущего состояния к существующему объекту.
        /// </summary>
        public void CloneTo(ServerState target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            // The only state is the running flag, so copying it makes the target equal to this
            // state.
            target.isRunning = this.isRunning;
        }

        #endregion

        #region private data
        private bool isRunning;
        #endregion
    }
}
