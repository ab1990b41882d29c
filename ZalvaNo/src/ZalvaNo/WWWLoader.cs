/*
 * Declares LoadCallback, taking a returned value and an extra caller-supplied parameter, both
 * untyped.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using ZalvaNo;

namespace ZalvaNo
{
    public delegate void LoadCallback(object retValue, object param);
}
