/*
 * Builds a name-to-sprite lookup from the serialized sprite atlases when the object starts, so
 * callers can fetch sprites by name through GetSprite. Keys are the sprite names with the clone
 * suffix removed, and a sprite from a later atlas replaces an earlier one of the same name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class AtlasManager : MonoSingleton<AtlasManager>
{

    [SerializeField]
    private SpriteAtlas[] atlas;

    /// <summary>
    /// Keyed by sprite name without the "(Clone)" suffix; LoadAtlas fills it, and LoadSprite adds
    /// entries only for names not yet present.
    /// </summary>
    private Dictionary<string, Sprite> _dics = new Dictionary<string, Sprite>();

    // Start is called before the first frame update
    void Start()
    {
        LoadAtlas();
    }

    public void LoadAtlas()
    {
        foreach (SpriteAtlas item in atlas)
        {
            Sprite[] sprites = new Sprite[item.spriteCount];
            item.GetSprites(sprites);
            foreach (Sprite sprite in sprites)
            {
                // Removing the clone suffix makes the keys match plain sprite names, so GetSprite
                // callers can use the name as authored.
                sprite.name = sprite.name.Replace("(Clone)", string.Empty);
                // A duplicate name overwrites the earlier entry, so the last atlas in the array
                // wins.
                if (_dics.ContainsKey(sprite.name))
                {
                    _dics[sprite.name] = sprite;
                }
                else
                {
                    _dics.Add(sprite.name, sprite);
                }
            }
        }
    }

    private void LoadSprite()
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/Heros");
        foreach (var item in sprites)
        {
            if (!_dics.ContainsKey(item.name))
            {
                _dics.Add(item.name, item);
            }
        }
    }

    public Sprite GetSprite(string name)
    {
        // An unknown name returns null rather than throwing.
        return _dics.ContainsKey(name) ? _dics[name] : null;
    }
}
