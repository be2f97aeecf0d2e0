/*
 * Defines the three subsystem kinds and a Subsystem class that pairs one kind with a list of
 * devices. ProfileSettings creates one Subsystem per kind, fills its device list from the profile,
 * and saves the kind by its enum name. Display names come from localized resources.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.DocManager.Enviroment.Properties;

namespace QuaneRen.MP2003.DocManager.Enviroment
{
    /// <summary>
    /// The profile stores these by name, so renaming a member would cut off devices saved under the
    /// old name.
    /// </summary>
    public enum SubsystemType
    {
        Authorization = 0,
        Article = 1,
        DataTerminal = 2,
    }

	/// <summary>
	/// Подсистема
	/// </summary>
	public class Subsystem
	{
		private SubsystemType subsystemType;
		/// <summary>
		/// Устройства
		/// </summary>
		private List<Device> devices = new List<Device>();

		public Subsystem(SubsystemType subsystemType)
		{
			this.subsystemType = subsystemType;
		}

		public SubsystemType SubsystemType
		{
			get
			{
				return subsystemType;
			}
		}

		public string Name
		{
			get
			{
                return GetSubsystemName(subsystemType);
			}
		}

		/// <summary>
		/// Returns the live list, not a copy, so callers add and remove devices on it directly.
		/// </summary>
		public List<Device> Devices
		{
			get
			{
				return devices;
			}
		}

        /// <summary>
        /// Members handled by the switch get their localized name; any other value keeps the enum's
        /// own name as text.
        /// </summary>
        public static string GetSubsystemName(SubsystemType subsystemType)
        {
            string result = subsystemType.ToString();
            switch (subsystemType)
            {
                case SubsystemType.Article:
                    result = CultureStrings.SubsystemArticle;
                    break;
                case SubsystemType.Authorization:
                    result = CultureStrings.SubsystemAuthorization;
                    break;
                case SubsystemType.DataTerminal:
                    result = CultureStrings.SubsystemDataTerminal;
                    break;
            }

            return result;
        }
	}
}
