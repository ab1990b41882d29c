/*
 * Holds the load requests waiting their turn, first in first out, plus the flags a loader reads
 * while it works through them. CurrentWWWUrl names the download in flight, and IsInMiddleWWW only
 * tests it for null. Clear drops every waiting request except those marked ClearStillCallback. A
 * new queue starts out done and not cancelled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalvaNo
{
    public class LoadInfoQueue
    {
        public bool IsLoadDone { get; set; }
        public bool IsCancelled { get; set; }

        public bool IsInMiddleWWW
        {
            get
            {
                return CurrentWWWUrl != null;
            }
        }

        public string CurrentWWWUrl { get; set; }

        Queue<LoadInfo> mQueue = new Queue<LoadInfo>();

        public Dictionary<string, List<LoadInfo>> RestLoadInfo = new Dictionary<string, List<LoadInfo>>();
       

        public LoadInfoQueue()
        {
            IsLoadDone = true;
            IsCancelled = false;
        }

        public void Enqueue(LoadInfo info)
        {
            mQueue.Enqueue(info);
        }

        /// <summary>
        /// Dequeue and Peek pass straight to Queue&lt;T&gt;, so both throw
        /// InvalidOperationException on an empty queue; check Count() first.
        /// </summary>
        public LoadInfo Dequeue()
        {
            return mQueue.Dequeue();
        }

        public LoadInfo Peek()
        {
            return mQueue.Peek();
        }
        public void Clear()
        {
            // A download in flight cannot be removed, so it is flagged here and the coroutine
            // does not call it back when it resumes.
            if (IsInMiddleWWW)
            {
                IsCancelled = true;
            }
            List<LoadInfo> rest = new List<LoadInfo>();
            // Drains the queue and keeps only the requests marked ClearStillCallback, in their old
            // order: [a kept, b, c kept] becomes [a, c]. Neither IsCancelled nor CurrentWWWUrl is
            // reset here.
            while (mQueue.Count > 0)
            {
                LoadInfo info = mQueue.Dequeue();
                if (info.ClearStillCallback)
                    rest.Add(info);
            }
            mQueue.Clear();
            for(int i=0;i<rest.Count;++i)
            {
                mQueue.Enqueue(rest[i]);
            }
            rest.Clear();
            rest = null;
        }

        public int Count()
        {
            return mQueue.Count;
        }
        public bool Contains(string url)
        {
            // This check comes before the comparison with CurrentWWWUrl, since null == null would
            // otherwise report a null url as contained whenever nothing is downloading.
            if (url == null)
                return false;
            // The url being downloaded right now counts as contained, so duplicates still join it.
            if (url == CurrentWWWUrl)
                return true;
            
            foreach (var item in mQueue)
            {
                if (item.Url == url)
                    return true;
            }
            return false;
        }

        public void ClearNotCallback()
        {

        }
    }

}
