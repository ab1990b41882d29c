/*
 * Assigns the "afmenu" UI atlas to every non-null sprite in the inspector list, either from Start
 * or, if called first, from init.
 */
using UnityEngine;
using System.Collections.Generic;

public class PublicAtlaSet : MonoBehaviour
{
    private bool initialized = false;

    public List<UISprite> sprites = new List<UISprite>();

    void Start()
    {
        // Once init has run, Start skips the assignment so that it is not done twice.
        if (initialized) return;
        for (int i = 0; i < sprites.Count; ++i)
        {
            UISprite obj = sprites[i];
            if (obj != null)
            {
                obj.atlas = GetHotUpdateAssets.GetUiAtlas("afmenu", "AfMenu.prefab");
            }
        }
    }

    public void init()
    {
        initialized = true;
        for (int i = 0; i < sprites.Count; ++i)
        {
            UISprite obj = sprites[i];
            if (obj != null)
            {
                obj.atlas = GetHotUpdateAssets.GetUiAtlas("afmenu", "AfMenu.prefab");
            }
        }
    }
}
