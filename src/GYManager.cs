/*
 * Maps a company name string to a CompanyName value and loads per-company text assets from
 * Resources.
 */
using UnityEngine;

/// <summary>
/// 公司
/// </summary>
public static class GYManager
{
    /// <summary>
    /// 获取公司枚举
    /// </summary>
    public static CompanyName GetName(string companyName)
    {
        // Tests substrings in this order and returns the first match, so a name containing two
        // keys gets the earlier one. A name that matches none gives None, and a null name throws
        // NullReferenceException from Contains.
        if (companyName.Contains("璀璨互联"))
        {
            return CompanyName.cchl;
        }
        else if (companyName.Contains("璀璨时空"))
        {
            return CompanyName.ccsk;
        }
        else if (companyName.Contains("瀚索软件"))
        {
            return CompanyName.hs;
        }
        else if (companyName.Contains("金凤凰"))
        {
            return CompanyName.jfh;
        }
        else if (companyName.Contains("灵运通"))
        {
            return CompanyName.lyt;
        }
        else if (companyName.Contains("赛诺斯"))
        {
            return CompanyName.sns;
        }
        else if (companyName.Contains("塞卓联合"))
        {
            return CompanyName.szlh;
        }
        else if (companyName.Contains("跃乐游"))
        {
            return CompanyName.yly;
        }
        else if (companyName.Contains("指尖灵动"))
        {
            return CompanyName.zjld;
        }
        else if (companyName.Contains("掌娱互联"))
        {
            return CompanyName.zyhl;
        }
        else if (companyName.Contains("指娱天地"))
        {
            return CompanyName.zytd;
        }
        else
        {
            return CompanyName.None;
        }
    }

    /// <summary>
    /// 加载公司信息
    /// </summary>
    public static string LoadInfo(string companyName ,string fileName)
    {
        // Builds a Resources path such as "raw/c/f" for company "c" and file "f". Resources.Load
        // returns null when no TextAsset is there, and .text then throws.
        var path ="raw/" +  companyName + "/" + fileName;
        return Resources.Load<TextAsset>(path).text;
    }
}
