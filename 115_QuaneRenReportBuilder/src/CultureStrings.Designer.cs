namespace QuaneRen.ReportBuilder
{
  /// <summary>
  /// Строки построителя отчётов (ресурс QuaneRen.ReportBuilder.CultureStrings).
  /// </summary>
  internal class CultureStrings {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal CultureStrings() {
    }
    
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          resourceMan = new global::System.Resources.ResourceManager("QuaneRen.ReportBuilder.CultureStrings", typeof(CultureStrings).Assembly);
        }
        return resourceMan;
      }
    }
    
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }
    
    internal static string LicInstallQuestion {
      get {
        return ResourceManager.GetString("LicInstallQuestion", resourceCulture);
      }
    }
    
    internal static string LoadReportBuilder {
      get {
        return ResourceManager.GetString("LoadReportBuilder", resourceCulture);
      }
    }
    
    internal static string ReportBuilderName {
      get {
        return ResourceManager.GetString("ReportBuilderName", resourceCulture);
      }
    }
    
    internal static string SmallEdition {
      get {
        return ResourceManager.GetString("SmallEdition", resourceCulture);
      }
    }
  }
}
