// Stand-in for the analytics collector that the game's device reporter (NKAnalyticsReporter) posts its reports to,
// one form post to /<path>/<event name> a report: it runs on this machine (the host points the collector's host name
// at it) and writes each report it receives to the log, its event name and its fields.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Servers
{
    public static class AnalyticsCollector
    {
        public static long Receive(string method, string url, byte[] body)
        {
            if (method != "POST") return 405;
            string eventName = new Uri(url).Segments.Last();
            var fields = Encoding.UTF8.GetString(body ?? new byte[0]).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Split('=')).Select(kv => Uri.UnescapeDataString(kv[0]) + "=" + Uri.UnescapeDataString(kv.Length > 1 ? kv[1] : ""));
            Debug.Log("Analytics: " + eventName + " {" + string.Join(", ", fields) + "}");
            return 200;
        }
    }
}
