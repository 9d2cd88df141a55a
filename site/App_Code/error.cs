using System;
using System.Text.RegularExpressions;

/// <summary>
/// 参数检查：页面把地址栏里的值拼进 SQL 之前先用它判断
/// </summary>
public class error
{
    //只由数字 0-9 组成时返回 true
    public static bool shuzi(string str)
    {
        return Regex.IsMatch(str, "^[0-9]+\\z");
    }
}
