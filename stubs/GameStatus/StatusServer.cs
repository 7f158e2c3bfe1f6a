// Stand-in for the game's status server: it listens on 127.0.0.1 and answers a GET whose path ends
// in /game_ready.txt with the text it was given ("1" ready, "0" not ready). The game reaches it as
// an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so the request names the full URL.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class StatusServer : IDisposable
{
    readonly TcpListener listener;
    readonly string answer;

    /// <summary>Starts listening; port 0 takes a free port, which Port then tells.</summary>
    public StatusServer(int port, string answer)
    {
        this.answer = answer;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Serve);
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(client));
        }
    }

    async Task Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = ((await reader.ReadLineAsync()) ?? "").Split(' ');
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
            string path = request.Length > 1 ? request[1].Split('?')[0] : "";
            bool found = request[0] == "GET" && path.EndsWith("/game_ready.txt");
            string body = found ? answer : "not found";
            string head = (found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: "
                + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n";
            byte[] response = Encoding.UTF8.GetBytes(head + body);
            await stream.WriteAsync(response, 0, response.Length);
        }
    }

    public void Dispose() => listener.Stop();

    /// <summary>GameStatus PORT TEXT: serves TEXT until the process is stopped.</summary>
    public static void Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: GameStatus PORT TEXT");
            Environment.Exit(2);
        }
        using (StatusServer server = new StatusServer(int.Parse(args[0]), args[1]))
        {
            Console.WriteLine("game status on 127.0.0.1:" + server.Port + " answers \"" + args[1] + "\"");
            Task.Delay(-1).Wait();
        }
    }
}
