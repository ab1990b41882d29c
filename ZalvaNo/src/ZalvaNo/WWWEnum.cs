/*
 * Lists five named kinds, BYTES through TEXTURE, numbered upward from zero.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

namespace ZalvaNo{
    public enum WWWEnum
    {
        BYTES = 0,
        TEXT ,
        ASSETBUNDLE ,
        MAIN_ASSET,
        TEXTURE
    }
}
