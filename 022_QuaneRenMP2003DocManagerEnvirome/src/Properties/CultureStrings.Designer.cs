namespace QuaneRen.MP2003.DocManager.Enviroment.Properties
{
  using System.Reflection;

  /// <summary>
  /// Строки подсистем и сообщений окружения DocManager (ресурс QuaneRen.MP2003.DocManager.Enviroment.Properties.CultureStrings).
  /// </summary>
  internal class CultureStrings {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal CultureStrings() {
    }
    
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.DocManager.Enviroment.Properties.CultureStrings", typeof(CultureStrings).Assembly);
          resourceMan = temp;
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
    
    internal static string SubsystemArticle {
      get {
        return ResourceManager.GetString("SubsystemArticle", resourceCulture);
      }
    }
    
    internal static string SubsystemAuthorization {
      get {
        return ResourceManager.GetString("SubsystemAuthorization", resourceCulture);
      }
    }
    
    internal static string SubsystemDataTerminal {
      get {
        return ResourceManager.GetString("SubsystemDataTerminal", resourceCulture);
      }
    }
    
    internal static string UnknownTaskType {
      get {
        return ResourceManager.GetString("UnknownTaskType", resourceCulture);
      }
    }
    
    internal static string UnknownParamType {
      get {
        return ResourceManager.GetString("UnknownParamType", resourceCulture);
      }
    }
  }
}
