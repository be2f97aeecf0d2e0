/*
 * Escapes text so it can be placed inside a quoted LIKE pattern in a DataView filter expression.
 */
using System.Text;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality
{
    public static class FilterDataView
    {
        public static string EscapeLikeValue(string valueWithoutWildcards)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < valueWithoutWildcards.Length; i++)
            {
                char c = valueWithoutWildcards[i];
                // Wildcards and brackets are wrapped in brackets so they match literally, and a
                // single quote is doubled: 50%'s becomes 50[%]''s.
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append("[").Append(c).Append("]");
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
