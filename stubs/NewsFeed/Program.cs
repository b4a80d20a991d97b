// Stand-in for the news feed server: answers GET ...?s=SYMBOL on 127.0.0.1 at the port given on
// the command line with that symbol's headlines from headlines.tsv, newest first, as RSS 2.0.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Syndication;
using System.Xml;

namespace NewsFeed
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Columns: symbol, publish time in UTC, title, summary, link; the first line names them.
            string[][] rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "headlines.tsv"))
                .Skip(1).Select(line => line.Split('\t')).ToArray();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string symbol = context.Request.QueryString["s"] ?? "";
                var items = rows.Where(row => string.Equals(row[0], symbol, StringComparison.OrdinalIgnoreCase))
                    .Select(row => new SyndicationItem(row[2], null, new Uri(row[4]))
                    {
                        Summary = new TextSyndicationContent(row[3]),
                        PublishDate = DateTimeOffset.Parse(row[1], CultureInfo.InvariantCulture)
                    })
                    .OrderByDescending(item => item.PublishDate).ToList();
                if (items.Count == 0)
                {
                    items.Add(new SyndicationItem("RSS feed not found for " + symbol, null, null));
                }
                var feed = new SyndicationFeed(symbol + " headlines", "", null, items);
                context.Response.ContentType = "application/rss+xml";
                using (XmlWriter writer = XmlWriter.Create(context.Response.OutputStream))
                {
                    new Rss20FeedFormatter(feed).WriteTo(writer);
                }
                context.Response.Close();
            }
        }
    }
}
