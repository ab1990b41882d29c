/*
 * On Start, takes the account's character list from LoginController.instance; the enum names only
 * Select (1), so the default mType 0 has no name.
 */
using UnityEngine;
using System.Collections.Generic;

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
    public List<InterMsg.InterCharacter> mCharacters;  //帐号的角色(服务器发来的角色列表)

    void Start()
    {
        mCharacters = LoginController.instance.mCharacters;
    }
}
