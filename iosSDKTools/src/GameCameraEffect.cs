/*
 * Static flags track map loading and entry, plus a shake timer: Shake sets 0.3 seconds and each
 * Update of an active instance counts it down by the frame time.
 */
using UnityEngine;

/// <summary>
/// 游戏镜头效果：组件开着时界面变灰(死亡)；地图加载、进入地图和震动的状态
/// </summary>
public class GameCameraEffect : MonoBehaviour
{
    public static bool mInstantiateNow;     //立即加载地图资源
    public static bool mInMap;              //已进入地图
    public static float mShakeTime;         //剩余的震动时间
    public const float SHAKE_TIME = 0.3f;

    public static void StartInstantiate()
    {
        mInstantiateNow = true;
    }

    public static void InMap()
    {
        mInstantiateNow = false;
        mInMap = true;
    }

    public static void Shake()
    {
        mShakeTime = SHAKE_TIME;
    }

    void Update()
    {
        if (mShakeTime > 0f)
        {
            // The timer can end slightly below zero; only whether it is above zero matters here.
            mShakeTime -= Time.deltaTime;
        }
    }
}
