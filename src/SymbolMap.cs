/*
 * Stores a serialized sprite list as an asset and looks up a sprite by 1-based digit.
 */
using System.Collections.Generic;
using UnityEngine;

public class SymbolMap : ScriptableObject
{
    [SerializeField]
    private List<Sprite> sprites = new List<Sprite>();

    public List<Sprite> Sprites
    {
        get
        {
            return sprites;
        }
    }

    public Sprite GetSprite(int digit)
    {
        // Digits below 1 or above the list size, zero included, return null instead of throwing.
        if (digit > sprites.Count || digit <= 0)
        {
            return null;
        }

        return sprites[digit - 1];
    }
}
