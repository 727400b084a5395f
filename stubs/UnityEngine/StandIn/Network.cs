// Stand-in for the Unity engine: the device's name lookup. A host the code names ("name" or "name:port") that the
// start maps in Player.Hosts is reached at the address it is mapped to (a server stand-in on this machine);
// every other address is reached as it is.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Network
    {
        internal static readonly Dictionary<string, string> Hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal static Uri Resolve(Uri uri)
        {
            if (uri.IsFile)
                return uri;
            string to;
            if (!Hosts.TryGetValue(uri.Host + ":" + uri.Port, out to) && !Hosts.TryGetValue(uri.Host, out to))
                return uri;
            UriBuilder b = new UriBuilder(uri);
            int colon = to.LastIndexOf(':');
            b.Host = colon > 0 ? to.Substring(0, colon) : to;
            if (colon > 0)
                b.Port = int.Parse(to.Substring(colon + 1));
            return b.Uri;
        }
    }
}
