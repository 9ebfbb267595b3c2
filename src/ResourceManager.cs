/*
 * Loads assets synchronously from Resources and hands each one to a callback at once. When nothing
 * loads at a path, or the asset is not a GameObject, the callback is never called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResourceManager
{
    public static void LoadGameObject(string path, Action<GameObject> callback)
    {
        GameObject obj = Resources.Load(path) as GameObject;
        if (obj != null)
        {
            callback(obj);
        }
    }

    public static void LoadRes(string path, Action<object[]> callback)
    {
        object obj = Resources.Load(path);
        if (obj != null)
        {
            callback(new object[] { obj });
        }
    }
}
