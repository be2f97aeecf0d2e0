/*
 * Card data carried as plain strings, with the media link inherited from MediaDto.
 */
namespace ServerAndroidScannerService.Dtos
{
    public class CardDto : MediaDto
	{
		public string Name;
		public string Barcode;
		public string Group;
		public string Bonus;
		public string Discount;
		public string LoyaltyBonusSum;
		public string LoyaltySum;
	}
}
