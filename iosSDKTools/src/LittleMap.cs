/*
 * Shows the offline-experience button only while the shared OffDeadTime is above zero.
 */
using UnityEngine;

/// <summary>
/// 小地图：离线经验按钮在还有离线时间时显示
/// </summary>
public class LittleMap : MonoBehaviour
{
    public static int OffDeadTime;      //离线经验的截止时间，0 表示没有
    public GameObject OffLineButton;

    public void SetActivityParam()
    {
        OffLineButton.SetActive(OffDeadTime > 0);
    }
}
