using UnityEngine;

public static class ExtensionMethods
{
    private static Transform FindInChildren(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindInChildren(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static GameObject FindChild(this GameObject go, string name, GameObject root = null)
    {
        Transform found = FindInChildren((root != null ? root : go).transform, name);
        return found != null ? found.gameObject : null;
    }

    public static T FindChild<T>(this GameObject go, string name) where T : Component
    {
        return go.transform.FindChild<T>(name);
    }

    public static T FindChild<T>(this GameObject go, GameObject root, string name) where T : Component
    {
        return root.transform.FindChild<T>(name);
    }

    public static T FindChild<T>(this Transform transform, string name) where T : Component
    {
        Transform found = FindInChildren(transform, name);
        return found != null ? found.GetComponent<T>() : null;
    }

    public static GameObject FindRecursively(this GameObject go, string name, bool isPath)
    {
        Transform found = isPath ? go.transform.Find(name) : FindInChildren(go.transform, name);
        return found != null ? found.gameObject : null;
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    public static void AttachTo(this Transform transform, Transform parent, bool resetLocal = true)
    {
        transform.SetParent(parent, false);
        if (resetLocal)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }

    public static int IntParse(this string str)
    {
        return UtilTools.IntParse(str);
    }

    public static float FloatParse(this string str)
    {
        return UtilTools.FloatParse(str);
    }
}
