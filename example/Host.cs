// Unity's part: lays out the scenes, runs the frames, takes clicks, keys, collisions and clients a line each.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// One frame is 0.02 s: every input line is followed by one Step of it, and wait turns seconds
	/// into frames with it, so "wait 3" runs 150 extra frames.
	/// </summary>
	const float Frame = 0.02f;

	public static void Main() => Run(Console.In);

	public static void Run(TextReader input)
	{
		// Reset empties the scene and pending invokes before loadLevel is wired and level 0 is
		// built, so each Run starts from nothing. The new objects get Awake and Start on the first
		// Step, not here.
		Engine.Reset();
		Engine.loadLevel = Load;
		Load(0);
		// The loop stops once Application.quitting is set or input runs out. clicked is cleared
		// only after the line's command and its Step, so OnGUI sees a click in that one frame.
		for (string line; !Application.quitting && (line = input.ReadLine()) != null; GUILayout.clicked = null)
		{
			try { Command(line.Split(' '), line); }
			catch (Exception e) { Console.WriteLine(e.Message); }
			Engine.Step(Frame);
		}
	}

	static void Load(int level)
	{
		// Level 1 is the end screen. It holds only the End object and prints the name stored under
		// Winner, which is empty if none was set.
		if (level == 1)
		{
			new GameObject("End").AddComponent<end>();
			Console.WriteLine("Winner: " + PlayerPrefs.GetString("Winner"));
			return;
		}
		var server = new GameObject("Server");
		server.AddComponent<ServerPlayerManager>();
		var manager = server.AddComponent<ServerNetworkManager>();
		(manager.timer, manager.lblServerCommandCaption, manager.lblServerIP, manager.lblServerPort) = (Label("Timer"), Label("Caption"), Label("IP"), Label("Port"));
		manager.timer.text = "180";
		manager.serverMessagePanel = new GameObject("Messages").transform;
		manager.serverMessageInfo = Prefab("Message");
		manager.serverMessageInfo.AddComponent<ServerInfoItem>().lblServerInfo = manager.serverMessageInfo.AddComponent<Text>();
		// Prefabs are inactive, so Engine.Active skips them and they get no messages and are not
		// listed by look. Copies made with Object.Instantiate start active, because each copy is a
		// new GameObject.
		var player = Prefab("Player");
		player.tag = "Player";
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<BoxCollider2D>();
		player.AddComponent<NetworkView>();
		player.AddComponent<Character>();
		player.AddComponent<Moartea>();
		var bullet = Prefab("Bullet");
		bullet.AddComponent<BulletLimits>().Seconds = 2;
		player.AddComponent<Fire>().bulletPrefab = bullet;
		new GameObject("PlayerInfo").AddComponent<PlayerInfo>().playerInfo = player;
		new GameObject("Platform").tag = "platform";
		new GameObject("Destroyer").tag = "destroyer";
		new GameObject("Cloud").AddComponent<Clouds_speed>();
		var hero = new GameObject("Hero") { tag = "Player" };
		hero.AddComponent<Rigidbody2D>();
		hero.AddComponent<PlayersControl>();
		hero.AddComponent<Hit>();
	}

	static Text Label(string name) => new GameObject(name).AddComponent<Text>();

	static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static void Command(string[] a, string line)
	{
		var players = (ServerPlayerManager)UnityEngine.Object.FindObjectOfType(typeof(ServerPlayerManager));
		Func<string, NetworkPlayer> client = number => Network.connections.Find(p => p.ToString() == number);
		// A numeric name picks that client's player object from players.players. Any other name
		// picks the first active object with that name. A null from either throws.
		Func<string, GameObject> find = name => (int.TryParse(name, out _) ? players.players[client(name)] : Engine.Active().Find(g => g.name == name)) as GameObject
			?? throw new ArgumentException("no object " + name);
		Action<GameObject, GameObject> hit = (go, other) => go.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other, rigidbody = other.GetComponent<Rigidbody2D>() });
		switch (a[0])
		{
			// Substring(6) keeps everything after "click ", so "click Start Server" clicks the
			// button text "Start Server".
			case "click": GUILayout.clicked = line.Substring(6); break;
			case "call": find(a[1]).SendMessage(a[2]); break;
			case "join": if (!Network.Connect("127.0.0.1", int.Parse(a[1]))) Console.WriteLine("refused"); break;
			case "leave": Network.CloseConnection(client(a[1]), true); break;
			case "input": players.handlePlayerInput(client(a[1]), a.Skip(2).Select(byte.Parse).ToArray(), new NetworkMessageInfo { sender = client(a[1]) }); break;
			case "name": players.setPlayerName(client(a[1]), string.Join(" ", a.Skip(2)), new NetworkMessageInfo { sender = client(a[1]) }); break;
			// The collision is sent both ways: each object gets OnCollisionEnter2D with the other
			// as gameObject.
			case "hit": var (first, second) = (find(a[1]), find(a[2])); hit(first, second); hit(second, first); break;
			// keys replaces the whole held set, so a bare "keys" releases every key.
			case "keys": Input.held = a.Skip(1).Select(Enum.Parse<KeyCode>).ToHashSet(); break;
			// These frames come on top of the one after the line, so "wait 0.9" adds 45 Steps.
			case "wait": for (int i = 0; i < Math.Round(double.Parse(a[1]) / Frame); i++) Engine.Step(Frame); break;
			case "look": Engine.Active().ForEach(go => Console.WriteLine(go.name + " " + go.transform.position + " " + go.GetComponent<Text>()?.text
				+ (go.GetComponent<Character>() is Character c ? c.playerName + " deaths " + c.deaths : ""))); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}
}
