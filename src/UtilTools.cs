using System.Globalization;
using UnityEngine;

public class UtilTools
{
    public static int IntParse(string str, int defaultValue = 0)
    {
        int result;
        return int.TryParse(str, out result) ? result : defaultValue;
    }

    public static float FloatParse(string str, float defaultValue = 0f)
    {
        float result;
        return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public static long LongParse(string str, long defaultValue)
    {
        long result;
        return long.TryParse(str, out result) ? result : defaultValue;
    }

    public static Vector3 ParseVector3(string str)
    {
        string[] arr = str.Split(',');
        return new Vector3(FloatParse(arr[0]), arr.Length > 1 ? FloatParse(arr[1]) : 0f, arr.Length > 2 ? FloatParse(arr[2]) : 0f);
    }

    public static string StringBuilder(params object[] args)
    {
        return string.Concat(args);
    }

    public static string TimeFormatWithoutHour(int seconds)
    {
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }
}
