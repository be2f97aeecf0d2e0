/*
 * Holds fixed names used by the report builder: settings and language file paths, a default
 * connection alias, a command-line switch and a settings key.
 */
namespace QuaneRen.ReportBuilder
{
  /// <summary>
  /// Summary description for Const.
  /// </summary>
  public class Const
  {
    public static readonly string SettingsTreeFileName = "ReportBuilder.xml";
    /// <summary>
    /// Joined onto the executable's startup folder, so the file is found beside the program
    /// whatever the working directory.
    /// </summary>
    public static readonly string SettingsFileName = System.Windows.Forms.Application.StartupPath + "\\" + "ReportBuilder.xml";
    public static readonly string LanguageFileName = System.Windows.Forms.Application.StartupPath + "\\" + "Russian.frc";
    public static readonly string DefaultConnectionAlias = "QuaneRen";
    public static readonly string CommandLineSmallEdition = "se";
    public Const()
    {
    }

    #region class Settings

    public class Settings
    {
      public Settings()
      {
      }

      #region Variables
      /// <summary>
      /// A key name, not a connection string.
      /// </summary>
      public static readonly string DBConnection = "DBConnection";
      #endregion

    }
    #endregion
  }
}
