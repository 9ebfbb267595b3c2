/// <summary>
/// A template that gives its key of type K and can initialise itself.
/// </summary>
public interface ITemplate<K>
{
    K GetKey();
    void Init();
}
