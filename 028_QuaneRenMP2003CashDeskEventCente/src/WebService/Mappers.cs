/*
 * Copies cash-desk domain objects into the flat DTOs sent to the remote administration service.
 * Money values are unwrapped to decimal through DecimalAmount, and the receipt type and item count
 * become strings. A receipt is mapped together with each of its lines through ReceiptItemMapper.
 * Every call builds a new DTO, and nothing is cached or shared between calls.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace QuaneRen.CashDesk.WebService.Environment.Mapping
{
    public static class ArticleMapper
    {
        public static ArticleDto GetDto(Article article)
        {
            ArticleDto dto = new ArticleDto();
            dto.ArticleId = article.ArticleId;
            dto.ArtCode = article.ArtCode;
            dto.Name = article.ArticleName;
            dto.GroupId = article.GroupId;
            // Without a pack, PackId stays 0 and Barcode stays null.
            if (article.Pack != null)
            {
                dto.PackId = article.Pack.PackId;
                dto.Barcode = article.Pack.Barcode;
            }
            dto.PriceLevelId = article.PriceLevelId;
            dto.Price = article.Price.DecimalAmount;
            return dto;
        }
    }

    public static class ReceiptItemMapper
    {
        public static ReceiptItemDto GetDto(Receipt.ReceiptItem item)
        {
            ReceiptItemDto dto = new ReceiptItemDto();
            dto.ArtCode = item.ArticleCode;
            dto.Name = item.ArticleName;
            // The count is sent as the text its own ToString produces, so the format depends on
            // the count's type.
            dto.Count = item.Count.ToString();
            dto.Price = item.Price.DecimalAmount;
            dto.Discount = item.TotalDiscountSum.DecimalAmount;
            dto.Cost = item.TotalCost.DecimalAmount;
            dto.IsCancel = item.IsCancel;
            return dto;
        }
    }

    public static class ReceiptMapper
    {
        public static ReceiptDto GetDto(Receipt receipt)
        {
            ReceiptDto dto = new ReceiptDto();
            dto.SystemNumber = receipt.SystemNumber;
            dto.CashDeskId = receipt.CurrentCashDeskId;
            dto.Type = receipt.Type.ToString();
            dto.Sum = receipt.ReceiptSum.DecimalAmount;
            dto.SumWithoutDiscount = receipt.ReceiptSumWithoutDiscount.DecimalAmount;
            dto.PaymentSum = receipt.PaymentSum.DecimalAmount;
            dto.IsClosed = receipt.IsClosed;
            dto.IsCanceled = receipt.IsCanceled;
            dto.FiscalNumber = receipt.FiscalNumber;
            // Lines keep the receipt's own order, and cancelled lines are included, marked by
            // IsCancel.
            foreach (Receipt.ReceiptItem item in receipt.ReceiptItems)
            {
                dto.Items.Add(ReceiptItemMapper.GetDto(item));
            }
            return dto;
        }
    }

    public static class FormExtDataMapper
    {
        public static FormExtDataDto GetDto(Dictionary<int, string> formExtData)
        {
            FormExtDataDto dto = new FormExtDataDto();
            // Pairs are copied unchanged in the dictionary's enumeration order. An empty
            // dictionary gives an empty list, and a null one throws in the foreach.
            foreach (KeyValuePair<int, string> pair in formExtData)
            {
                dto.Values.Add(pair);
            }
            return dto;
        }
    }
}
