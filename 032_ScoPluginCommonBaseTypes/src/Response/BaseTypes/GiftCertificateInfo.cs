namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
    /// <summary>
    /// All values are strings; any parsing of dates or amounts is up to the reader.
    /// </summary>
    public class GiftCertificateInfo
    {
		/// <summary>
		/// Дата действия
		/// </summary>
		public string ExpDate { get; set; }

		/// <summary>
		/// Номинал
		/// </summary>
		public string Nominal { get; set; }

		/// <summary>
		/// Статус
		/// </summary>
		public string Balance { get; set; }
	}
}
