/// <summary>
/// Holds a value of any type next to a public isInited flag, which callers set and check
/// themselves.
/// </summary>
public class LazyLoadProperty<T> {
  public T value;
  public bool isInited;
}
