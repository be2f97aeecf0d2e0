namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Ключи строк заявки (RequestItem.RequestKey) на создание карточки клиента.
	/// </summary>
	public enum RequestField
	{
		ClientId = 1,
		DiscountType,
		DiscountCard,
		DiscountGroup,
		DiscountKind,
		DiscountAmount,
		ClientFullName,
		ClientBirthday,
		ClientEMail,
		ClientMobilePhone
	}
}
