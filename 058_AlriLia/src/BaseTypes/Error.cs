namespace AlriLia.BaseTypes
{
    /// <summary>
    /// Информация об ошибке
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        public int ErrorCode { get; set; }
        /// <summary>
        /// Описание ошибки
        /// </summary>
        public string ErrorDescription { get; set; }
        /// <summary>
        /// Изъять карту
        /// </summary>
        public bool IsConfiscationCard { get; set; }
    }
}
