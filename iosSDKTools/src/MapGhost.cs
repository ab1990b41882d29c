using UnityEngine;

/// <summary>
/// 地图上角色的显示对象（DisplayMap.mTarget）
/// </summary>
public class MapGhost : MonoBehaviour
{
    public UILabel mNameLabel;  //头顶名字

    /// <summary>
    /// 停止移动
    /// </summary>
    public void StopMove()
    {
        iTween.Stop(gameObject);
    }
}
