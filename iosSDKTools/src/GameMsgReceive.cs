/*
 * Registers its object as Global.mGameReceive on Awake and turns UI messages into client calls.
 */
using UnityEngine;
using InterSource;

/// <summary>
/// 接收界面发给游戏的消息（Global.mGameReceive 上的组件）
/// </summary>
public class GameMsgReceive : MonoBehaviour
{
    //地图像素到世界坐标的比例
    public static float GameScale = 0.01f;

    public GameObject Buff;     //飘字

    void Awake()
    {
        Global.mGameReceive = gameObject;
    }

    public void uiTogame(object obj)
    {
        // obj must be a Msgparam or the cast throws; only msgType 0 is handled and other values
        // are ignored.
        Msgparam msg = (Msgparam)obj;
        switch (msg.msgType)
        {
            case 0://创建角色，param 为角色名
                Global.mInterClient.CreateCharacter((string)msg.param);
                break;
        }
    }
}
