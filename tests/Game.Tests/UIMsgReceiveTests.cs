using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UIMsgReceiveTests : HostTest
    {
        [Fact]
        public void OpenRechargeOpensTheRechargeWindow()
        {
            Hot("menu_others.json", "[{\"Name\":\"充值\",\"Path\":\"chongzhipanel\"}]");
            Bundle("chongzhipanel").name = "ChongZhi";

            UIMsgReceive receive = UIScene.Build();
            UnityHost.Step();

            receive.gameObject.SendMessage("uiToui", new InterSource.Msgparam((int)Msgtype.eMsgType.OPEN_RECHARGE, null));

            Assert.True(UnityHost.RunUntil(() => receive.fullShiledMgr.isOpen("充值"), 20));
            Assert.Equal("ChongZhi(Clone)", receive.fullShiledMgr.transform.GetChild(0).name);
            Assert.False(receive.littleMap.gameObject.activeSelf);
        }
    }
}
