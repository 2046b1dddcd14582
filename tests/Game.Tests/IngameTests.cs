using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class IngameTests : EngineTest
{
	readonly ITestOutputHelper o;
	public IngameTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		Scenes.Register();
		Engine.LoadNow(Scenes.Level);
		SystemInit sys = SystemInit.GetInstance();
		sys.introSouldBePlayed = false;
		Engine.Run(2);
		o.WriteLine("state " + sys.State + " lines " + Constants.IngameVar.constNumberOfLines + " " + string.Join(",", Constants.IngameVar.constGoosPerLineStruct));
		IngameUI ui = sys.ingameUI;
		Material m = sys.backGraphs.iconMat;
		ui.GooBoost();
		for (int i = 0; i < 70; i++) { Engine.Step(1f/60); if (i % 10 == 0) o.WriteLine("boost " + m.color); }
		ui.GooLoose();
		for (int i = 0; i < 70; i++) { Engine.Step(1f/60); if (i % 10 == 0) o.WriteLine("loose " + m.color); }
		// energy
		Inlay inlay = sys.inlay;
		inlay.energyWeHave = 25;
		for (int i = 0; i < 300; i++) { Engine.Step(1f/60); if (i % 20 == 0) o.WriteLine("energy full " + sys.ingamePoints.energyFull + " ps " + inlay.energyBarReachedMaxParticle.isPlaying + " " + inlay.energyBarLerpedBackParticle.isPlaying); }
		// pause
		ui.ShowPause();
		Engine.Run(3);
		IngamePause p = Object.FindObjectOfType<IngamePause>();
		o.WriteLine("pause " + p + " ts " + Time.timeScale + " state " + sys.State + " icon0 " + p.missionIcons[0].gameObject.activeSelf + " " + p.missionIcons[1].gameObject.activeSelf);
		var tsx = p.missionIcons[0].GetComponent<TweenScale>();
		o.WriteLine("tw go active " + tsx.gameObject.activeInHierarchy + " started " + typeof(MonoBehaviour).GetField("started", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic).GetValue(tsx) + " awoken " + typeof(Component).GetField("awoken", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic).GetValue(tsx) + " amount " + tsx.amountPerDelta + " dur " + tsx.duration + " from " + tsx.from + " id " + tsx.ignoreTimeScale);
		for (int i = 0; i < 40; i++) { Engine.Step(1f/60); if (i % 10 == 0) o.WriteLine("icon scale " + p.missionIcons[0].transform.localScale + " " + p.missionIcons[0].GetComponent<TweenScale>().enabled + " " + p.missionIcons[0].GetComponent<TweenScale>().tweenFactor+ " " + p.missionIcons[0].GetComponent<TweenScale>().to); }
		ui.ShowPause();
		Engine.Run(3);
		o.WriteLine("after resume " + Object.FindObjectOfType<IngamePause>() + " ts " + Time.timeScale + " state " + sys.State);
		// deaths
		while (sys.swarm.gooObjects.Count > 0)
		{
			sys.swarm.gooObjects[0].GetComponent<IngameSchwarm>().GooIsDead(IngameSchwarm.GooDiesOccasion.deepFall);
			Engine.Run(2);
			o.WriteLine("goos " + sys.swarm.gooObjects.Count + " amount " + sys.currentGooAmount + " disp " + sys.ingamePoints.coPointsDisp.pointsText.text + " ui " + ui.gooCount.GetComponent<TextMesh>().text);
		}
		o.WriteLine("gameover " + GameObject.Find("GameOverPrefab") + " msg " + SystemMessages.systemMessages.lastMessage + " matte " + ThirdPersonController.matteLeft);
		foreach (var e in Engine.Exceptions) o.WriteLine(e.ToString());
		foreach (var l in Engine.Log) if (!l.StartsWith("[engine]") && l != "hero") o.WriteLine(l);
	}
}
