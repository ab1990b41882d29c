using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UIMsgReceiveTests : HostTest
    {
        // The hot-update folder: the menu file and the window bundles live there.
        readonly string data = RunScript.LOCAL_VERSION_FILE_PATH_IO + RunScript.platdform;

        [Fact]
        public void OpenRechargeOpensTheRechargeWindow()
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(data + "menu_others.json", "[{\"Name\":\"充值\",\"Path\":\"chongzhipanel\"}]");
            File.WriteAllText(data + "chongzhipanel.assetbundle", "chongzhipanel");
            AssetBundle.Register("chongzhipanel", UnityHost.Prefab("ChongZhi"));

            GameObject ui = new GameObject("UIMsgReceive");
            UIMsgReceive receive = ui.AddComponent<UIMsgReceive>();
            receive.fullShiledMgr = new GameObject("FullShield").AddComponent<FullShiledMgr>();
            receive.JiaZai = new GameObject("JiaZai");
            receive.littleMap = new GameObject("LittleMap").AddComponent<LittleMap>();
            receive._ChatMessage = new GameObject("Chat").AddComponent<ChatMessage>();
            receive._GamePanelController = new GameObject("GamePanel").AddComponent<GamePanelController>();
            UnityHost.Step();

            ui.SendMessage("uiToui", new InterSource.Msgparam((int)Msgtype.eMsgType.OPEN_RECHARGE, null));

            Assert.True(UnityHost.RunUntil(() => receive.fullShiledMgr.isOpen("充值"), 20));
            Assert.Equal("ChongZhi(Clone)", receive.fullShiledMgr.transform.GetChild(0).name);
            Assert.False(receive.littleMap.gameObject.activeSelf);
        }

        public override void Dispose()
        {
            File.Delete(data + "menu_others.json");
            File.Delete(data + "chongzhipanel.assetbundle");
            base.Dispose();
        }
    }
}
