using System.Collections.Generic;
using System.Linq;
using InterMsg;
using Stubs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The UI root of scene 1 as the tests build it: UIMsgReceive and the panels it drives.</summary>
    public static class UIScene
    {
        public static UIMsgReceive Build()
        {
            GameObject ui = new GameObject("UIMsgReceive");
            ui.SetActive(false);
            UIMsgReceive receive = ui.AddComponent<UIMsgReceive>();
            receive.Windows = Child(ui, "Windows");
            receive.fullShiledMgr = Add<FullShiledMgr>(ui, "FullShield");
            receive.JiaZai = Child(ui, "JiaZai");
            receive.littleMap = Add<LittleMap>(ui, "LittleMap");
            receive._ChatMessage = Add<ChatMessage>(ui, "Chat");
            receive._GamePanelController = Add<GamePanelController>(ui, "GamePanel");
            receive._xmlDataParse = Add<XmlDataParse>(ui, "XmlData");
            receive.itemTipPanel = Add<ItemTipPanel>(ui, "ItemTip");
            receive.itemTipPanel.mTipLabel = receive.itemTipPanel.gameObject.AddComponent<UILabel>();
            // The UI sounds' source and clips, and the item atlas, that the scene hands to Global.
            receive.UIOpen = ui.AddComponent<AudioSource>();
            receive.buttonsound = new AudioClip();
            receive.ItemAtlas = Add<UIAtlas>(ui, "ItemAtlas");
            receive.FCM = Child(ui, "FCM");
            receive.mChinaLimitTipsLab = Add<UILabel>(receive.FCM, "Text");
            receive.FCM.SetActive(false);
            receive.itemTipPanel.gameObject.SetActive(false);
            receive.littleMap.OffLineButton = Child(receive.littleMap.gameObject, "OffLine");
            receive._xmlDataParse.mLivenessPanel = receive._xmlDataParse.gameObject.AddComponent<UIPanel>();
            receive._xmlDataParse.mLivenessAddLabel = receive._xmlDataParse.gameObject.AddComponent<UILabel>();
            receive._dialogController = Add<DialogController>(ui, "Dialog");
            receive._dialogController.mContentLabel = receive._dialogController.gameObject.AddComponent<UILabel>();
            receive._dialogControllerSpecial = Add<DialogControllerSpecial>(ui, "DialogSpecial");
            receive._dialogControllerSpecial.mContentLabel = receive._dialogControllerSpecial.gameObject.AddComponent<UILabel>();
            receive._dialogController.gameObject.SetActive(false);
            receive._dialogControllerSpecial.gameObject.SetActive(false);
            // The UI camera (orthographic size 1, as NGUI's root makes it); the grey effect is off until death.
            receive._Camera = Add<Camera>(ui, "Camera");
            receive._Camera.orthographicSize = 1f;
            receive._UICamera = receive._Camera.gameObject.AddComponent<UICamera>();
            receive._GameCameraEffect = receive._Camera.gameObject.AddComponent<GameCameraEffect>();
            receive._GameCameraEffect.enabled = false;
            ui.SetActive(true);
            return receive;
        }

        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }
    }

    /// <summary>A test whose UI root talks to the game server stand-in: Global.mInterClient connected,
    /// the web backend standing in for the resource server (InterSource.StaticData.MAINURL).</summary>
    public abstract class ServerTest : HostTest
    {
        protected readonly GameServer server = new GameServer(ByteArray.ReadFrame);
        protected readonly WebBackend web;
        protected readonly UIMsgReceive receive;

        protected ServerTest()
        {
            web = new WebBackend(dir);
            WWW.backend = web.Url;
            InterSource.StaticData.MAINURL = Global.serverRes = config.serverRes;
            receive = UIScene.Build();
            Global.mInterClient = new InterClient();
            Global.mInterClient.TheInit("127.0.0.1", server.Port);
            Assert.True(UnityHost.RunUntil(() => server.Connections == 1 && Global.mInterClient.mSock.Connected));
        }

        public override void Dispose()
        {
            Global.mInterClient.DestroyTheEnd();
            server.Dispose();
            web.Dispose();
            base.Dispose();
        }

        /// <summary>Pushes a message to the client: its id, then ints and strings.</summary>
        protected void Push(int id, params object[] fields)
        {
            server.Push(Frames.Of(id, fields));
        }

        protected List<ByteArray> Sent(int id)
        {
            return Frames.Sent(server, id);
        }
    }

    /// <summary>The game server stand-in's frames as the tests write and read them.</summary>
    public static class Frames
    {
        /// <summary>A frame: the message id, then ints and strings.</summary>
        public static byte[] Of(int id, params object[] fields)
        {
            var ba = new ByteArray();
            ba.writeInt(id);
            foreach (object f in fields) if (f is string) ba.writeUTF((string)f); else ba.writeInt((int)f);
            return ba.ToFrame();
        }

        /// <summary>The bodies the server got with this id, read past the id.</summary>
        public static List<ByteArray> Sent(GameServer server, int id)
        {
            lock (server.Received) return server.Received.Select(b => new ByteArray(b)).Where(ba => ba.readInt() == id).ToList();
        }
    }
}
