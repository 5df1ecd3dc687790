// The start: loads MenuScene and runs the player loop in frames of 1/60 s of game time, taking the
// player's actions one per line from standard input. With --offline the phone has no network.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The save folder comes from GAME_DATA_PATH when that variable is set, or else from
            // save/device under the working directory, and Host gets it before any scene loads.
            string saves = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Environment.CurrentDirectory, "save", "device");
            Host.DataPath = saves;
            // When APP42_SERVER_PATH is unset, the server folder sits beside the save folder: a
            // save path of /work/save/device gives /work/save/app42-server.
            com.shephertz.app42.paas.sdk.csharp.App42API.ServerFolder = Environment.GetEnvironmentVariable("APP42_SERVER_PATH") ??
                Path.Combine(Path.GetDirectoryName(saves), "app42-server");
            // Without this call the default web proxy is never set to the loopback listener.
            if (!args.Contains("--offline")) Network.Start();
            // The handler is added before the first LoadScene so that the menu's own load is
            // printed too.
            Host.SceneLoaded += name => Console.WriteLine("Scene loaded: " + name);
            Scenes.Register();
            Host.LoadScene(Scenes.Menu);

            string line;
            // The loop ends when a quit is requested or when standard input ends, which makes
            // ReadLine return null.
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // A blank line is skipped without running a frame.
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                string answer = Act(line.Trim());
                if (answer != null) Console.WriteLine(answer);
            }
            if (Host.QuitRequested) Console.WriteLine("Application quit");
            // Preferences are saved however the loop ended.
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>One action of the player, then the frames that follow it; what it shows, if anything.</summary>
        public static string Act(string line)
        {
            // Splitting into at most two parts keeps every space after the action word, so "type
            // NameField John Smith" gives the action "type" and the argument "NameField John
            // Smith".
            string[] words = line.Split(' ', 2);
            string arg = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "click":
                    if (!Host.Click(arg)) return "  no such object on screen";
                    break;
                case "type":
                    string[] typed = arg.Split(' ', 2);
                    // GameObject.Find returns only active objects, and the null-conditional turns
                    // a missing object into a null field.
                    UnityEngine.UI.InputField field = GameObject.Find(typed[0])?.GetComponent<UnityEngine.UI.InputField>();
                    if (field == null) return "  no such field on screen";
                    field.text = typed.Length > 1 ? typed[1] : string.Empty;
                    break;
                case "tap": Host.Tap(); break;
                // The argument must be the name of a KeyCode member, such as Space.
                case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
                case "wait":
                    // The seconds are parsed with the invariant culture, so "0.5" reads the same
                    // in every locale; the return skips the Host.Step that the other actions get.
                    Host.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    return null;
                case "touch":
                    if (!Player.Touch(arg)) return "  nothing with that tag";
                    break;
                case "land":
                    if (!Player.Land()) return "  no floor under the runner";
                    break;
                case "pause": Host.Pause(); break;
                // Show only reads the screen, so it returns without running a frame.
                case "show": return Show();
                default: return "  unknown action (click NAME, type NAME TEXT, tap, key KEY, wait SECONDS, touch TAG, land, pause, show)";
            }
            // Each action that succeeded, other than wait and show, is followed by exactly one
            // frame; failed actions return early and run none.
            Host.Step();
            return null;
        }

        /// <summary>The name and text of every Text on screen.</summary>
        public static string Show() =>
            string.Join("\n", UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(t => "  " + t.name + ": " + t.text.Replace("\n", " ")));
    }

    /// <summary>The phone's network: a loopback listener that answers every request with 200, set
    /// as .NET's proxy, so the internet check and the stand-ins reach it and nothing else.</summary>
    public static class Network
    {
        /// <summary>
        /// The one listener shared by Start and Serve; it is created on the first Start.
        /// </summary>
        static TcpListener listener;

        public static void Start()
        {
            if (listener == null)
            {
                // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
                // below.
                listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }
            // Every call sets the proxy again, so Start after Stop restores the network without a
            // second listener.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        }

        public static void Stop()
        {
            // Only the proxy is cleared; the listener and its thread keep running.
            WebRequest.DefaultWebProxy = null;
        }

        static void Serve()
        {
            while (true)
            {
                // The accept blocks this background thread, and each connection is answered on a
                // pool thread so that slow clients do not hold up the next accept.
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    using (client)
                    {
                        NetworkStream stream = client.GetStream();
                        var request = new StringBuilder();
                        var buffer = new byte[1024];
                        int read;
                        // Reading stops at the blank line that ends the headers, or when the
                        // client closes; any body is not read.
                        while (!request.ToString().Contains("\r\n\r\n") && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                            request.Append(Encoding.ASCII.GetString(buffer, 0, read));
                        // Each request gets the same empty 200 reply with Connection: close, and
                        // the using block closes the client after it is written.
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                    }
                });
            }
        }
    }
}
