/*
 * MsgDispatch is a static front that lazily attaches one MsgModule component to the Engine's
 * GameObject and forwards every call to it. MsgModule keeps a lock-guarded list of pending
 * messages and an EventSystem<object> of Action<object> listeners. SendMsg either triggers
 * listeners at once or appends to the list, and InsertMsg puts a message at the front. Unity's
 * per-frame Update then drains the list one message at a time until it is empty, handing each id
 * and parameter to the matching listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ZalvaNo
{
    public class MsgDispatch
    {
        #region 单例

        private static MsgModule _instance;
        /// <summary>
        /// Created on first use: initializes the Engine if needed and adds a MsgModule to its
        /// GameObject; returns null while that GameObject is null, so each static wrapper below
        /// then does nothing.
        /// </summary>
        static MsgModule instance
        {
            get
            {
                if (_instance == null)
                {
                    if (ZalvaNo.Engine.Instance.IsInitialed == false)
                    {
                        ZalvaNo.Engine.Instance.Init();
                    }

                    GameObject go = ZalvaNo.Engine.Instance.GetGameObject();
                    if(go == null)
                    {
                        return null;
                    }
                    _instance = ZalvaNo.Engine.Instance.GetGameObject().AddComponent<MsgModule>();
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// 初始化分发类。如果未初始化，则系统会自己创建
        /// </summary>
        public static void Init()
        {
            // Once the module exists this has no further effect, so repeated calls do not add more
            // components.
            if (_instance == null)
            {
                if (ZalvaNo.Engine.Instance.IsInitialed == false)
                {
                    ZalvaNo.Engine.Instance.Init();
                }

                _instance = ZalvaNo.Engine.Instance.GetGameObject().AddComponent<MsgModule>();
            }
        }


        public static void AddListener(object id, Action<object> action)
        {
            if (instance != null)
            {
                instance.AddListener(id, action);
            }

        }

        public static void RemoveListener(object id, Action<object> action)
        {
            if (instance != null)
            {
                instance.RemoveListener(id, action);
            }

        }


        /// <summary>
        /// With executeRightNow true, listeners run before this returns; otherwise the message
        /// waits for the module's next Update.
        /// </summary>
        public static void SendMsg(object id, object param, bool executeRightNow = false)
        {
            if (instance != null)
            {
                instance.SendMsg(id, param, executeRightNow);
            }
        }


        /// <summary>
        /// 将消息插入到最前方
        /// </summary>
        public static void InsertMsg(object id, object param)
        {
            if (instance != null)
            {
                instance.InsertMsg(id, param);
            }

        }

        public static void Clear()
        {
            if (instance != null)
            {
                instance.Clear();
            }
        }

    }

    public class MsgModule : MonoBehaviour
    {
        /// <summary>
        /// Builds a separate module on a new GameObject, apart from the one MsgDispatch uses; a
        /// null name keeps Unity's default GameObject name.
        /// </summary>
        public static MsgModule Create(string name)
        {
            GameObject go = new GameObject();
            if (name != null)
            {
                go.name = name;
            }

            return go.AddComponent<MsgModule>();
        }

        /// <summary>
        /// Destroys the whole GameObject, not only the component.
        /// </summary>
        public static void Destroy(MsgModule msgModule)
        {
            GameObject.Destroy(msgModule.gameObject);
        }


        #region 消息队列
        private class Message
        {
            public object id;
            public object param;

            public Message(object id, object param)
            {
                this.id = id;
                this.param = param;
            }
        }

        private List<Message> msgQueue = new List<Message>();

        /// <summary>
        /// 清除全部消息
        /// </summary>
        public void Clear()
        {
            ClearMsg();
            ClearListener();
        }

        public void ClearListener()
        {
            // Replacing the EventSystem drops every listener at once.
            eventSystem = new EventSystem<object>();
        }

        public void ClearMsg()
        {
            lock(msgQueue)
            {
                msgQueue.Clear();
            }
        }


        #endregion

        EventSystem<object> eventSystem = new EventSystem<object>();

        public void AddListener(object id, Action<object> action)
        {
            eventSystem.AddListener(id, action);
        }

        public void RemoveListener(object id, Action<object> action)
        {
            eventSystem.RemoveListener(id, action);
        }

        public void SendMsg(object id, object param)
        {
            SendMsg(id, param, false);
        }

        public void SendMsg(object id, object param, bool executeRightNow)
        {
            if (executeRightNow)
            {
                eventSystem.Trigger(id, param);
            }
            else
            {
                lock(msgQueue)
                {
                    msgQueue.Add(new Message(id, param));
                }
            }
        }

        /// <summary>
        /// 将消息插入到最前方
        /// </summary>
        public void InsertMsg(object id, object param)
        {
            lock(msgQueue)
            {
                // Example: queue [A, B] becomes [C, A, B] after InsertMsg(C); inserting D next
                // gives [D, C, A, B], so the latest insert runs first.
                msgQueue.Insert(0, new Message(id, param));
            }
        }

        void Update()
        {
            // The queue is rechecked after each message, so messages that listeners send while
            // being called are handled in this same frame.
            while (isMsgQueueEmpty() == false)
            {
                ProcessOneMsg();
            }
        }

        void ProcessOneMsg()
        {
            Message msg = null;

            // The message is taken under the lock but handled after releasing it, so other threads
            // can queue messages while listeners run.
            lock(msgQueue)
            {
                if (msgQueue.Count > 0)
                {
                    msg = msgQueue[0];
                    msgQueue.RemoveAt(0);
                }
            }

            if (msg != null)
            {
                eventSystem.Trigger(msg.id, msg.param);
            }
        }

        bool isMsgQueueEmpty()
        {
            lock(msgQueue)
            {
                if (msgQueue.Count > 0) return false;
                else return true;
            }
        }
    }

}
