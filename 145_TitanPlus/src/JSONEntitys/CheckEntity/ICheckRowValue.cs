namespace TitanPlus.JSONEntitys.CheckEntity
{
    /// <summary>
    /// Значение записи чека (S, D, P, IO, C ...), которое отдаёт CheckRow.Value
    /// </summary>
    public interface ICheckRowValue
    {
    }
}
