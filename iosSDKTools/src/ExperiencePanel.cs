/*
 * Scales x and y to the UI camera's orthographic size: size 1.5 gives (1.5, 1.5, 1).
 */
using UnityEngine;

/// <summary>
/// 经验条：随界面镜头缩放
/// </summary>
public class ExperiencePanel : MonoBehaviour
{
    public void ExpSizeChange()
    {
        float size = UICamera.mainCamera.orthographicSize;
        transform.localScale = new Vector3(size, size, 1);
    }
}
