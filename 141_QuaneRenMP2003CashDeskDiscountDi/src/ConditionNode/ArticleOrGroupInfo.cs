/*
 * Plain holder of a numeric code and a name, with a flag that tells a group from a single article;
 * IsGroupStr turns the flag into one of two fixed Russian labels.
 */
namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleOrGroupInfo
    {
        public ArticleOrGroupInfo(int code, string artName, bool isGroup)
        {
            Code = code;
            ArtName = artName;
            IsGroup = isGroup;
        }

        public int Code { get; set; }
        public string ArtName { get; set; }
        public bool IsGroup { get; set; }

        public string IsGroupStr
        {
            get
            {
                return IsGroup ? "Группа" : "Товар";
            }
        }
    }
}
