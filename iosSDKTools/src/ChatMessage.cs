/*
 * Holds chat lines and item positions as plain lists that are emptied separately: Clear empties
 * only mChatList. isChangItem is static, so every instance shares one value.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 聊天：聊天记录、聊天里的物品位置和从聊天打开的物品展示
/// </summary>
public class ChatMessage : MonoBehaviour
{
    public static bool isChangItem;         //有待完成的兑换
    public bool isShowingActTip;            //正显示活动提示
    public GameObject ChatWindow;
    public GameObject ShowItemPanel;        //从聊天打开的物品展示
    public List<string> mChatList = new List<string>();
    public List<int> mItemPositions = new List<int>();

    public void OpenChatButton()
    {
        ChatWindow.SetActive(true);
    }

    public void Clear()
    {
        mChatList.Clear();
    }

    public void ClearItemPoition()
    {
        mItemPositions.Clear();
    }
}
