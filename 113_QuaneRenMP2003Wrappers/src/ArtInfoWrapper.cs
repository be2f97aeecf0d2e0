namespace QuaneRen.MP2003.Wrappers
{
    /// <summary>
    /// Обертка для ArtInfo
    /// </summary>
    public class ArtInfoWrapper
    {
        /// <summary>
        /// Unset codes stay at -1 and the name at an empty string. An instance built with the
        /// parameterless constructor keeps these markers.
        /// </summary>
        public int ArtCode { get; internal set; } = -1;
        public int PackId { get; internal set; } = -1;
        public string ArticleName { get; internal set; } = "";
        public int GrpId { get; internal set; } = -1;

        /// <summary>
        /// Properties can be set only from within this assembly.
        /// </summary>
        public ArtInfoWrapper() { }

        /// <summary>
        /// Конструктор обертки
        /// </summary>
        /// <param name="artCode">Код товара</param>
        /// <param name="artName">Наименование товара</param>
        /// <param name="grpId">Идентификатор группы</param>
        /// <param name="packId">Идентификатор упаковки</param>
        public ArtInfoWrapper(int artCode, string artName, int grpId, int packId)
        {
            ArtCode = artCode;
            ArticleName = artName;
            GrpId = grpId;
            PackId = packId;
        }
    }
}
