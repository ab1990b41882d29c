using UnityEngine;

namespace ZalvaNo
{
    /// <summary>
    /// One request to the Loader: what to load, how, and whom to call back.
    /// </summary>
    public class LoadInfo
    {
        public string Url { get; set; }
        /// <summary>The queue (>= 0) the load waits in; each category loads one url at a time.</summary>
        public int Category { get; set; }
        public LoadCallback Callback { get; set; }
        public object Param { get; set; }
        public WWWEnum Type { get; set; }
        /// <summary>When set, the url is posted with this form.</summary>
        public WWWForm Form { get; set; }
        /// <summary>Saves a downloaded file under the Loader's save path; later loads read it.</summary>
        public bool IsSaveFile { get; set; }
        /// <summary>Un-shifts the bytes before they are used.</summary>
        public bool NeedDecode { get; set; }
        /// <summary>Keeps the result under this tag, so a later Load returns it at once.</summary>
        public string ManageTag { get; set; }
        /// <summary>A kept result survives clearing unless the clear asks for it.</summary>
        public bool DontDestroy { get; set; }
        /// <summary>Loads at once instead of waiting in the queue.</summary>
        public bool DownloadNow { get; set; }
        /// <summary>Skips the check for a saved file and for the same url in flight.</summary>
        public bool ForceLoadOriginURL { get; set; }
        /// <summary>Still calls back after the queue has been cleared.</summary>
        public bool ClearStillCallback { get; set; }
        /// <summary>A download that is not saved yet waits in the category's second queue.</summary>
        public bool IsChangeCategory { get; set; }
    }
}
