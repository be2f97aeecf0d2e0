namespace QuaneRen.MP2003.Documents
{
  /// <summary>
  /// Сообщения домена документов (ресурс QuaneRen.MP2003.Documents.CultureStrings).
  /// </summary>
  internal class CultureStrings {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal CultureStrings() {
    }
    
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.Documents.CultureStrings", typeof(CultureStrings).Assembly);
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
    
    internal static string UserNotFoundByPassword {
      get {
        return ResourceManager.GetString("UserNotFoundByPassword", resourceCulture);
      }
    }
    
    internal static string UserNotFound {
      get {
        return ResourceManager.GetString("UserNotFound", resourceCulture);
      }
    }
    
    internal static string UserDisabled {
      get {
        return ResourceManager.GetString("UserDisabled", resourceCulture);
      }
    }
    
    internal static string SessionOpened {
      get {
        return ResourceManager.GetString("SessionOpened", resourceCulture);
      }
    }
    
    internal static string PermissionDenied {
      get {
        return ResourceManager.GetString("PermissionDenied", resourceCulture);
      }
    }
    
    internal static string DocNotFound {
      get {
        return ResourceManager.GetString("DocNotFound", resourceCulture);
      }
    }
    
    internal static string DocumentReadonly {
      get {
        return ResourceManager.GetString("DocumentReadonly", resourceCulture);
      }
    }
    
    internal static string UnknownDocumentType {
      get {
        return ResourceManager.GetString("UnknownDocumentType", resourceCulture);
      }
    }
    
    internal static string RequestSent {
      get {
        return ResourceManager.GetString("RequestSent", resourceCulture);
      }
    }
    
    internal static string NewArtDefaultName {
      get {
        return ResourceManager.GetString("NewArtDefaultName", resourceCulture);
      }
    }
    
    internal static string NewPackDefaultName {
      get {
        return ResourceManager.GetString("NewPackDefaultName", resourceCulture);
      }
    }
    
    internal static string RequiredFieldsMissing {
      get {
        return ResourceManager.GetString("RequiredFieldsMissing", resourceCulture);
      }
    }
    
    internal static string FieldDocNumber {
      get {
        return ResourceManager.GetString("FieldDocNumber", resourceCulture);
      }
    }
    
    internal static string FieldFirm {
      get {
        return ResourceManager.GetString("FieldFirm", resourceCulture);
      }
    }
    
    internal static string FieldWarehouse {
      get {
        return ResourceManager.GetString("FieldWarehouse", resourceCulture);
      }
    }
    
    internal static string FieldSupplier {
      get {
        return ResourceManager.GetString("FieldSupplier", resourceCulture);
      }
    }
    
    internal static string InvalidDocumentType {
      get {
        return ResourceManager.GetString("InvalidDocumentType", resourceCulture);
      }
    }
    
    internal static string InvalidDocumentState {
      get {
        return ResourceManager.GetString("InvalidDocumentState", resourceCulture);
      }
    }
  }
}
