public class PoolManagerUtils
{
    public static void Init()
    {
    }
}
