/*
 * Plays stretches of a level on fixed seeds, each started from a written save.txt or as a new
 * game. It checks the board, movement, bombs and chains, enemies, bonuses, the portal and death
 * against cell states, object names, score and the printed log. As the walk checks show, holding a
 * direction for 0.46 seconds moves the player one cell, and 0.92 seconds moves it two.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using UnityEngine;

public class cLevelTests
{
	[Fact]
	public void levelStartsWithItsBoardWallsEnemiesAndPlayer()
	{
		cPlay.loadGame(1, "Player 11 0 3 1 1 0 0 0 0");
		int walls = 0;
		for (int y = 0; y < 17; y++)
		{
			for (int x = 0; x < 17; x++)
			{
				// Pillars are the border and every cell whose two coordinates are both even, so
				// (2,2) is one but (2,1) is not.
				bool undest = x == 0 || y == 0 || x == 16 || y == 16 || (x % 2 == 0 && y % 2 == 0);
				Assert.Equal(undest, cGame.getCellState(x, y) == cGame.eCELL_UNDEST);
				if (cGame.getCellState(x, y) == cGame.eCELL_WALL) walls++;
			}
		}
		Assert.Equal(50, walls);
		Assert.Equal(50, cPlay.objects("wall_").Count);
		int[] types = new int[5];
		foreach (cEnemy e in cPlay.enemies())
		{
			types[e.getType()]++;
			Assert.False(e.getMatrixX() >= 6 && e.getMatrixX() <= 8 && e.getMatrixY() <= 3);
		}
		Assert.Equal(new[] { 1, 1, 1, 2, 1 }, types);
		Assert.Equal((7, 1), (cPlay.player.getMatrixX(), cPlay.player.getMatrixY()));
		Assert.Equal((7, 1), (cGame.fromRealToMatrixX(cPlay.player.transform.position.x), cGame.fromRealToMatrixY(cPlay.player.transform.position.z)));
		// Walks the flat indices x + 17*y of columns 6–8 in rows 1–3. After column 8 the step of
		// 15 jumps to column 6 of the next row, giving 23, 24, 25, 40, 41, 42, 57, 58, 59.
		for (int i = 6 + 17; i <= 8 + 3*17; i += i % 17 == 8 ? 15 : 1)
		{
			Assert.NotEqual(cGame.eCELL_WALL, cGame.getCellState(i));
		}
	}

	[Fact]
	public void playerMovesACellAndIsBlockedByPillarsWallsAndBombs()
	{
		cPlay.newGame(1);
		cPlay.killEnemies();
		cGame.setCellState(6, 1, cGame.eCELL_WALL);
		cPlay.walk("0.5 left", 7, 1);
		cPlay.player.takeBonus(cGlobal.eBONUSTYPE_NOCLIP);
		cPlay.walk("0.46 left", 6, 1);
		cPlay.walk("0.92 right", 8, 1);
		cPlay.walk("0.5 up", 8, 1);
		cPlay.run("0.02 fire1");
		cPlay.walk("0.46 left", 7, 1);
		cPlay.walk("0.5 right", 7, 1);
		cPlay.player.takeBonus(cGlobal.eBONUSTYPE_NOCLIPBOMB);
		// The bomb left at (8,1) blocks the way back until the bomb-walk bonus is taken.
		cPlay.walk("0.46 right", 8, 1);
	}

	[Fact]
	public void bombGoesOffAfterTwoSecondsAlongItsLinesToTheFirstWall()
	{
		cPlay.loadGame(130, "Player 0 0 3 1 3 0 0 0 0");
		cPlay.run("0.46 right", "0.02 fire1", "0.46 left", "0.02 fire1", "0.46 up");
		Assert.Single(cPlay.objects("m_bombPref"));
		cPlay.run("1");
		Assert.Empty(cPlay.objects("m_boomPref"));
		cPlay.run("1");
		// From the bomb at (8,1) a blast of 3 runs left to (5,1), but right only as far as the
		// wall at (10,1), which it clears for 50 points. Both (8,0) and (8,2) are pillars, so
		// nothing goes up or down.
		Assert.Equal(new List<(int, int)> { (5, 1), (6, 1), (7, 1), (8, 1), (9, 1), (10, 1) }, cPlay.cells("m_boomPref"));
		Assert.Equal(cGame.eCELL_FREE, cGame.getCellState(10, 1));
		Assert.Equal(cGame.eCELL_WALL, cGame.getCellState(11, 1));
		Assert.Equal(50, cGame.getLevelScore());
		Assert.True(cPlay.printed.IndexOf("Play m_snd[0]") < cPlay.printed.IndexOf("Play m_snd[1]"));
		cPlay.run("1");
		Assert.Empty(cPlay.objects("wall_27"));
		Assert.Single(cPlay.objects("wall_28"));
	}

	[Fact]
	public void blastSetsOffAnotherBombAndSparesTheShieldedPlayer()
	{
		cPlay.loadGame(130, "Player 0 0 3 2 2 0 0 0 1");
		// The second bomb at (9,1) lies within the first one's blast of 2 from (7,1), so both go
		// off, and the fire shield keeps all three lives.
		cPlay.run("0.02 fire1", "0.92 right", "0.02 fire1", "1.5");
		Assert.Equal(2, cPlay.count("Play m_sndExp"));
		Assert.Equal(cGame.eMODE_GAME, cGame.getGameMode());
		Assert.Equal(3, cGlobal.getLives());
	}

	[Fact]
	public void remoteBombWaitsUntilFire2SetsOffTheOldest()
	{
		cPlay.loadGame(130, "Player 0 0 3 2 1 1 0 0 1");
		cPlay.run("0.02 fire1", "0.92 right", "0.02 fire1", "3");
		Assert.Equal(new List<(int, int)> { (7, 1), (9, 1) }, cPlay.cells("m_bombPref"));
		cPlay.run("0.02 fire2", "0.5");
		Assert.Equal(1, cPlay.count("Play m_sndExp"));
		Assert.Equal((9, 1), (cGame.getBombPointer(1).getMatrixX(), cGame.getBombPointer(1).getMatrixY()));
		Assert.False(cGame.getBombPointer(0));
		// a bomb that a chain sets off leaves the queue: of the next two, Fire2 sets off the oldest, at (8,1)
		cPlay.run("0.02 fire2", "0.5", "0.02 fire1", "0.48 left", "0.02 fire1", "0.2", "0.02 fire2", "1.2", "0.02 fire1", "0.92 left", "0.02 fire1", "0.2", "0.02 fire2", "0.1");
		// cEngine.call prints an exception thrown in a game method as its type name, so this
		// counts null dereferences during the chain.
		Assert.Equal(0, cPlay.count("NullReferenceException: "));
		Assert.Equal(5, cPlay.count("Play m_sndExp"));
		Assert.Equal((6, 1), (cGame.getBombPointer(1).getMatrixX(), cGame.getBombPointer(1).getMatrixY()));
		Assert.False(cGame.getBombPointer(0));
	}

	[Fact]
	public void enemyInTheBlastDiesExceptInItsFirstTwoSeconds()
	{
		cPlay.loadGame(2, "Player 14 0 3 8 8 1 0 0 1");
		for (int i = 0; i < 5; i++) cPlay.run("0.22 fire1", "0.02 fire2");
		cPlay.run("0.8");
		Assert.Equal(5, cGame.getNumEnemies());
		for (int i = 0; i < 20; i++) cPlay.run("0.22 fire1", "0.02 fire2");
		int kills = cPlay.count("SOUND PLAYED!");
		Assert.True(kills > 0);
		int walls = 0;
		for (int c = 0; c < 17*17; c++) walls += cGame.getCellState(c) == cGame.eCELL_WALL ? 1 : 0;
		// Each kill, counted by its printed line, scores 250, and each cleared wall scores 50 out
		// of the 10 the level is expected to start with. For example, 2 kills with 4 walls left
		// give 500 + 300 = 800.
		Assert.Equal(250*kills + 50*(10 - walls), cGame.getLevelScore());
	}

	[Fact]
	public void bonusShowsWhenItsWallIsBlownAndIsTakenByWalkingOntoIt()
	{
		cPlay.loadGame(28, "Player 0 0 3 1 7 1 0 0 1");
		cPlay.run("0.02 fire1", "0.2", "0.02 fire2", "1");
		Assert.Equal(new List<(int, int)> { (5, 1) }, cPlay.cells("bonus_pref"));
		cPlay.walk("0.92 left", 5, 1);
		Assert.Empty(cPlay.objects("bonus_pref"));
		Assert.Equal(8, cPlay.player.getExpLen());
		Assert.True(cPlay.drawn("DrawTexture m_bonusMess[1]"));
		Assert.True(cPlay.drawn("Label m_bonusIcons[15]"));
		Assert.Contains("Play m_sndBonus\nPlay m_snd[2]", cPlay.printed);
		int score = cGame.getLevelScore();
		cPlay.player.takeBonus(cGlobal.eBONUSTYPE_FIREUP);
		// Another fire-up leaves the blast length at 8 and scores 500 instead.
		Assert.Equal((8, score + 500), (cPlay.player.getExpLen(), cGame.getLevelScore()));
	}

	[Fact]
	public void enemyWalksAndKillsThePlayerUnlessTheShieldTakesTheBlow()
	{
		cPlay.loadGame(1, "Player 14 0 3 1 1 0 0 0 0");
		cEnemy first = cPlay.enemies()[0];
		Vector3 from = first.transform.position;
		cPlay.player.takeBonus(cGlobal.eBONUSTYPE_SHIELD);
		Assert.Single(cPlay.objects("m_starPref"));
		cPlay.until(() => cGame.getNumEnemies() < 5, 10);
		// An enemy touching the shielded player dies, the shield is used up and play goes on; a
		// later touch kills the player, taking lives from 3 to 2.
		Assert.Equal(0, cPlay.player.enemyDef());
		Assert.Equal(cGame.eMODE_GAME, cGame.getGameMode());
		Assert.NotEqual(from, first.transform.position);
		cPlay.until(() => cGame.getGameMode() == cGame.eMODE_PLAYER_DEAD, 10);
		Assert.Equal(2, cGlobal.getLives());
	}

	// The portal is under the level's first wall, here at (10,1).
	static void finishLevel(int seed, int level)
	{
		cPlay.loadGame(seed, "Player " + level + " 700 3 2 2 1 0 0 1");
		cPlay.run("0.46 right", "0.02 fire1", "0.2", "0.02 fire2", "0.3");
		Assert.Equal(new List<(int, int)> { (10, 1) }, cPlay.cells("portal_pref"));
		int enemies = cGame.getNumEnemies();
		cPlay.run("0.02 fire1", "0.2", "0.02 fire2", "0.3");
		// Blasting the opened portal is expected to release one more enemy.
		Assert.Equal(enemies + 1, cGame.getNumEnemies());
		cPlay.killEnemies();
		cPlay.run("0.1");
		Assert.Single(cPlay.objects("portalMark_pref"));
		// With every enemy gone, the player walks two cells from (8,1) onto the portal at (10,1).
		cPlay.run("0.92 right");
	}

	[Fact]
	public void portalOpensReleasesEnemiesAndTakesThePlayerToTheNextLevel()
	{
		finishLevel(168, 0);
		Assert.Equal(cGame.eMODE_LEVELDONE, cGame.getGameMode());
		Assert.True(cPlay.drawn("Label m_winTexture"));
		Assert.Contains("Play m_snd[5]", cPlay.printed);
		// The save now holds level 1 and 750 points, 50 more than were written.
		Assert.Equal(new[] { "Player", "1", "750", "3", "2", "2", "1", "0", "0", "1" }, File.ReadAllLines("save.txt"));
		cPlay.run("7.5");
		Assert.Contains("Starting level 1", cPlay.printed);
		Assert.Equal(750, cGlobal.getScores());
		Assert.Equal(1, cPlay.player.getCtrlBomb());

		finishLevel(1364, 63);
		// Level 63 is the last of the 64, so finishing it wins the game, and 12.5 seconds later
		// play returns to MainMenu.
		Assert.Equal(cGame.eMODE_GAMEWIN, cGame.getGameMode());
		Assert.True(cPlay.drawn("Label m_gamewinTexture"));
		cPlay.run("12.5");
		Assert.Equal("MainMenu", cEngine.m_level);
	}

	[Fact]
	public void deathReloadsTheLevelUntilNoLifeIsLeft()
	{
		cPlay.newGame(2);
		cPlay.run("0.02 fire1", "2.1");
		// A bomb dropped on the start cell kills the player within 2.1 seconds and costs a life;
		// 1.5 seconds later level 0 starts again.
		Assert.Equal((cGame.eMODE_PLAYER_DEAD, 2), (cGame.getGameMode(), cGlobal.getLives()));
		Assert.Contains("Play m_snd[4]", cPlay.printed);
		cPlay.run("1.5");
		Assert.Equal(2, cPlay.count("Starting level 0"));
		cGlobal.setLives(1);
		cPlay.run("0.02 fire1", "2.1");
		Assert.Equal(cGame.eMODE_GAMEOVER, cGame.getGameMode());
		Assert.True(cPlay.drawn("Label m_loseTexture"));
		cPlay.run("6.5");
		// With no life left, the game-over screen holds for more than 6.5 seconds before MainMenu.
		Assert.Equal("GameLevel", cEngine.m_level);
		cPlay.run("0.6");
		Assert.Equal("MainMenu", cEngine.m_level);
	}
}
