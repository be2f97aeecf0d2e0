namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   /// <summary>
   /// Задаём параметры которые добавляються в корзину
   /// </summary>
   public class SetArtGroupParamsResult : BaseResult
   {
   }
}
