// Stand-in for the game's stats server: answers the actions WebRequestManager sends, signed with
// the hash it checks. It never grants no-ads or mission packs and refuses every promo code.
// Usage: StatsServer PORT [--key KEY] [--stats FILE] [--no-stats]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

public static class Program
{
    static string key = "YOUR_HASH_KEY";
    static string statsFile = "stats.csv";
    static bool acceptStats = true;

    public static int Main(string[] args)
    {
        int port = int.Parse(args[0]);
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--key") key = args[++i];
            else if (args[i] == "--stats") statsFile = args[++i];
            else if (args[i] == "--no-stats") acceptStats = false;
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Stats server listening on 127.0.0.1:" + port);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            JsonObject answer = Answer(form);
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static JsonObject Answer(NameValueCollection form)
    {
        string action = form["action"];
        Console.WriteLine("Request " + action + ": " + string.Join(", ", form.AllKeys.Select(k => k + "=" + form[k])));
        JsonObject answer = new JsonObject();
        switch (action)
        {
            case "stSe":
                answer["id"] = Guid.NewGuid().ToString("N");
                answer["stats"] = acceptStats;
                break;
            case "adLd":
            case "adGf":
                File.AppendAllText(statsFile, string.Join(";", form.AllKeys.Where(k => k != "hash").Select(k => k + "=" + form[k])) + Environment.NewLine);
                answer["stats"] = acceptStats;
                break;
            case "stBt":
                answer["ads"] = false;
                break;
            case "miBt":
                answer["missions"] = new JsonObject { ["5+6"] = false };
                break;
            case "proCo":
                answer["error"] = "This promo code is not valid";
                break;
            default:
                answer["error"] = "Unknown action";
                break;
        }
        answer["hash"] = Hash(Signed(answer));
        return answer;
    }

    // The values in document order, as the game joins them before it checks the hash.
    static string Signed(JsonObject json)
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, JsonNode> field in json)
        {
            if (field.Key == "hash" || field.Key == "action") continue;
            if (field.Value is JsonObject) sb.Append(Signed((JsonObject)field.Value));
            else if (field.Value.GetValueKind() == System.Text.Json.JsonValueKind.True) sb.Append("1");
            else if (field.Value.GetValueKind() == System.Text.Json.JsonValueKind.False) sb.Append("0");
            else sb.Append(field.Value.GetValue<string>());
        }
        return sb.ToString();
    }

    static string Hash(string data)
    {
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(data + key)));
    }
}
