// Stand-in for the internet time server (timeController asks a web site only for its Date header): a loopback HTTP
// server that answers every request, sent to it as a proxy, with the current date in its Date header; while
// `offline`, it closes each connection unanswered, as for a device without internet.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class internetTimeServer : IDisposable {
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public Uri address { get; }
    public bool offline;

    public internetTimeServer() {
        listener.Start();
        address = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
        Task.Run(serve);
    }

    async Task serve() {
        while (true) {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
            using (client) {
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[8192];
                string request = "";
                while (!request.Contains("\r\n\r\n")) {
                    int read = await stream.ReadAsync(buffer, 0, buffer.Length);
                    if (read == 0) break;
                    request += Encoding.ASCII.GetString(buffer, 0, read);
                }
                if (offline) continue;
                string reply = "HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("r") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }
        }
    }

    public void Dispose() {
        listener.Stop();
    }
}
