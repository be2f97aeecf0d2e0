/*
 * Carries an error code and description, plus a flag for card confiscation.
 */
namespace AlnoTec.BaseTypes
{
    public class Error
    {
        public int ErrorCode
        {
            get; set;
        }
        public string ErrorDescription
        {
            get; set;
        }

        public bool IsConfiscationCard { get; set; }
    }
}
