/*
 * Downloads one URL with Unity's WWW inside a coroutine and exposes its progress and result as
 * read-only properties. Download starts the coroutine at most once per instance. While the
 * transfer runs, the handler is called every frame with the current progress. When it ends, IsDone
 * is set, and Bytes, Text and Asset are filled if there is no error. The WWW is then disposed and
 * the handler is called one last time.
 */
using System;
using System.Collections;
using Cymevel.Mercenary2.Resource.Internal;

namespace Cymevel.Mercenary2.Resource.Internal
{
    public sealed class LJResWWW
    {
        /// <summary>
        /// Seconds a download may show zero progress before it is abandoned as not responding.
        /// </summary>
        private const float MaxDownloadTime = 5F;
        private const float MaxErrorTime = 300F;

        private string url;
        private ResWWWHandler handler;
        private float beginDownloadTime;
        private bool isBegin;

        public LJResWWW(string url, ResWWWHandler handler)
        {
            this.url = url;
            this.handler = handler;

            // Error, Bytes and Text start empty rather than null.
            Error = string.Empty;
            Bytes = new byte[0];
            Text = string.Empty;
            Progress = 0;

            Asset = null;
        }

        public float Progress
        {
            get;
            private set;
        }

        public uint DownloadedSize
        {
            get;
            private set;
        }

        public bool IsDone
        {
            get;
            private set;
        }

        public string Error
        {
            get;
            private set;
        }

        public byte[] Bytes
        {
            get;
            private set;
        }

        public string Text
        {
            get;
            private set;
        }

        public UnityEngine.AssetBundle Asset
        {
            get;
            private set;
        }

        public void Download()
        {
            if (isBegin)
                return;
            isBegin = true;

            LJCoroutiner.StartCoroutine(CreateWWW());
        }

        private IEnumerator CreateWWW()
        {
            UnityEngine.WWW www = null;
			
			// A query parameter v carries the seconds elapsed since a fixed date, so each request
			// URL differs. It is joined with & when the URL already has a query, and with ?
			// otherwise.
			TimeSpan sp = DateTime.Now - new DateTime(1900, 1, 1);
            if (url.Contains("?"))
                www = new UnityEngine.WWW(string.Format("{0}&v={1}", url, sp.TotalSeconds));
            else
                www = new UnityEngine.WWW(string.Format("{0}?v={1}", url, sp.TotalSeconds));

            if (www == null)
                yield break;

            www.threadPriority = UnityEngine.ThreadPriority.Normal;
            beginDownloadTime = LJTime.RealTime;

            while (!www.isDone)
            {
                Progress = www.progress;
                DownloadedSize = (uint)www.bytesDownloaded;

                // Only a download still at zero progress is timed out. With MaxDownloadTime at 5,
                // a request showing no progress 5.1 seconds after it began stops with the error
                // "Has no response."
                if (www.progress < 0.000001f && LJTime.RealTime - beginDownloadTime > MaxDownloadTime)
                {
                    Error = "Has no response.";
                    break;
                }

                if (handler != null)
                    handler(this);

                yield return null;
            }

            IsDone = true;
            Progress = www.progress;
            DownloadedSize = (uint)www.bytesDownloaded;

            // A WWW error replaces the timeout message. Any error leaves Bytes, Text and Asset at
            // their empty starting values.
            if (www.error != null)
                Error = www.error;

            if (string.IsNullOrEmpty(Error))
            {
                Bytes = www.bytes;
                if (Bytes == null)
                    Bytes = new byte[0];

                Text = www.text;
                if (Text == null)
                    Text = string.Empty;

                Asset = www.assetBundle;
            }

            www.Dispose();
            www = null;

            if (handler != null)
                handler(this);
        }
    }
}
