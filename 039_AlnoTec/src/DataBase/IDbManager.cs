/*
 * Reads and stores a single persisted counter number.
 */
namespace AlnoTec.DataBase
{
    public interface IDbManager
    {
        int GetCounterNumber();
        void SetCounterNumber(int number);
    }
}
