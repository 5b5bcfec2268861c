using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ZzExplore
	{
		[Fact]
		public void Dump()
		{
			TestGame.Boot();
			var w = new StringWriter();
			foreach (var l in LocationLibrary.instance.items)
			{
				w.WriteLine("loc " + l.id + " min " + l.minSpeed + " max " + l.maxSpeed + " unlock " + l.unlockData.locationId + "/" + l.unlockData.count + " bundle " + l.bundle.url);
				foreach (var s in l.segments)
					w.WriteLine("  seg " + s.id + " first " + s.isFirst + " event " + s.isEvent + " blocks " + string.Join(",", s.blocks));
			}
			var c = Controls.instance;
			w.WriteLine("controls underC " + c.underConstructionLocation + " restartPrice " + c.firstRestartPrice.GetCount(PriceLibrary.CURRENCY[1]) + " delta " + c.restartDeltaPrice + " staminaDelay " + c.staminaDelayTimer + " dec " + c.staminaDecreaseTimer);
			foreach (var s in SkinLibrary.instance.items) w.WriteLine("skin " + s.id + " fill " + s.fillBarAmount + " power " + s.buffPower);
			w.WriteLine("cur skin " + UserData.instance.skins.GetCurrentSkin());
			w.WriteLine("boost2 eff " + BoostLibrary.instance.GetItem(2).GetEfficiency(UserData.instance.boosts.GetCurrentLevel(2)).efficiency);
			foreach (var q in QuestLibrary.instance.collectQuests) w.WriteLine("quest " + q.id + " daily " + q.isDailyQuest + " value " + q.value + " item " + q.item);
			foreach (var q in QuestLibrary.instance.distanceQuests) w.WriteLine("dquest " + q.id + " daily " + q.isDailyQuest + " value " + q.value + " coins " + q.coins + " cab " + q.cabbage + " wf " + q.withoutFail + " b " + q.boostID);
			foreach (var c2 in CellLibrary.instance.items) w.WriteLine("cell " + c2.id + " " + c2.title + " j " + c2.obstacleProperty.isJumpable + " b " + c2.obstacleProperty.isBreakable + " m " + c2.obstacleProperty.isMovable + " pit " + c2.obstacleProperty.isPit);
			foreach (var b in BuffLibrary.instance.items) w.WriteLine("buff " + b.id + " " + b.title);
			File.WriteAllText("/tmp/explore/dump.txt", w.ToString());
		}
	}
}
