/*
 * Checks the in-game screens: pause, the HUD, the one-sound-a-frame queue and the message window.
 * Each test starts a fresh game on seed 2 through cPlay.newGame and drives frames with input
 * lines. It then judges the game mode, the printed log and the last frame's draw list.
 */
using System.Collections.Generic;
using Xunit;
using UnityEngine;

public class cGuiTests
{
	[Fact]
	public void pauseFreezesTheGameAndItsButtonsWork()
	{
		cPlay.newGame(2);
		cPlay.run("0.02 fire1", "0.02 key:escape");
		Assert.Equal(cGame.eMODE_PAUSE, cGame.getGameMode());
		List<Vector3> before = cPlay.enemies().ConvertAll(e => e.transform.position);
		// While paused, walking leaves the player at (7,1) and the enemies where they were, and
		// the bomb dropped before the pause neither multiplies nor goes off.
		cPlay.walk("3 right", 7, 1);
		Assert.Equal(before, cPlay.enemies().ConvertAll(e => e.transform.position));
		Assert.Single(cPlay.objects("m_bombPref"));
		Assert.Equal(0, cPlay.count("Play m_sndExp"));
		Assert.True(cPlay.drawn("Label m_btnTextures[1] (256, 274"));
		// A button's hit test uses GUI y = 768 − 468 = 300, inside the button drawn from (256,
		// 274), so this click resumes the game.
		cPlay.run("0.02 mouse:500,468 click");
		Assert.Equal(cGame.eMODE_GAME, cGame.getGameMode());
		cPlay.run("0.6 key:p mouse:500,388", "0.02 click");
		Assert.Contains("OpenURL " + cGlobal.m_gameURL, cPlay.printed);
		cPlay.run("0.02 key:m");
		Assert.Equal(cGame.eMODE_GAME, cGame.getGameMode());
		// Key m alone must leave the mode unchanged; after m, a click at GUI y 768 − 318 = 450
		// must load MainMenu.
		cPlay.run("0.6 key:m mouse:500,318", "0.02 click");
		Assert.Equal("MainMenu", cEngine.m_level);
	}

	[Fact]
	public void hudShowsLivesScoreAnIconForEachBonusAndTheBonusMessage()
	{
		cPlay.newGame(2);
		int[] bonuses = { cGlobal.eBONUSTYPE_FIREUP, cGlobal.eBONUSTYPE_BOMBUP, cGlobal.eBONUSTYPE_NOCLIPBOMB, cGlobal.eBONUSTYPE_CONTROL,
			cGlobal.eBONUSTYPE_FIRESHIELD, cGlobal.eBONUSTYPE_SHIELD, cGlobal.eBONUSTYPE_NOCLIP, cGlobal.eBONUSTYPE_SPEED, cGlobal.eBONUSTYPE_SCORE };
		foreach (int b in bonuses) cPlay.player.takeBonus(b);
		cPlay.run("0.02");
		Assert.True(cPlay.drawn("Label m_digitTextures[3] (75, 14"));
		Assert.True(cPlay.drawn("Label m_digitTextures[5] (957, 14"));
		Assert.True(cPlay.drawn("Label m_digitTextures[0] (977, 14"));
		Assert.True(cPlay.drawn("Label m_digitTextures[0] (997, 14"));
		List<string> icons = cEngine.m_draws.FindAll(d => d.Contains("m_bonusIcons"));
		// Nine bonuses are taken but eight icons are expected, in this order, at x = i*70 + 6: 6,
		// 76, and so on up to 496.
		int[] expected = { 9, 1, 19, 16, 17, 21, 20, 18 };
		Assert.Equal(expected.Length, icons.Count);
		for (int i = 0; i < icons.Count; i++)
		{
			Assert.StartsWith("Label m_bonusIcons[" + expected[i] + "] (" + (i*70 + 6) + ", 698", icons[i]);
		}
		Assert.True(cPlay.drawn("DrawTexture m_bonusMess[7] (10, 100"));
		cPlay.run("2.9");
		Assert.True(cPlay.drawn("DrawTexture m_bonusMess[7]"));
		cPlay.run("0.2");
		Assert.False(cPlay.drawn("DrawTexture m_bonusMess"));
	}

	[Fact]
	public void gameSoundsAreQueuedAndPlayedOneAFrame()
	{
		cPlay.newGame(2);
		cPlay.player.takeBonus(cGlobal.eBONUSTYPE_FIREUP);
		cGame.enemyDie(0);
		// Both sounds become due in the same frame, yet the second one is expected only in the
		// next frame.
		cPlay.run("0.02");
		Assert.Contains("Play m_snd[2]", cPlay.printed);
		Assert.DoesNotContain("Play m_snd[3]", cPlay.printed);
		cPlay.run("0.02");
		Assert.Contains("Play m_snd[3]", cPlay.printed);
	}

	[Fact]
	public void messageWindowPausesTheGameUntilOk()
	{
		cPlay.newGame(2);
		cGameGUI.message("Hello", "Find the portal");
		cPlay.walk("0.5 right", 7, 1);
		Assert.Equal(cGame.eMODE_MESSAGE, cGame.getGameMode());
		// Label and button sit at the window corner (417, 141) plus (20, 30) and (20, 90). The
		// click at GUI y 768 − 518 = 250 falls within the Ok button's 231 to 281.
		Assert.True(cPlay.drawn("Window \"Hello\" (417, 141, 190, 230)"));
		Assert.True(cPlay.drawn("Label \"Find the portal\" (437, 171, 200, 100)"));
		Assert.True(cPlay.drawn("Button \"Ok\" (437, 231, 150, 50)"));
		cPlay.run("0.02 mouse:500,518 click");
		Assert.Equal(cGame.eMODE_GAME, cGame.getGameMode());
	}
}
