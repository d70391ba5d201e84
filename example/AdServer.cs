// The cross-promotion server's part, on this machine: a small HTTP server on the loopback that
// answers a proxied GET with the file of the URL's last segment from example/ad/, else 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class AdServer
{
    public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public int port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public AdServer()
    {
        foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "ad"))) files[Path.GetFileName(f)] = File.ReadAllBytes(f);
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>Points the standard proxy setting at this server, unless the run set one.</summary>
    public static AdServer Proxy()
    {
        if (Environment.GetEnvironmentVariable("http_proxy") != null) return null;
        AdServer server = new AdServer();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.port);
        return server;
    }

    async Task Serve()
    {
        while (true)
        {
            using (TcpClient client = await listener.AcceptTcpClientAsync())
            using (NetworkStream stream = client.GetStream())
            {
                string request = new StreamReader(stream, Encoding.ASCII).ReadLine() ?? "";
                string[] parts = request.Split(' ');
                string name = parts.Length > 1 ? parts[1].Substring(parts[1].LastIndexOf('/') + 1) : "";
                byte[] body;
                bool found = files.TryGetValue(name, out body);
                if (!found) body = Encoding.ASCII.GetBytes("not found");
                byte[] head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(head, 0, head.Length);
                await stream.WriteAsync(body, 0, body.Length);
            }
        }
    }
}
