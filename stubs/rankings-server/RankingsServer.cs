// Stand-in for the game's rankings server (a game server, not rebuilt): serves
// GET /rsd/syn.php?I=ids&M=me&S=score&H=hash on 127.0.0.1. It checks H, the MD5 the client sends
// of I + ".lib" + S + M, keeps the best score of M, and answers `id:score<br />` for every id of I
// it holds a score for. Memory only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class RankingsServer
{
    readonly HttpListener m_listener = new HttpListener();
    readonly Dictionary<string, int> m_best = new Dictionary<string, int>();

    public RankingsServer(int port)
    {
        m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        m_listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        m_listener.Close();
    }

    void Serve()
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = m_listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            int status;
            string body = Answer(ctx.Request, out status);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/html";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    string Answer(HttpListenerRequest request, out int status)
    {
        string ids = request.QueryString["I"], me = request.QueryString["M"], score = request.QueryString["S"], hash = request.QueryString["H"];
        int value;
        if (request.Url.AbsolutePath != "/rsd/syn.php" || ids == null || me == null || !int.TryParse(score, out value))
        {
            status = 404;
            return "#unknown request";
        }
        if (hash != Md5(ids + ".lib" + score + me))
        {
            status = 403;
            return "#bad hash";
        }
        StringBuilder sb = new StringBuilder();
        lock (m_best)
        {
            int best;
            if (!m_best.TryGetValue(me, out best) || value > best)
            {
                m_best[me] = value;
            }
            foreach (string id in ids.Split(','))
            {
                if (m_best.TryGetValue(id, out best))
                {
                    sb.Append(id + ":" + best + "<br />");
                }
            }
        }
        status = 200;
        return sb.ToString();
    }

    static string Md5(string s)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
    }

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
        RankingsServer server = new RankingsServer(port);
        server.Start();
        Console.WriteLine("rankings server on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
