/*
 * Loads a UI sprite atlas from Resources on the first request for its atlas type and keeps it in a
 * static cache. Each sprite looked up by name is also cached under that atlas, so later requests
 * return the stored Sprite.
 */
using UnityEngine;
using UnityEngine.U2D;
using System.Collections.Generic;

public class UGUIAtlas
{
    public enum AtlasType
    {
        Game,
        NationalFlag,
        Level
    }

    public class SpriteAtlasInfo
    {
        public SpriteAtlas spriteAtlas;
        public Dictionary<string, Sprite> sprites;
    }

    private static Dictionary<AtlasType, SpriteAtlasInfo> atlas = new Dictionary<AtlasType, SpriteAtlasInfo>();

    public static Sprite GetSprite(AtlasType type, string name)
    {
        SpriteAtlasInfo spriteAtlasInfo = null;
        if (atlas.ContainsKey(type))
        {
            spriteAtlasInfo = atlas[type];
        }
        else
        {
            spriteAtlasInfo = new SpriteAtlasInfo();
            atlas[type] = spriteAtlasInfo;
            // For example, AtlasType.Level loads the path "UI/Level".
            spriteAtlasInfo.spriteAtlas = Resources.Load<SpriteAtlas>("UI/" + type.ToString());
            spriteAtlasInfo.sprites= new Dictionary<string, Sprite>();
        }

        if (!spriteAtlasInfo.sprites.ContainsKey(name))
        {
            // A null result is cached too, so a missing name is not searched for again.
            spriteAtlasInfo.sprites[name] = spriteAtlasInfo.spriteAtlas.GetSprite(name);
        }
        return spriteAtlasInfo.sprites[name];
    }
}
