// Stand-in for the game's servers: command line start of the loopback server.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5080;
			string key = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[++i]);
				}
				else if (args[i] == "--key")
				{
					key = args[++i];
				}
			}
			if (key == null)
			{
				key = FindKey(Directory.GetCurrentDirectory()) ?? FindKey(AppContext.BaseDirectory) ?? "dev-key";
			}
			using (StubServer server = StubServer.Start(port, key, Console.Out))
			{
				ManualResetEventSlim stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (sender, e) =>
				{
					e.Cancel = true;
					stop.Set();
				};
				Thread reader = new Thread(() =>
				{
					while (Console.In.ReadLine() != null)
					{
					}
					stop.Set();
				});
				reader.IsBackground = true;
				reader.Start();
				Console.WriteLine("listening on " + server.Url);
				stop.Wait();
			}
			return 0;
		}

		// The key of the settings asset the game loads (Resources/CyraRelSettings.json), looked for
		// in this folder and its parents.
		private static string FindKey(string folder)
		{
			for (DirectoryInfo dir = new DirectoryInfo(folder); dir != null; dir = dir.Parent)
			{
				string file = Path.Combine(dir.FullName, "Resources", "CyraRelSettings.json");
				if (File.Exists(file))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					{
						JsonElement key;
						if (doc.RootElement.TryGetProperty("m_azureKey", out key) && key.ValueKind == JsonValueKind.String)
						{
							return key.GetString();
						}
					}
				}
			}
			return null;
		}
	}
}
