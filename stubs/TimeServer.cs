// Stand-in for the game's time server (asked by src/TimeManager.cs): a small HTTP server on
// 127.0.0.1 that answers every GET with the machine's current local time as text DateTime.TryParse
// reads ("yyyy-MM-dd HH:mm:ss"). Host hooks:
//   string TimeServer.Start()   starts it on a free port (once) and returns "http://127.0.0.1:PORT/time"
//   TimeServer.Stop()           stops it
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Serves every request on a background thread bound to a loopback port the system picks. Stop
/// closes the listener, which makes AcceptTcpClient throw; Serve then returns, so the Join in Stop
/// can finish.
/// </summary>
public static class TimeServer
{
    private static TcpListener listener;
    private static Thread thread;
    private static string url;

    public static string Start()
    {
        if (listener != null) return url;
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/time";
        TcpListener l = listener;
        thread = new Thread(() => Serve(l));
        thread.IsBackground = true;
        thread.Start();
        return url;
    }

    public static void Stop()
    {
        if (listener == null) return;
        listener.Stop();
        thread.Join();
        listener = null;
        thread = null;
        url = null;
    }

    private static void Serve(TcpListener l)
    {
        while (true)
        {
            TcpClient client;
            try { client = l.AcceptTcpClient(); }
            catch (SocketException) { return; }
            catch (ObjectDisposedException) { return; }
            try { Answer(client); }
            catch (IOException) { }
            catch (SocketException) { }
            finally { client.Close(); }
        }
    }

    private static void Answer(TcpClient client)
    {
        client.ReceiveTimeout = 5000;
        NetworkStream stream = client.GetStream();
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        string requestLine = reader.ReadLine() ?? "";
        string line;
        while (!string.IsNullOrEmpty(line = reader.ReadLine())) { } // skip the headers

        string status = "200 OK";
        string body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        if (!requestLine.StartsWith("GET ", StringComparison.Ordinal))
        {
            status = "405 Method Not Allowed";
            body = "";
        }
        byte[] bodyBytes = Encoding.ASCII.GetBytes(body);
        string head = "HTTP/1.1 " + status + "\r\n"
            + "Content-Type: text/plain\r\n"
            + "Content-Length: " + bodyBytes.Length + "\r\n"
            + "Connection: close\r\n\r\n";
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(bodyBytes, 0, bodyBytes.Length);
    }
}
