namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Налоговая группа товара, по которой принтер выбирает свою ставку (IFiscalPrinter.Taxes).
	/// </summary>
	public enum TaxGrp
	{
		/// <summary>Группа не задана.</summary>
		Null,
		TaxGrp1,
		TaxGrp2,
		TaxGrp3,
		TaxGrp4,
		TaxGrp5,
		WithoutNDS,
		TaxNone,
		Zero,
		VAT0,
		VAT10,
		Tax10,
		VAT18,
		VAT20,
		Tax20,
		Tax25
	}
}
