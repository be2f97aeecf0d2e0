/*
 * Product name, price and image data, plus a QR variant that copies a product and checks its
 * price.
 */
namespace ServerAndroidScannerService.Dtos
{
    public class ProductDto : MediaDto
	{
		public string Name;
		public decimal Price;
		public byte[] ImageData;
	}

    public class ProductQrDto : ProductDto
    {
        public bool IsPricesMatched;

        public ProductQrDto(ProductDto product, decimal priceQr)
        {
            Name = product.Name;
            Price = product.Price;
            MediaUrl = product.MediaUrl;
            ImageData = product.ImageData;
            // Decimal equality ignores scale, so a QR price of 10.0 matches a stored 10.00.
            IsPricesMatched = priceQr == product.Price;
        }
    }
}
