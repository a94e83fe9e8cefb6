/*
 * Both methods have no effect: SendInfoThatAppExist does nothing and CheckThatAppExist always
 * returns false.
 */
using UnityEngine;

public class PMPasteboard
{
    public static void SendInfoThatAppExist(string appid)
    {
    }

    public static bool CheckThatAppExist(string appid)
    {
        return false;
    }
};
