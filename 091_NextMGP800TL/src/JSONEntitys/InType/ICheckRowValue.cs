namespace NextMGP800TL.JSONEntitys.InType
{
    /// <summary>
    /// Значение строки чека (S, D, P, IO, C ...), которое отдаёт CheckRow.Value
    /// </summary>
    public interface ICheckRowValue
    {
    }
}
