/// <summary>
/// Holds a top-part description as either a localisation key with optional format arguments or a
/// literal string, and IsKey tells which of the two is meaningful. Keys come through Localised or
/// through an implicit conversion with null Args, and strings come through an implicit conversion.
/// IsEmpty is true for the EmptyHolder key or for a null or empty string, so a default instance is
/// empty.
/// </summary>
public readonly struct SpecsDescription
{
    private readonly AppStringKey _key;
    private readonly string _text;
    private readonly object[] _args;
    private readonly bool _isKey;

    private SpecsDescription(AppStringKey key, object[] args)
    {
        _key = key;
        _text = null;
        _args = args;
        _isKey = true;
    }

    private SpecsDescription(string text)
    {
        _key = default;
        _text = text;
        _args = null;
        _isKey = false;
    }

    public bool IsKey => _isKey;

    public AppStringKey Key => _key;

    public string Text => _text;

    public object[] Args => _args;

    public bool IsEmpty => _isKey ? _key == AppStringKey.EmptyHolder : string.IsNullOrEmpty(_text);

    public static SpecsDescription Localised(AppStringKey key, params object[] args)
    {
        return new SpecsDescription(key, args);
    }

    public static implicit operator SpecsDescription(AppStringKey key)
    {
        return new SpecsDescription(key, null);
    }

    public static implicit operator SpecsDescription(string text)
    {
        return new SpecsDescription(text);
    }
}
