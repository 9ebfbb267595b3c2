using System.Collections.Generic;

public class CacheObjects
{
    private static Dictionary<string, object> foreverCache = new Dictionary<string, object>();

    public static void PushForeverCache(string name, object obj)
    {
        foreverCache[name] = obj;
    }
}
