using UnityEngine;
using ZalvaNo;

/// <summary>
/// Every frame, checks the left, right and middle mouse buttons and sends one message for each
/// button state that is active.
/// </summary>
public class MouseEventDispatch : MonoBehaviour
{

    /// <summary>
    /// 按下
    /// </summary>
    public const int TYPE_LEFT_DOWN = 10;

    /// <summary>
    /// 抬起
    /// </summary>
    public const int TYPE_LEFT_UP = TYPE_LEFT_DOWN + 1;

    /// <summary>
    /// 按住不动
    /// </summary>
    public const int TYPE_LEFT_PRESS = TYPE_LEFT_UP + 1;



    /// <summary>
    /// 按下
    /// </summary>
    public const int TYPE_RIGHT_DOWN = 20;

    /// <summary>
    /// 抬起
    /// </summary>
    public const int TYPE_RIGHT_UP = TYPE_RIGHT_DOWN + 1;

    /// <summary>
    /// 按住不动
    /// </summary>
    public const int TYPE_RIGHT_PRESS = TYPE_RIGHT_UP + 1;



    /// <summary>
    /// 按下
    /// </summary>
    public const int TYPE_MIDDLE_DOWN = 30;

    /// <summary>
    /// 抬起
    /// </summary>
    public const int TYPE_MIDDLE_UP = TYPE_MIDDLE_DOWN + 1;

    /// <summary>
    /// 按住不动
    /// </summary>
    public const int TYPE_MIDDLE_PRESS = TYPE_MIDDLE_UP + 1;

    void Update()
    {
        InspectLeftKey();
        InspectRightKey();
        InspectMiddleKey();
    }


    /// <summary>
    /// 更新鼠标左键信息
    /// </summary>
    private void InspectLeftKey()
    {
        if (Input.GetMouseButtonDown(0))//左键
        {
            SendMouseButtonEvent(TYPE_LEFT_DOWN);
        }
        // In the frame a button goes down, both the DOWN and the PRESS messages are sent, because
        // GetMouseButton is already true in that frame.
        if (Input.GetMouseButtonUp(0))//左键弹起
        {
            SendMouseButtonEvent(TYPE_LEFT_UP);
        }
        if (Input.GetMouseButton(0))//左键长按
        {
            SendMouseButtonEvent(TYPE_LEFT_PRESS);
        }
    }

    /// <summary>
    /// 更新鼠标右键信息
    /// </summary>
    private void InspectRightKey()
    {
        if (Input.GetMouseButtonDown(1))//右键
        {
            SendMouseButtonEvent(TYPE_RIGHT_DOWN);
        }
        if (Input.GetMouseButtonUp(1))//右键弹起
        {
            SendMouseButtonEvent(TYPE_RIGHT_UP);
        }
        if (Input.GetMouseButton(1))//右键长按
        {
            SendMouseButtonEvent(TYPE_RIGHT_PRESS);
        }
    }

    /// <summary>
    /// 更新鼠标中键信息
    /// </summary>
    private void InspectMiddleKey()
    {
        if (Input.GetMouseButtonDown(2))//中键
        {
            SendMouseButtonEvent(TYPE_MIDDLE_DOWN);
        }
        if (Input.GetMouseButtonUp(2))//中键弹起
        {
            SendMouseButtonEvent(TYPE_MIDDLE_UP);
        }
        if (Input.GetMouseButton(2))//中键长按
        {
            SendMouseButtonEvent(TYPE_MIDDLE_PRESS);
        }
    }

    /// <summary>
    /// 分发鼠标事件
    /// </summary>
    /// <param name="type">鼠标事件类型，详见：MouseEventDispatch.TYPE_XXX</param>
    private void SendMouseButtonEvent(int type)
    {
        // Every mouse event goes to the message channel "ui18432", with the event type as its
        // data.
        MsgDispatch.SendMsg("ui" + 18432, type, false);
    }

}
