using UnityEngine;

/// <summary>
/// 角色界面：选择角色(mType 0)或创建角色(Select，选职业)
/// </summary>
public class mCharacter : MonoBehaviour
{
    public enum CharPanelType
    {
        Select = 1,
    }

    public CharPanelType mType;
}
