/*
 * Exercises small UI and game components and static helpers under the HostTest harness.
 * Frame-based behaviour is driven with UnityHost.Step and Run, and the results are read back from
 * sprites, cameras, transforms, message listeners and files. The helpers at the top build a
 * GameObject with one component and set up a frame animation, so a test can assert a whole frame
 * sequence as one string. Several tests set static Global fields or PlayerPrefs and put some of
 * them back, so state held in Global is shared between tests. The remaining tests check number
 * formatting, bit lists, JSON, XML, time and transform helpers without running frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using InterMsg;
using quicksdk.SimpleJSON;
using UnityEngine;
using Xunit;
using ZalvaNo;

namespace Game.Tests
{
    /// <summary>Issue 11: the small components (run through frames) and the helpers.</summary>
    public class ComponentTests : HostTest
    {
        /// <summary>
        /// Each call creates a new GameObject, so every component under test sits on its own object
        /// unless a test adds more to it.
        /// </summary>
        static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

        /// <summary>
        /// Sets up a looping animation over the sprite names prefix plus suffix, from begin through
        /// end inclusive, changing every 0.03 seconds; callers then set the delay, play-once or
        /// random flags on the result.
        /// </summary>
        static AFFrameAnimation Anim(UISprite s, int begin, int end)
        {
            AFFrameAnimation a = s.gameObject.AddComponent<AFFrameAnimation>();
            a.spriteList = new List<UISprite> { s };
            a.prefix = "f";
            a.suffixBegin = begin;
            a.suffixEnd = end;
            a.updateTime = 0.03f;
            return a;
        }

        // The sprite's name after each of n frames.
        static string Frames(UISprite s, int n)
        {
            string seen = "";
            // Steps first and reads afterwards, so the string never holds the sprite's name from
            // before the first step.
            for (int i = 0; i < n; i++) { UnityHost.Step(); seen += s.spriteName + " "; }
            return seen.Trim();
        }

        [Fact]
        public void FrameAnimationCyclesWaitsAfterALoopAndChangesAnimation()
        {
            UISprite s = Add<UISprite>("fx");
            AFFrameAnimation a = Anim(s, 1, 3);
            a.delayTime = 0.05f;
            // Traced: the first frame f1 is seen for one step, then each frame holds for two
            // steps; after f3 the loop returns to f1 and holds it for five steps while the 0.05
            // second delay runs, then resumes with f2.
            Assert.Equal("f1 f2 f2 f3 f3 f1 f1 f1 f1 f1 f2", Frames(s, 11));

            // ChangeAnimation shows the first new frame at once, before any step, and the later
            // frames follow at the new 0.03 second rate.
            a.ChangeAnimation("g", 5, 6, 0.03f);
            Assert.Equal("g5", s.spriteName);
            Assert.Equal("g5 g6 g6", Frames(s, 3));
        }

        [Fact]
        public void FrameAnimationPlaysOnceAndStaggersRandomStarts()
        {
            UISprite s = Add<UISprite>("once");
            // With playOnceOnEnable the range plays a single pass, and the step after the last
            // frame deactivates the object.
            Anim(s, 1, 2).playOnceOnEnable = true;
            Assert.Equal("f1 f2 f2", Frames(s, 3));
            UnityHost.Step();
            Assert.False(s.gameObject.activeSelf);
            // PlayOnce reactivates the object and restarts from the first frame without waiting
            // for a step.
            s.GetComponent<AFFrameAnimation>().PlayOnce();
            Assert.True(s.gameObject.activeSelf);
            Assert.Equal("f1", s.spriteName);

            // Each random start begins on the next frame of the range, and loops over all its frames.
            UISprite[] r = new UISprite[3];
            for (int i = 0; i < 3; i++) { r[i] = Add<UISprite>("r" + i); Anim(r[i], 1, 4).isRandom = true; }
            UnityHost.Step();
            Assert.Equal("f1 f2 f3", string.Join(" ", r.Select(x => x.spriteName)));
            // r[2] started on f3, then runs f4 and wraps to f1 with no pause, since this animation
            // sets no delayTime.
            Assert.Equal("f4 f4 f1 f1 f2 f2 f3", Frames(r[2], 7));
        }

        [Fact]
        public void LoadingSpinsAndSpritesTakeTheItemAtlas()
        {
            UIAtlas items = Add<UIAtlas>("items");
            // Global.ItemAtlas is static, so every AFLoading and AFItemAtlas that sets up in the
            // following frames takes this atlas.
            Global.ItemAtlas = items;

            AFLoading loading = Add<AFLoading>("loading");
            loading.depth = 7;
            UISprite icon = Add<UISprite>("icon");
            icon.gameObject.AddComponent<AFItemAtlas>();
            // The two frames let the components set up their sprites and let the spinner turn
            // before the asserts.
            UnityHost.Run(2);

            UISprite spin = loading.GetComponent<UISprite>();
            // AFLoading gets a UISprite whose depth comes from loading.depth, with a fixed 96 by
            // 96 size and the item atlas.
            Assert.Equal(new object[] { 7, 96, 96, "yuanl", items }, new object[] { spin.depth, spin.width, spin.height, spin.spriteName, spin.atlas });
            // The z angle is compared to two decimals after those two frames, which pins how far
            // the spinner turns.
            Assert.Equal(344f, loading.transform.localEulerAngles.z, 2);
            Assert.Same(items, icon.atlas);
        }

        /// <summary>
        /// Receives the messages SelectChild sends; its methods are private, so they run only when
        /// invoked by name.
        /// </summary>
        class Pick : MonoBehaviour
        {
            public string state;
            void Select() { state = "on"; }
            void UnSelect() { state = "off"; }
        }

        [Fact]
        public void SelectChildSelectsOneChild()
        {
            SelectChild group = Add<SelectChild>("group");
            Pick[] picks = new Pick[3];
            for (int i = 0; i < 3; i++) { picks[i] = Add<Pick>("p" + i); picks[i].transform.parent = group.transform; }
            // Selecting one child sends Select to it and UnSelect to each of its siblings.
            group.Select(picks[1].gameObject);
            Assert.Equal("off on off", string.Join(" ", picks.Select(p => p.state)));
            // The group itself is not one of its children, so passing it leaves every child
            // unselected.
            group.Select(group.gameObject);
            Assert.Equal("off off off", string.Join(" ", picks.Select(p => p.state)));
        }

        /// <summary>
        /// The MainCamera tag lets code that looks up Camera.main find this camera.
        /// </summary>
        static Camera MainCamera()
        {
            Camera main = Add<Camera>("main");
            main.tag = "MainCamera";
            main.orthographicSize = 3.6f; // 100 pixels a world unit on 1280 x 720
            return main;
        }

        [Fact]
        public void ViewportFitsTheMarkersAndHidesWithThem()
        {
            MainCamera();
            Transform tl = new GameObject("tl").transform, br = new GameObject("br").transform;
            tl.position = new Vector3(-3.2f, 1.8f, 0f); // screen (320, 540)
            br.position = new Vector3(3.2f, -1.8f, 0f); // screen (960, 180)
            Camera cam = Add<Camera>("view");
            UIViewport view = cam.gameObject.AddComponent<UIViewport>();
            view.topLeft = tl;
            view.bottomRight = br;
            view.fullSize = 2f;
            // Disabled first, so the enabled check below shows that UIViewport turns the camera on
            // while its markers are active.
            cam.enabled = false;
            UnityHost.Step();
            Rect r = cam.rect;
            // Traced: x is 320/1280 and y 180/720, both 0.25; width 640/1280 and height 360/720
            // are both 0.50; the orthographic size is fullSize 2 times that 0.5 height share,
            // which gives 1.00.
            Assert.Equal("0.25 0.25 0.50 0.50 1.00", string.Format("{0:F2} {1:F2} {2:F2} {3:F2} {4:F2}", r.x, r.y, r.width, r.height, cam.orthographicSize));
            Assert.True(cam.enabled);
            // Hiding the top-left marker is enough to make the viewport switch its camera off on
            // the next frame.
            tl.gameObject.SetActive(false);
            UnityHost.Step();
            Assert.False(cam.enabled);
        }

        [Fact]
        public void MouseButtonsSendTheirStatesUnderUi18432()
        {
            List<object> got = new List<object>();
            // Records every ui18432 payload in arrival order.
            MsgDispatch.AddListener("ui18432", got.Add);
            Add<MouseEventDispatch>("mouse");
            for (int b = 0; b < 3; b++) Input.Press(b);
            UnityHost.Run(2);
            for (int b = 0; b < 3; b++) Input.Release(b);
            UnityHost.Run(2);
            // Each code is 10 times (button + 1) plus a state: 0 on the press frame, 2 for each
            // held frame, 1 on release. The press frame sends both 0 and 2, the second frame only
            // 2, the first release frame 1, and the last frame nothing.
            Assert.Equal(new object[] { 10, 12, 20, 22, 30, 32, 12, 22, 32, 11, 21, 31 }, got);
        }

        [Fact]
        public void InventoryExamplesEquipMoveAndAttachItems()
        {
            GameObject sword = UnityHost.Prefab("sword"), shield = UnityHost.Prefab("shield");
            InvDatabase db = Add<InvDatabase>("db");
            db.items.Add(new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 3, maxItemLevel = 4, attachment = sword });
            InvEquipment eq = Add<InvEquipment>("hero");
            InvAttachmentPoint hand = UIScene.Add<InvAttachmentPoint>(eq.gameObject, "hand");
            hand.slot = InvBaseItem.Slot.Weapon;
            // Item id 99 is not in the database, so it is logged and skipped while id 1 is
            // equipped.
            eq.gameObject.AddComponent<EquipItems>().itemIDs = new[] { 1, 99 };
            // One frame equips the listed items, puts a sword instance under the matching
            // attachment point and removes the EquipItems component.
            UnityHost.Step();
            Assert.Equal("Sword", eq.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
            Assert.Equal("sword(Clone)", hand.transform.GetChild(0).name);
            Assert.True(Logged("Can't resolve the item ID of 99"));
            Assert.Null(eq.GetComponent<EquipItems>());

            UIEquipmentSlot weapon = Add<UIEquipmentSlot>("weapon");
            weapon.equipment = eq;
            weapon.slot = InvBaseItem.Slot.Weapon;
            UIStorageSlot bag = Add<UIStorageSlot>("bag");
            bag.storage = bag.gameObject.AddComponent<UIItemStorage>();
            foreach (UIItemSlot s in new UIItemSlot[] { weapon, bag })
            {
                s.gameObject.AddComponent<BoxCollider>();
                s.label = s.gameObject.AddComponent<UILabel>();
            }
            // Clicking the equipped slot takes its item and clicking the bag slot drops it there;
            // each slot has a collider so it can receive the click.
            UICamera.Click(weapon.gameObject);
            UICamera.Click(bag.gameObject);
            UnityHost.Step();
            Assert.Null(eq.GetItem(InvBaseItem.Slot.Weapon));
            Assert.Equal(0, hand.transform.childCount);
            // Only the end of the bag label is checked: it ends with the item's name.
            Assert.EndsWith(" Sword", bag.label.text);
            Assert.Equal("", weapon.label.text);

            EquipRandomItem random = Add<EquipRandomItem>("random");
            random.equipment = eq;
            random.gameObject.AddComponent<BoxCollider>();
            // The click equips a database item into its slot with a level from the item's min to
            // max range, 3 to 4 here.
            UICamera.Click(random.gameObject);
            InvGameItem got = eq.GetItem(InvBaseItem.Slot.Weapon);
            Assert.Equal("Sword", got.baseItem.name);
            Assert.InRange(got.itemLevel, 3, 4);

            // The hand is moved first, so the zero local position below shows the attachment sits
            // at the hand's origin, not at world zero.
            hand.transform.position = new Vector3(5f, 0f, 0f);
            GameObject first = hand.Attach(sword);
            // Attaching the same prefab again returns the current instance and does not
            // instantiate a new one.
            Assert.Same(first, hand.Attach(sword));
            Assert.Same(hand.transform, first.transform.parent);
            Assert.Equal(Vector3.zero, first.transform.localPosition);
            // A different prefab replaces the attached object. Unity completes the old object's
            // destruction at the end of the frame, so the null check waits for a Step.
            GameObject second = hand.Attach(shield);
            UnityHost.Step();
            // Unity's overloaded equality makes a destroyed object compare equal to null.
            Assert.True(first == null);
            Assert.Equal("shield(Clone)", second.name);
        }

        [Fact]
        public void SoundsPlayTheirClipUnlessIncidentalMusicIsOff()
        {
            AudioSource src = Add<AudioSource>("ui");
            // All four sound helpers play through the one AudioSource in Global.UIOpen, each with
            // its own static clip.
            Global.UIOpen = src;
            AudioClip button = new AudioClip(), face = new AudioClip(), tab = new AudioClip(), page = new AudioClip();
            Global.buttonsound = button; Global.interfacesound = face; Global.mTabClickSound = tab; Global.skillPageSound = page;
            Action[] plays = { Global.OpenCloseSound, Global.UIOpenSound, Global.PlayTabSound, Global.PlaySkillPageSound };
            AudioClip[] clips = { button, face, tab, page };
            for (int i = 0; i < 4; i++)
            {
                plays[i]();
                // Each helper sets its clip, half volume and a spatialBlend of 0, which is fully
                // 2D, before it plays.
                Assert.True(src.isPlaying && src.clip == clips[i] && src.volume == 0.5f && src.spatialBlend == 0f);
            }
            // isIncidentalMusicOn = 1 silences the two UI sounds (stopping what plays); tab and page ignore it.
            PlayerPrefs.SetInt("isIncidentalMusicOn", 1);
            Global.OpenCloseSound();
            Assert.False(src.isPlaying);
            // The tab sound starts, and then UIOpenSound with the flag set stops the source
            // without switching the clip, so the clip is still tab.
            Global.PlayTabSound();
            Global.UIOpenSound();
            Assert.False(src.isPlaying);
            Assert.Same(tab, src.clip);
        }

        [Fact]
        public void NumbersSwitchesAndBag()
        {
            int[] nums = { 123456789, 100000000, 15000, 10000, 1500, 999, -5 };
            // Traced: 123456789 splits as 1, 2345 and 6789; the expected text shows 1 with e, 2345
            // with w and only the thousands digit 6 with k, dropping 789. 100000000 gives just 1e,
            // 15000 gives 1w5k, and values under 1000, negatives included, print as they are.
            Assert.Equal("1e2345w6k 1e 1w5k 1w 1k 999 -5", string.Join(" ", nums.Select(Global.GetShortNum)));

            List<int> flags = Global.ControlList("A3");
            // Hex A3 is binary 10100011, and the expected list holds those bits from the lowest to
            // the highest.
            Assert.Equal(new[] { 1, 1, 0, 0, 0, 1, 0, 1 }, flags);
            // The four flags from index 4 are 0 1 0 1; read with the first as the highest bit,
            // they give 5.
            Assert.Equal(5, Global.getControlList(flags, 4, 4));
            // G is not a hex digit, so parsing throws FormatException.
            Assert.Throws<FormatException>(() => Global.ControlList("G"));

            // Global.mInterClient is static; it is saved here and restored at the end so other
            // tests keep their client.
            InterClient before = Global.mInterClient;
            Global.mInterClient = new InterClient();
            Dictionary<object, object> items = Global.mInterClient.mMainCharacter.mItems;
            items[-1] = new InterItem { mPosition = -1 }; // worn: not in the bag
            for (int i = 0; i < InterItemDef.BagSize() - 1; i++) items[i] = new InterItem { mPosition = i };
            Assert.False(Global.IsBagFull());
            // BagSize - 1 bag items plus the worn one is not full, so the item at -1 is not
            // counted; one more bag item makes the bag full.
            items[99] = new InterItem { mPosition = 99 };
            Assert.True(Global.IsBagFull());
            Global.mInterClient = before;
        }

        [Fact]
        public void LogoIsPlacedPerPanelAndBlankBgIsKept()
        {
            string logo = Hot("res/Logo/login_lcnh.bytes", "");
            File.WriteAllBytes(logo, Png(1066, 200));
            Transform anchor = new GameObject("anchor").transform;
            anchor.localPosition = new Vector3(-600f, 300f, 0f);
            Func<string, UITexture> show = panel =>
            {
                UITexture t = Add<UITexture>(panel);
                // SetLogo loads the logo texture and lays it out by panel name relative to the
                // anchor.
                Global.SetLogo(panel, t, anchor);
                return t;
            };
            UITexture login = show("Login"), loading = show("Loading"), select = show("SelectServer");
            Assert.Equal(1066, login.width);
            // Login uses half scale and a top-left pivot, placed at the anchor (-600, 300) moved
            // 10 right and 10 down.
            Assert.Equal("(0.5, 0.5, 1.0) (-590.0, 290.0, 0.0) TopLeft", login.transform.localScale + " " + login.transform.localPosition + " " + login.pivot);
            // Loading uses a top pivot at the same y of 290 but x -450, with quarter scale;
            // SelectServer uses 0.3.
            Assert.Equal("(-450.0, 290.0, 0.0) Top", loading.transform.localPosition + " " + loading.pivot);
            Assert.Equal(0.25f, loading.transform.localScale.x, 4);
            Assert.Equal(0.3f, select.transform.localScale.x, 4);
            Application.productName = "全民PK";
            // With this product name, the Loading panel hides its logo object.
            Assert.False(show("Loading").gameObject.activeSelf);
            File.Delete(logo);
            // Once the file is gone, SetLogo leaves the texture empty and logs where the logo
            // should be placed.
            Assert.Null(show("Login").mainTexture);
            Assert.True(Logged("把LOGO放到Resources/Logo/"));

            // BlankBg is a static cache; clearing it makes getBlankBg read the file.
            Global.BlankBg = null;
            string bg = Hot("res/GameController/default.bytes", "");
            File.WriteAllBytes(bg, Png(4, 2));
            Texture2D blank = Global.getBlankBg();
            Assert.Equal(new object[] { 4, 2, TextureWrapMode.Clamp }, new object[] { blank.width, blank.height, blank.wrapMode });
            File.Delete(bg);
            // The second call returns the cached texture even though the file has been deleted.
            Assert.Same(blank, Global.getBlankBg());
            Global.BlankBg = null;
        }

        [Fact]
        public void ScreenPointsBecomeMapPixelsAndTiles()
        {
            MainCamera().transform.position = new Vector3(0.48f, 0.32f, 0f);
            // Traced: the screen centre (640, 360) maps to the camera at (0.48, 0.32). The offsets
            // of 96 and 64 pixels, at 100 pixels a unit, add 0.96 and 0.64, giving world (1.44,
            // 0.96), which times 100 is (144, 96).
            Assert.Equal("(144.0, 96.0)", Global.ScreenToPiex(736f, 424f).ToString());
            // ScreenToLogic turns the same screen point into the tile coordinates (3, 3).
            Assert.Equal("(3.0, 3.0)", Global.ScreenToLogic(736f, 424f).ToString());
        }

        [Fact]
        public void BytesFilesAndXmlNodes()
        {
            string path = dir + "/a/b/c.bin";
            // Folders a and b do not exist yet, so WriteBytes has to create them.
            Global.WriteBytes(path, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, Global.ReadBytes(path));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<info><ver>3</ver><url>u</url></info>");
            XmlNode info = Global.SelectNodeFromXmlDocument(doc, "info");
            // The info node comes back as it is, with both of its children.
            Assert.Equal(2, info.ChildNodes.Count);
            Assert.Equal("u", Global.SelectNodeFromXmlNode(info, "url").InnerText);
        }

        [Fact]
        public void TimeIntervalTicksAndCounts()
        {
            TimeInterval t = new TimeInterval();
            t.StartTime();
            // Only a few milliseconds have passed, which is under the 50 ms interval.
            Assert.False(t.IsUpdateTime(50));
            Thread.Sleep(60);
            Assert.True(t.IsUpdateTime(50));
            // A true result restarts the interval, so a second check right away is false.
            Assert.False(t.IsUpdateTime(50));
            t.ResetTime();
            // After ResetTime, GetTime still reports at least the 60 ms slept; the 5000 upper
            // bound leaves room for slow runs.
            Assert.InRange(t.GetTime(), 60, 5000);
        }

        [Fact]
        public void TransformUtilSetsOneAxis()
        {
            Transform t = new GameObject("t").transform;
            t.localPosition = new Vector3(1f, 2f, 3f);
            TransformUtil.SetX(t, 5f);
            TransformUtil.SetY(t, 6f);
            TransformUtil.SetZ(t, 7f);
            Assert.Equal(new Vector3(5f, 6f, 7f), t.localPosition);
            TransformUtil.SetXY(t, 8f, 9f);
            // SetScale sets all three axes to 2, and SetScaleX then replaces x only.
            TransformUtil.SetScale(t, 2f);
            TransformUtil.SetScaleX(t, 3f);
            TransformUtil.SetEulerAnglesZ(t, 90f);
            // Each euler setter changes one angle and keeps the others, so z is still 90 after y
            // is set.
            TransformUtil.SetEulerAnglesY(t, 30f);
            Assert.Equal("(8.0, 9.0, 7.0) (3.0, 2.0, 2.0) (0.0, 30.0, 90.0)", t.localPosition + " " + t.localScale + " " + t.localEulerAngles);
        }

        [Fact]
        public void MenuItemsReadFromJsonFindTheirSubMenus()
        {
            // The first menu has two sub-menus named a, with paths pa and pb, and one named n with
            // no path; the second menu has an empty SubMenus list.
            AfMenuItem[] menu = JsonMapper.ToObject<AfMenuItem[]>(
                "[{\"Name\":\"活动\",\"Path\":\"hd\",\"SubMenus\":[{\"Name\":\"a\",\"Path\":\"pa\"},{\"Name\":\"a\",\"Path\":\"pb\"},{\"Name\":\"n\"}]},{\"Name\":\"x\",\"SubMenus\":[]}]");
            Assert.True(menu[0].HasSub());
            Assert.False(menu[1].HasSub());
            // With duplicate names, the first match wins.
            Assert.Equal("pa", menu[0].GetSubPath("a"));
            Assert.True(menu[0].ContainSub("n"));
            // A sub-menu can exist without a Path, so ContainSub is true while GetSubPath gives
            // null.
            Assert.Null(menu[0].GetSubPath("n"));
            Assert.False(menu[0].ContainSub("z") || menu[1].ContainSub("a"));
        }

        [Fact]
        public void DateTimeHelperShowsBeijingTime()
        {
            Func<long, string> hms = DateTimeHelperClass.mmToTimeHHMMSS;
            // 0 ms shows as 08:00:00, eight hours ahead of UTC. 39 h 1 min 5 s plus 8 h is 47 h,
            // shown as 23:01:05 because the hour wraps at 24. -1 gives 0:00:00.
            Assert.Equal("08:00:00 23:01:05 0:00:00", hms(0) + " " + hms(((39 * 60 + 1) * 60 + 5) * 1000L) + " " + hms(-1));
            // getCurrTimeMM must be within one second of the current UTC Unix time in
            // milliseconds.
            Assert.InRange(DateTimeHelperClass.getCurrTimeMM - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), -1000, 1000);
            // The text is parsed with an exact format, so any change to that format fails here.
            DateTime ymd = DateTime.ParseExact(DateTimeHelperClass.GetCurrentYMD(), "yyyy-MM-dd HH:mm:ss", null);
            Assert.InRange((DateTime.Now - ymd).TotalSeconds, 0, 2);
        }

        [Fact]
        public void JsonParsesAndDataSerialisesWithItsTag()
        {
            JSONNode n = JSON.Parse("{\"a\": [1, \"x\\\"y\"], \"b\": true}");
            // Parse unescapes the escaped quote inside the string value.
            Assert.Equal(new object[] { 1, "x\"y", true }, new object[] { n["a"][0].AsInt, n["a"][1].Value, n["b"].AsBool });

            JSONData[] data = { new JSONData(5), new JSONData(1.5f), new JSONData(0.123456789012), new JSONData(true), new JSONData("abc") };
            JSONBinaryTag[] tags = { JSONBinaryTag.IntValue, JSONBinaryTag.FloatValue, JSONBinaryTag.DoubleValue, JSONBinaryTag.BoolValue, JSONBinaryTag.Value };
            for (int i = 0; i < data.Length; i++)
            {
                MemoryStream ms = new MemoryStream();
                // Serialize writes a one-byte tag, then the value in the matching BinaryWriter
                // form: Int32, Single, Double, Boolean or a length-prefixed string.
                data[i].Serialize(new BinaryWriter(ms));
                BinaryReader r = new BinaryReader(new MemoryStream(ms.ToArray()));
                Assert.Equal(tags[i], (JSONBinaryTag)r.ReadByte());
                object back = i == 0 ? r.ReadInt32() : i == 1 ? r.ReadSingle() : i == 2 ? r.ReadDouble() : i == 3 ? (object)r.ReadBoolean() : r.ReadString();
                // Value is a string, and bool's ToString gives True, so the bool case compares
                // against the literal true.
                Assert.Equal(data[i].Value, i == 3 ? "true" : back.ToString());
            }
            // ToString wraps the value in quotes and escapes the quote inside it.
            Assert.Equal("\"a\\\"b\"", new JSONData("a\"b").ToString());
        }
    }
}
