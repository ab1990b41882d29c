/*
 * Holds the main panel's scene references: the experience bar, the rotary object and the top
 * anchor.
 */
using UnityEngine;

/// <summary>
/// 主面板：经验条和各锚点
/// </summary>
public class GamePanelController : MonoBehaviour
{
    public ExperiencePanel experiencePanel;
    public GameObject rotaryAnchor;     //幻阵
    public Transform TopAnchor;
}
