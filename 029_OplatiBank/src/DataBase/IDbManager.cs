/*
 * Contract for reading and writing the token, order number and shift strings.
 */
namespace OplatiBank.DataBase
{
    public interface IDbManager
    {
        string Token { get; set; }

        string OrderNumber { get; set; }

        void DeleteOrderNumber();

        string Shift { get; set; }
    }
}
