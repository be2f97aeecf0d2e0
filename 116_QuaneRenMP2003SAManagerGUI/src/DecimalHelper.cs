/*
 * Formats a decimal in the current culture and strips trailing fractional zeros, dropping the
 * separator as well if nothing follows it: 12.500 gives 12.5, 3.000 gives 3, and 100 stays 100.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace QuaneRen.MP2003.SAManager.GUI{
    public class DecimalHelper{
        public static string TrimDecimal(decimal val){
            string value = val.ToString();
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (value.IndexOf(decimalSeparator) == -1){
				return value;	
			}
            value = value.TrimEnd(new char[] { '0' });
            if (value.EndsWith(decimalSeparator)){
				return value.Substring(0, value.Length - 1);
			}
			return value;
        }
    }
}
