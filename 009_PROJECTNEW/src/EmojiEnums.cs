/// <summary>
/// Pairs sprites with integer ids or categories in serializable structs, and lists emoji and
/// throwable categories as enums. [System.Serializable] lets Unity save the structs' public fields
/// in inspector-edited data.
/// </summary>
[System.Serializable]
public struct EmojiVisualData
{
    public UnityEngine.Sprite ThumbnailSprite;
    public int Id;
}

public enum EmojiCategory
{
    Fox,
    Penguin,
    Shark,
    Donkey,
    Skull,
    Chips,
    Recents,
    Dogs,
    Pepe
}

[System.Serializable]
public struct EmojiStruct 
{ 
    public EmojiCategory EmojiCategory; 
    public UnityEngine.Sprite CategorySprite;   
    public EmojiVisualsSO EmojiVisualsSO; 
}

[System.Serializable]
public struct ThrowableStruct
{
    public int Id;
    public UnityEngine.Sprite ThrowableSprite;
}
public enum ThrowableCategory
{
    Recents,
    WaterGun,
    Football,
    GoodLuck,
    Banana
}

[System.Serializable]
public struct ThrowableCategoryStruct
{
    public ThrowableCategory Category;
    public UnityEngine.Sprite CategorySprite;
}
