/*
 * Drives the whole game through Host.Run with scripted command lines, then checks the printed
 * console text or the scene left in Engine. Run points Console at a StringWriter, and Host.Run
 * resets the engine first, so each Run starts from a fresh level. The scene from the last Run
 * stays for All and Get to inspect. Engine, Network, Input and Console are static and shared, so
 * tests must not run in parallel, which the assembly attribute ensures.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// The test names pair the five bytes after the client number, in order, with left, right,
	/// jump, down and fire.
	/// </summary>
	const string Start = "click Start Server", Join = "join 5300", Fire = "input 1 0 0 0 0 1";

	/// <summary>
	/// Console output is not restored afterwards. Each call captures only what its own lines print.
	/// </summary>
	static string Run(params string[] lines)
	{
		var output = new StringWriter();
		Console.SetOut(output);
		Host.Run(new StringReader(string.Join("\n", lines)));
		return output.ToString();
	}

	static GameObject[] All(string name) => Engine.Active().FindAll(g => g.name == name).ToArray();
	static T Get<T>(string name, int index = 0) => All(name)[index].GetComponent<T>();

	[Fact]
	public void StartServerOnceThenTheTimerCountsDown() => Assert.Contains("Timer (0.0, 0.0, 0.0) 177", Run(Start, Start, "wait 3", "look"));

	[Fact]
	public void JoinAStartedServerOnItsPortUpToFive()
	{
		// Three refusals split the output into four parts. They come from the Join before Start,
		// the wrong port 5301, and the sixth Join once five clients are in.
		var output = Run(Join, Start, "join 5301", Join, Join, Join, Join, Join, Join, "name 1 Ana", "look");
		Assert.Equal(4, output.Split("refused").Length);
		Assert.Contains("Player 1  connected from ip/port: 127.0.0.1/5300", output);
		Assert.Contains("Ana deaths 0", output);
		Assert.All(All("Player"), p => Assert.True(p.transform.position.y == 25 && Math.Abs(p.transform.position.x) <= 29));
	}

	[Fact]
	public void InputMovesRightThenLeft()
	{
		var x = Run(Start, Join, "look", "input 1 0 1 0 0 0", "wait 1", "look", "input 1 1 0 0 0 0", "wait 1", "look")
			.Split("Player (").Skip(1).Select(l => float.Parse(l.Split(',')[0])).ToArray();
		// Each "wait 1" is 50 frames plus one, and the x shift over it must fall between 4 and
		// 4.3.
		Assert.InRange(x[1] - x[0], 4, 4.3);
		Assert.InRange(x[1] - x[2], 4, 4.3);
	}

	[Fact]
	public void JumpOnlyFromTheGround()
	{
		Run(Start, Join, "input 1 0 0 1 0 0", "wait 1", "hit 1 Platform");
		Assert.Equal(14, Get<Rigidbody2D>("Player").velocity.y);
	}

	[Fact]
	public void DownMakesTheColliderATriggerForOneSecond()
	{
		Run(Start, Join, "input 1 0 0 0 1 0", "input 1 0 0 0 0 0", "wait 0.9");
		Assert.True(Get<BoxCollider2D>("Player").isTrigger);
		Run(Start, Join, "input 1 0 0 0 1 0", "input 1 0 0 0 0 0", "wait 1");
		Assert.False(Get<BoxCollider2D>("Player").isTrigger);
	}

	[Fact]
	public void FireOnceEachCooldownAndTheBulletFliesUp()
	{
		Run(Start, Join, Fire, "wait 0.7");
		// 0.72 s is 36 frames of 0.02 s at speed 8 upward from 25.6, compared to one decimal
		// place.
		Assert.Equal(25 + 0.6 + 8 * 0.72, All("Bullet").Single().transform.position.y, 1);
		Run(Start, Join, Fire, "wait 0.8");
		Assert.Equal(2, All("Bullet").Length);
	}

	[Fact]
	public void BulletGoesAfterItsSecondsOrAHitThatKnocksBack()
	{
		Assert.Contains("Destroy Bullet", Run(Start, Join, Fire, "input 1 0 0 0 0 0", "wait 2.1"));
		Assert.Empty(All("Bullet"));
		Assert.Contains("Whaam!!", Run(Start, Join, Join, Fire, "hit Bullet 2"));
		Assert.Equal(10, Get<Rigidbody2D>("Player", 1).velocity.y);
		Assert.Empty(All("Bullet"));
	}

	[Fact]
	public void DestroyerRespawnsWithADeath() => Assert.Matches(@"Player \(-?\d+\.\d, 25\.\d, 0\.0\)  deaths 1", Run(Start, Join, "input 1 0 0 1 0 0", "hit 1 Destroyer", "wait 5", "look"));

	[Fact]
	public void LeaveAndStopAreListedAndTheServerStartsAgain()
	{
		var output = Run(Start, Join, Join, "leave 2", "call Server stopServer", Start, Join, "look");
		Assert.Contains("Player disconnected", output);
		Assert.Contains("Network server disconnected", output);
		Assert.Contains("Player 3  connected", output);
		Assert.Equal(2, All("Player").Length);
	}

	[Fact]
	public void ServerInformationOnlyAfterTheStart()
	{
		Assert.Contains("IP (0.0, 0.0, 0.0) \n", Run("call Server showServerInformation", "look"));
		Assert.Contains("Port (0.0, 0.0, 0.0) 5300", Run(Start, "call Server showServerInformation", "look"));
	}

	[Fact]
	public void FewestDeathsWins() => Assert.Contains("END\nWinner: Bob", Run(Start, Join, Join, "name 1 Ana", "name 2 Bob", "hit 1 Destroyer", "wait 180"));

	[Fact]
	public void EndScreenReplaysOrEnds()
	{
		Assert.Contains("Repaly", Run(Start, "wait 180", "call End replay"));
		Assert.Single(All("Server"));
		// This holds only if the final look prints nothing, because look lists every active
		// object. Host.Run stops reading lines once Application.quitting is set.
		Assert.EndsWith("\nend\n", Run(Start, "wait 180", "call End ends", "look"));
	}

	[Fact]
	public void CloudMovesRightAndGoesBackWhenInvisible()
	{
		// Checks the cloud's x after about a second, then the reset position after
		// OnBecameInvisible.
		Assert.Contains("Cloud (51.0", Run("wait 1", "look", "call Cloud OnBecameInvisible"));
		Assert.Equal(-44, All("Cloud")[0].transform.position.x);
	}

	[Fact]
	public void HeroMovesJumpsLandsAndHits()
	{
		var output = Run(Start, Join, "keys D", "wait 1", "keys A", "wait 0.5", "keys W", "look", "hit Hero Platform", "hit Hero 1");
		Assert.Contains("Hero (2.2, 0.1, 0.0)", output);
		Assert.Contains("sare\nplatform\nWhaam!!", output);
		Assert.True(Get<Rigidbody2D>("Player").velocity.x > 0);
		Assert.False(Get<PlayersControl>("Hero").grounded);
	}
}
