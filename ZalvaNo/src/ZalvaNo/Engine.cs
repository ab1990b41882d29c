using UnityEngine;
using Object = UnityEngine.Object;

namespace ZalvaNo
{
    /// <summary>
    /// Holds the one persistent GameObject that MsgModule and Loader live on; it survives scene
    /// loads, and Init makes it again once it has been destroyed.
    /// </summary>
    public class Engine
    {
        private static Engine the_instance = null;
        public static Engine Instance
        {
            get
            {
                if (the_instance == null)
                {
                    the_instance = new Engine();
                }
                return the_instance;
            }
        }

        private GameObject mGameObject;

        public bool IsInitialed
        {
            get
            {
                return mGameObject != null;
            }
        }

        public void Init()
        {
            if (IsInitialed)
                return;
            mGameObject = new GameObject("ZalvaNo.Engine");
            Object.DontDestroyOnLoad(mGameObject);
        }

        public GameObject GetGameObject()
        {
            return mGameObject;
        }
    }
}
