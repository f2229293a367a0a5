// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET through System.Net, run on a
// thread of its own; a coroutine that yields it waits until it is done. It goes through
// WebRequest.DefaultWebProxy, the setting that points a run or a test at a server on this machine.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
    public class WWW
    {
        volatile bool done;

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return done; } }

        public WWW(string url)
        {
            new Thread(() =>
            {
                try
                {
                    var request = WebRequest.Create(url);
                    request.Timeout = 10000;
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        text = reader.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            }) { IsBackground = true }.Start();
        }
    }
}
