/// <summary>
/// C#单例模式基类
/// </summary>
public abstract class Singleton<T> where T:class, new() {
    protected Singleton() { }

    /// <summary>
    /// The nested class's static initializer builds the single T once. T only needs a public
    /// parameterless constructor.
    /// </summary>
    public static T GetSingleton {
        get {
            return SingleNested._instance;
        }
    }

    private class SingleNested {
        public SingleNested() { }

        internal static readonly T _instance = new T();
    }
}
