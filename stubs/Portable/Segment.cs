// Stand-in for Segment's Analytics client: each call is written to the trace, nothing is sent (see README).
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Segment.Model;

namespace Segment.Model
{
    public class Properties : Dictionary<string, object>
    {
    }

    public class Traits : Dictionary<string, object>
    {
    }

    public class Context : Dictionary<string, object>
    {
    }

    public class Options
    {
        public Context Context { get; private set; }

        public Options SetContext(Context context)
        {
            Context = context;
            return this;
        }
    }
}

namespace Segment
{
    public class Client
    {
        void Write(string call, string userId, string name, IDictionary<string, object> values)
        {
            var line = call + " " + userId + " " + name + " " + string.Join(",", values ?? new Dictionary<string, object>());
            if (Mvx.CanResolve<IMvxTrace>())
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Diagnostic, "Analytics", line);
        }

        public void Identify(string userId, Traits traits, Options options) { Write("Identify", userId, "", traits); }
        public void Track(string userId, string eventName, Properties properties, Options options = null) { Write("Track", userId, eventName, properties); }
        public void Page(string userId, string name, Properties properties, Options options) { Write("Page", userId, name, properties); }
        public void Screen(string userId, string name, Properties properties, Options options) { Write("Screen", userId, name, properties); }
    }

    public static class Analytics
    {
        static Client client = new Client();

        public static Client Client
        {
            get { return client; }
        }

        public static void Initialize(string writeKey)
        {
            client = new Client();
        }
    }
}
