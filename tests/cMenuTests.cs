/*
 * Runs the splash and the main menu from cPlay.start on seed 1. Buttons are hit at mouse y 468,
 * 388, 318 and 248, which is GUI y 300, 380, 450 and 520. The tests use these for New Game, Load
 * Game, More Games and Exit.
 */
using Xunit;
using UnityEngine;

public class cMenuTests
{
	[Fact]
	public void splashFadesInAndOutThenLoadsMainMenu()
	{
		cPlay.start(1);
		cPlay.run("1");
		Assert.True(cPlay.drawn("DrawTexture m_logoTexture1"));
		Assert.True(cPlay.drawn("DrawTexture m_whiteTexture (0, 0, 1024, 768) alpha 0.50"));
		// The splash is still showing at 6.92 seconds and has given way to MainMenu by 7.12.
		cPlay.run("5.9");
		Assert.Equal("SplashScreen", cEngine.m_level);
		cPlay.run("0.2");
		Assert.Equal("MainMenu", cEngine.m_level);
	}

	[Fact]
	public void hoverHighlightsAndNewGameStartsLevelZero()
	{
		cPlay.start(1);
		cPlay.run("7.2", "0.1 mouse:500,468");
		Assert.True(cPlay.drawn("Label m_btnTextures[1] (256, 274"));
		Assert.True(cPlay.drawn("Label m_btnTextures[2] (256, 346"));
		Assert.Equal(1, cPlay.count("Play m_sndButtonOver"));
		cGlobal.setCurrentLevel(9);
		cGlobal.setLives(1);
		cGlobal.setSpeedUp(1);
		cGlobal.setEnemyDef(1);
		// The values set before New Game must be reset: 3 lives, and speed-up and enemyDef back to
		// 0.
		cPlay.run("0.02 click", "1.1");
		Assert.Equal("GameLevel", cEngine.m_level);
		Assert.Contains("Starting level 0", cPlay.printed);
		Assert.Equal((3, 0, 0), (cGlobal.getLives(), cPlay.player.getSpeedUp(), cPlay.player.enemyDef()));
	}

	[Fact]
	public void loadGameStartsTheSavedLevelOrElseANewGame()
	{
		cPlay.loadGame(1, "Player 4 1234 2 3 2 1 0 1 0");
		Assert.Contains("Starting level 4", cPlay.printed);
		Assert.Equal((1234, 2), (cGlobal.getScores(), cGlobal.getLives()));
		cPlayer p = cPlay.player;
		Assert.Equal(new[] { 3, 2, 1, 0, 1, 0 }, new[] { p.getNumBombCan(), p.getExpLen(), p.getCtrlBomb(), p.getWallWalk(), p.getBombWalk(), p.fireDef() });

		// With no save.txt in the fresh folder, Load Game starts a new game from level 0.
		cPlay.start(1);
		cPlay.run("7.2", "0.02 mouse:500,388 click", "1.1");
		Assert.Contains("Starting level 0", cPlay.printed);
		Assert.Equal((0, 3, 1), (cGlobal.getScores(), cGlobal.getLives(), cPlay.player.getNumBombCan()));
	}

	[Fact]
	public void moreGamesOpensTheUrlAndExitQuits()
	{
		cPlay.start(1);
		cPlay.run("7.2", "0.02 mouse:500,318 click", "1.1");
		Assert.Contains("OpenURL " + cGlobal.m_gameURL, cPlay.printed);
		Assert.Equal("MainMenu", cEngine.m_level);
		cPlay.run("0.02 mouse:500,248 click", "0.9");
		// Quit comes between 0.92 and 1.12 seconds after the Exit click, and it is the last line
		// printed.
		Assert.DoesNotContain("Quit", cPlay.printed);
		cPlay.run("0.2");
		Assert.EndsWith("OpenURL " + cGlobal.m_gameURL + "\nQuit\n", cPlay.printed);
		Assert.Equal(2, cPlay.count("OpenURL"));
		Assert.True(cEngine.m_quit);
	}
}
