/*
 * Static helpers: a coroutine that sets the shared today date from a remote time service with the
 * local clock as fallback, calendar-date comparison, image recolouring, conversion between
 * DateTime and seconds since 1970, and an uppercase hex MD5 of a UTF-8 string.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Utils
{
    static string timeUrl = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    /// <summary>
    /// Holds the local time from class load until Init finishes; SignLayer reads it for the daily
    /// check.
    /// </summary>
    public static DateTime today = DateTime.Now;

    public static IEnumerator Init()
    {
        WWW www = new WWW(timeUrl);
        yield return www;

        if (www.error == null)
        {
            // The reply is parsed with Convert.ToDateTime, so text that isn't a date throws here.
            today = Convert.ToDateTime(www.text);
        }
        else
        {
            today = DateTime.Now;
        }
        Debug.Log("Utiles Init");
    }

    public static bool DateEqual(DateTime t1, DateTime t2)
    {
        // Time of day and DateTimeKind are ignored.
        return t1.Year == t2.Year && t1.Month == t2.Month && t1.Day == t2.Day;
    }
    public static void SetObjColor(GameObject obj, Color color)
    {
        // Without includeInactive, only active Images on obj and its children are recoloured.
        Image[] images = obj.GetComponentsInChildren<Image>();

        foreach (var item in images)
        {
            item.color = color;
        }
    }

    public static void SetSelfColor(GameObject obj, Color color)
    {
        obj.GetComponent<Image>().color = color;
    }

    #region 时间处理
    /// <summary>
    /// 转为秒
    /// </summary>
    /// <param name="timeTemp"></param>
    /// <returns></returns>
    public static ulong DateTimeToSeconds(DateTime timeTemp)
    {
        ulong dtVal = 0;
        try
        {
            DateTime date_1970 = new DateTime(1970, 1, 1);
            // Ticks are compared regardless of DateTimeKind and the cast truncates: 00:01:40.9 on
            // 1 January 1970 gives 100; any exception is logged and 0 is returned.
            TimeSpan span = new TimeSpan(timeTemp.Ticks - date_1970.Ticks);
            dtVal = (ulong)span.TotalSeconds;
        }
        catch (Exception ex)
        {
            Debug.Log("时间转换成秒数-Exception:" + ex);
        }
        return dtVal;
    }

    public static DateTime SecondsToDateTime(ulong dtVal)
    {
        DateTime date_1970 = new DateTime(1970, 1, 1);
        // Inverse of DateTimeToSeconds; the result has an unspecified DateTimeKind.
        date_1970 = date_1970.AddSeconds(dtVal);
        return date_1970;
    }

    #endregion

    #region 用MD5加密字符串
    public static string GetMD5(string str)
    {
        //得到数据  
        MD5 md5 = MD5.Create();//实例化一个md5对像 
                               // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        return GetbyteToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).ToUpper();
    }

    //将字节类型的数据转换为字符串类型的数据  
    private static string GetbyteToString(byte[] data)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, 0x0A as 0a, which GetMD5 then
            // uppercases, giving 32 characters.
            sb.Append(data[i].ToString("x2"));
        }
        return sb.ToString();
    }

    #endregion
}
