/*
 * ScriptableObject asset, made from the editor's Create menu, that keeps five separately filled
 * arrays pairing a denomination value with a chip sprite, one array per named set.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "ChipSpriteMapping",
    menuName = "App/UserChipsComponent/ChipSpriteMapping",
    order = 1)]
public class ChipSpriteMapping : ScriptableObject
{
    [System.Serializable]
    public class DenominationSprite
    {
        public double Denomination;
        public Sprite ChipSprite;
    }

    public DenominationSprite[] denominationSpritesClassic;
    public DenominationSprite[] denominationSpritesEdge;
    public DenominationSprite[] denominationSpritesPrime;
    public DenominationSprite[] denominationSpritesGalaxy;
    public DenominationSprite[] denominationSpritesUltra;
}
