namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Информация о пакете
   /// </summary>
   public class PackageInfo : BaseArtInfo
   {
   }

}
