using UnityEngine;

namespace Game.Tests
{
    /// <summary>The UI root of scene 1 as the tests build it: UIMsgReceive and the panels it drives.</summary>
    public static class UIScene
    {
        public static UIMsgReceive Build()
        {
            GameObject ui = new GameObject("UIMsgReceive");
            UIMsgReceive receive = ui.AddComponent<UIMsgReceive>();
            receive.Windows = Child(ui, "Windows");
            receive.fullShiledMgr = Child(ui, "FullShield").AddComponent<FullShiledMgr>();
            receive.JiaZai = Child(ui, "JiaZai");
            receive.littleMap = Child(ui, "LittleMap").AddComponent<LittleMap>();
            receive._ChatMessage = Child(ui, "Chat").AddComponent<ChatMessage>();
            receive._GamePanelController = Child(ui, "GamePanel").AddComponent<GamePanelController>();
            return receive;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }
    }
}
