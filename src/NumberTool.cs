/*
 * Does arithmetic on non-negative whole numbers held as decimal digit strings, and formats those
 * strings for display. AddOrReduceStrings picks addition, subtraction or multiplication from a
 * prefix on the second operand. Subtraction is clamped at zero, and multiplication is repeated
 * calls back into the addition path. Results lose their leading zeros, and zero comes back as "0".
 * NumFormat shortens long digit strings with Chinese magnitude units, Format wraps string.Format,
 * and IsCanBuy compares the stored coin string against a price.
 */
using System.Linq;
using UnityEngine;

public static class NumberTool
{
    /// <summary>
    /// The type argument is always overwritten from num2's first character: '-' selects
    /// subtraction, '*' multiplication, anything else addition. Replace removes every such
    /// character, not only the leading one.
    /// </summary>
    public static string AddOrReduceStrings(string num1, string num2, int type=1)
    {

        if (num2.Substring(0,1) == "-")
        {
            type = 2;
            num2 = num2.Replace("-", "");
        }
        else if (num2.Substring(0, 1) == "*")
        {
            type = 3;
            num2 = num2.Replace("*", "");
        }
        else 
        {
            type = 1;
        }


        // Without leading zeros, the length comparisons below stand for magnitude; "0" becomes
        // empty and later pads back to zeros.
        num1 = num1.TrimStart(new char[] { '0' });
        num2 = num2.TrimStart(new char[] { '0' });

        // Subtraction never goes below zero: 12-345 returns "0" on length, and 123-130 returns "0"
        // at the second digit.
        if (type == 2)
        {
            if (num2.Length > num1.Length)
                return "0";
            if (num2.Length == num1.Length)
                for (int i = 0; i < num1.Length; i++)
                {
                    int c1 = int.Parse(num1.Substring(i, 1));
                    int c2 = int.Parse(num2.Substring(i, 1));
                    if (c1 < c2)
                        return "0";
                    if (c1 > c2)
                        break;
                }
        }
        else if (type == 3)
        {
            // Multiplying by zero, e.g. "*0" or "*000", trims to empty and returns "0" here.
            if (num2 == "")
                    return "0";
        }

        //处理进位
        int length = Mathf.Max(num1.Length, num2.Length) + 1;
        // The extra digit slot holds a final carry: 95+7 pads to "095" and "007", giving 2 carry
        // 1, 0 carry 1, then 1, so "102".
        int[] res = new int[length];
        num1 = num1.PadLeft(length, '0');
        num2 = num2.PadLeft(length, '0');

        bool carry = false;
        int k = 0;
        bool borrow = false;

        if (type == 1)
        {
            for (int i = length - 1; i >= 0; i--)
            {
                k = int.Parse(num1[i].ToString()) + int.Parse(num2[i].ToString());
                if (carry)
                {
                    k++;
                }
                // The last character of k is k mod 10, because k stays within 0..19.
                res[i] = int.Parse(k.ToString()[k.ToString().Length - 1].ToString());
                carry = k > 9 ? true : false;
            }
        }
        else if (type == 2)
        {
            for (int i = length - 1; i >= 0; i--)
            {
                int c1 = int.Parse(num1[i].ToString());
                int c2 = int.Parse(num2[i].ToString());
                if (borrow)
                {
                    c1--;
                }
                // A borrowed digit may reach -1, and 10 is added back: 100-1 pads to "0100" and
                // "0001" and yields 9, 9, 0, 0, so "99".
                if (c1.CompareTo(c2) < 0)
                {
                    k = c1 + 10 - c2;
                }
                else
                {
                    k = c1 - c2;
                }
                res[i] = int.Parse(k.ToString()[k.ToString().Length - 1].ToString());
                borrow = c1.CompareTo(c2) < 0 ? true : false;
            }
        }
        else if (type == 3)
        {
            string res1 = num1;
            // Adds num1 to itself num2-1 times: "12" with "*3" goes 12, 24, 36.
            for (int i = 1; i < int.Parse(num2); i++)
            {
                res1 = AddOrReduceStrings(res1,num1);
            }
            res1 = res1.TrimStart(new char[] { '0' });
            if (res1.Length == 0)
                res1 = "0";
            return res1;
        }
        string res2 = string.Empty;

        res.ToList().ForEach(r => 
        {
            res2 += r.ToString();
        });

        // Logs the type, both padded operands and the result before trimming.
        Debug.Log("{0}={1}={2}={3}".Format(type,num1,num2,res2));
        res2 = res2.TrimStart(new char[] { '0' });

        if (res2.Length == 0)
            res2 = "0";
        return res2;
    }
    /// <summary>
    /// Keeps three digits after the point, cut off rather than rounded: "1234" gives 1.234千 and
    /// "123456" gives 12.345万. Shorter strings are returned unchanged.
    /// </summary>
    public static string NumFormat(this string _num ,params object[] _values)
    {
        string _res = "";
        var _len = _num.Length;
        if(_len == 4)
        {
            _res = string.Format("{0}.{1}{2}{3}千", _num.ToString().Substring(0, _len - 3) ,_num.ToString().Substring(1, 1), _num.ToString().Substring(2, 1), _num.ToString().Substring(3, 1));
        }
        else if(_len > 4 && _len < 9)
        {
            _res = string.Format("{0}.{1}{2}{3}万", _num.ToString().Substring(0, _len - 4), _num.ToString().Substring(_len - 4, 1), _num.ToString().Substring(_len - 3, 1), _num.ToString().Substring(_len - 2, 1));
        }
        else if(_len >= 9 && _len < 13)
        {
            _res = string.Format("{0}.{1}{2}{3}亿", _num.ToString().Substring(0,_len - 8), _num.ToString().Substring(_len - 8, 1), _num.ToString().Substring(_len - 7, 1), _num.ToString().Substring(_len - 6, 1));
        }
        else if(_len >= 13)
        {
            _res = string.Format("{0}.{1}{2}{3}兆", _num.ToString().Substring(0,_len - 12), _num.ToString().Substring(_len - 12, 1), _num.ToString().Substring(_len - 11, 1), _num.ToString().Substring(_len - 10, 1));
        }
        else
        {
            _res = _num;
        }
        return _res;
    }
    public static string Format(this string _num, params object[] _values)
    {
        return string.Format(_num, _values);
    }
    /// <summary>
    /// Returns true when the player's coins are at least the price, equal amounts included. Both
    /// strings must be without leading zeros, because length is compared first.
    /// </summary>
    public static bool IsCanBuy(string num)
    {
        // Strings compare by length first, so 1000 coins beat a price of 999.
        string myCoin = DataInst<UserInfo>.Inst.myCoin("");
        string price = num;
        if (myCoin.Length > price.Length)
        {
            return true;
        }
        else if (myCoin.Length == price.Length)
        {
            // The first digit that differs, from the left, decides; identical strings reach the
            // final true.
            for (int i = 0; i < price.Length; i++)
            {
                int p = int.Parse(price.Substring(i, 1));
                int m = int.Parse(myCoin.Substring(i, 1));
                if (p < m)
                {
                    return true;
                }
                else if (p > m)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }
}
