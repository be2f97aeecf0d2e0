namespace QuaneRen.MP2003.Documents.Gateways
{
  using System.Reflection;

  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class CultureStrings {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal CultureStrings() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.Documents.Gateways.CultureStrings", typeof(CultureStrings).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }

    internal static string CompanyGrpNotFound {
      get {
        return ResourceManager.GetString("CompanyGrpNotFound", resourceCulture);
      }
    }
    
    internal static string DocNotFound {
      get {
        return ResourceManager.GetString("DocNotFound", resourceCulture);
      }
    }
    
    internal static string ErrLoadMerge {
      get {
        return ResourceManager.GetString("ErrLoadMerge", resourceCulture);
      }
    }
    
    internal static string UserNotFound {
      get {
        return ResourceManager.GetString("UserNotFound", resourceCulture);
      }
    }
  }
}
