/*
 * Eight numbered data kinds, zero through seven, including two decimal precisions.
 */
namespace ScoPlugin.Common.BaseTypes.Enums
{
   public enum DataType
   {
      Int = 0,
      Text = 1,
      Decimal2 = 2,
      Decimal3 = 3,
      Selected = 4,
      Date = 5,
      Time = 6,
      DateTime = 7
   }
}
