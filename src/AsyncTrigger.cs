public class AsyncTrigger
{
    public static bool IsTargetValid(object target)
    {
        UnityEngine.Object obj = target as UnityEngine.Object;
        return ReferenceEquals(obj, null) || obj != null;
    }
}
