using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class UnitTests
{
	readonly ITestOutputHelper output;
	public UnitTests(ITestOutputHelper o) { output = o; }

	static Guy Place(string name, float x, float y)
	{
		GameObject go = PoolManager.Instance.Get(Scene.Prefabs[name]);
		go.name = name;
		go.transform.position = new Vector3(x, y, 0);
		return go.GetComponent<Guy>();
	}

	void Play(int level)
	{
		TestGame.Start();
		Host.Log = s => { try { output.WriteLine(Time.time.ToString("F2") + " " + s); } catch { } };
		mGUI.Instance.Level = level;
		TestGame.PlayNextLevel();
		Spawner.Instance.StopAllCoroutines();
	}

	[Theory]
	[InlineData("Ship", 4.5f, 1.5f, 10f, 6)]
	public void Scratch(string kind, float x, float y, float t, int kill)
	{
		Play(12);
		var g = Spawner.Instance.Spawn(kind);
		if (g == null) { Host.Step(); Host.Step(); g = (Guy)UnityEngine.Object.FindObjectOfType(typeof(Guy)); if (g == null) { for (int i = 0; i < t * 2; i++) { Host.Run(0.5f); output.WriteLine(Time.time.ToString("F2") + " guys " + string.Join(",", Spawner.Instance.allGuys.ConvertAll(a => a.name + "@" + a.transform.position.x.ToString("F1") + "/" + a.transform.position.y.ToString("F1")))); } return; } }
		else g.transform.position = new Vector3(x, g.transform.position.y, 0);
		for (int i = 0; i < t * 2; i++)
		{
			if (i == (int)(t * 2 * 0.6f))
			{
				output.WriteLine("KILL");
				if (kill == 0) g.Explode(0, 100, true);
				if (kill == 1) g.Electify(99, true);
				if (kill == 3) foreach (var o in Spawner.Instance.allGuys.ToArray()) if (o != g) o.Explode(0, 100, true);
				if (kill == 4) TestGame.Fire("HolderTop", g.transform.position.x, g.transform.position.y, 0.5f);
				if (kill == 5) { foreach (var o in Spawner.Instance.allGuys.ToArray()) o.OnSpellCasted(g.transform.position + Vector3.left); }
				if (kill == 6) for (int k = 0; k < 20; k++) { TestGame.Fire("HolderBack", g.transform.position.x, g.transform.position.y + 1, 1.1f); output.WriteLine("frozen " + ((Ship)g).frozenEffect); }
				if (kill == 2) for (int k = 0; k < 17; k++) g.Slow(true);
			}
			Host.Run(0.5f);
			output.WriteLine(Time.time.ToString("F2") + " " + g.name + " pos " + g.transform.position + " life " + g.lifeFloat + " alive " + g.isAlive + " dragon " + DragonContoller.Instance.life + " act " + g.gameObject.activeSelf + " riders " + g.riders.Count + " guys " + string.Join(",", Spawner.Instance.allGuys.ConvertAll(a => a.name + "@" + a.transform.position.x.ToString("F1") + "/" + a.transform.position.y.ToString("F1"))));
		}
		Assert.Empty(Host.Exceptions);
	}
}
public class UnitScratch2
{
	readonly ITestOutputHelper output;
	public UnitScratch2(ITestOutputHelper o) { output = o; }
	[Fact]
	public void Lvl()
	{
		TestGame.Start();
		Host.Log = s => { try { output.WriteLine(Time.time.ToString("F2") + " " + s); } catch { } };
		mGUI.Instance.Level = 8;
		TestGame.PlayNextLevel();
		Host.Run(30);
		output.WriteLine("tut " + mGUI.Instance.SpecialTutorial + " speed " + Logic.gameSpeed + " ts " + Time.timeScale);
		TestGame.Tap("TimeStopButton");
		output.WriteLine("tut " + mGUI.Instance.SpecialTutorial + " speed " + Logic.gameSpeed + " ts " + Time.timeScale);
		var ship = (Ship)UnityEngine.Object.FindObjectOfType(typeof(Ship));
		output.WriteLine("ship " + ship.transform.position + " mana " + DragonContoller.Instance.mana);
		for (int i = 0; i < 6; i++) { TestGame.Fire("HolderBack", 4, 2.5f, 1.2f); output.WriteLine("frozen " + ship.frozenEffect + " ship " + ship.transform.position + " mana " + DragonContoller.Instance.mana); }
	}
}
