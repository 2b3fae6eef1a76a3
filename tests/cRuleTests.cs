/*
 * Checks game rules through cGlobal and cGame directly: the level table, saving and loading player
 * data, and two enemy path choices. The enemy tests clear the other enemies and use rest to wait
 * until the remaining one stands on its cell centre. They then edit the cells around it and watch
 * where it goes.
 */
using System.IO;
using Xunit;
using UnityEngine;

public class cRuleTests
{
	[Fact]
	public void levelTableCyclesTheBonusesAndEveryLevelFitsItsBoard()
	{
		cPlay.start(1);
		cPlay.run("7.2");
		int[] bonuses = { cGlobal.eBONUSTYPE_FIREUP, cGlobal.eBONUSTYPE_SPEED, cGlobal.eBONUSTYPE_BOMBUP, cGlobal.eBONUSTYPE_CONTROL,
			cGlobal.eBONUSTYPE_NOCLIPBOMB, cGlobal.eBONUSTYPE_NOCLIP, cGlobal.eBONUSTYPE_FIRESHIELD, cGlobal.eBONUSTYPE_SHIELD };
		Assert.Equal(64, cGlobal.getNumLevels());
		for (int lvl = 0; lvl < 64; lvl++)
		{
			cGlobal.setCurrentLevel(lvl);
			// A level's bonus repeats with a period of eight levels.
			Assert.Equal(bonuses[lvl % 8], cGlobal.getBonusIndex());
			int enemies = 0;
			for (int t = 0; t < 5; t++) enemies += cGlobal.getNumEnemies(t);
			Assert.InRange(enemies, 1, cGame.getMaxEnemies());
			// The upper bound works out to 225 − 49 − 7 = 169, where 49 is the number of pillars
			// inside the border, seven even coordinates each way.
			Assert.InRange(cGlobal.getNumWalls() + enemies, 2, 15*15 - 7*7 - 7);
		}
		cGlobal.setCurrentLevel(63);
		Assert.Equal((50, 1, 2, 1, 1, 1), (cGlobal.getNumWalls(), cGlobal.getNumEnemies(0), cGlobal.getNumEnemies(1), cGlobal.getNumEnemies(2), cGlobal.getNumEnemies(3), cGlobal.getNumEnemies(4)));
	}

	[Fact]
	public void playerDataSurvivesSaveAndLoadABadSaveStartsAfreshAndAFailedSaveKeepsIt()
	{
		cPlay.start(1);
		cPlay.run("7.2");
		cGlobal.setCurrentLevel(12);
		cGlobal.setScores(4321);
		cGlobal.setLives(5);
		cGlobal.setNumBombs(4);
		cGlobal.setExpLen(6);
		cGlobal.setControlBomb(1);
		cGlobal.setWallWalk(1);
		cGlobal.setFireDef(1);
		cGlobal.savePlayerData();
		cGlobal.resetPlayerData();
		cGlobal.loadPlayerData();
		int[] loaded = { cGlobal.getCurrentLevel(), cGlobal.getScores(), cGlobal.getLives(), cGlobal.getNumBombs(), cGlobal.getExpLen(), cGlobal.getControlBomb(), cGlobal.getWallWalk(), cGlobal.getBombWalk(), cGlobal.getFireDef() };
		Assert.Equal(new[] { 12, 4321, 5, 4, 6, 1, 1, 0, 1 }, loaded);
		File.WriteAllText("save.txt", "Player\ntwelve\n");
		cGlobal.loadPlayerData();
		// A save whose level is not a number is expected to reset everything to the starting
		// values.
		Assert.Equal((0, 0, 3, 1, 1), (cGlobal.getCurrentLevel(), cGlobal.getScores(), cGlobal.getLives(), cGlobal.getNumBombs(), cGlobal.getExpLen()));
		File.Delete("save.txt");
		Directory.CreateDirectory("save.txt");
		cGlobal.setCurrentLevel(12);
		cGlobal.setScores(4321);
		cGlobal.savePlayerData();
		// Because save.txt is a folder, the write fails; the values in memory stay, and an error
		// line is printed.
		Assert.Equal((12, 4321), (cGlobal.getCurrentLevel(), cGlobal.getScores()));
		Assert.Contains("Cannot save the game: ", cPlay.printed);
	}

	static void rest(cEnemy e)
	{
		cPlay.until(() => e.transform.position.x == cGame.fromMatrixToRealX(e.getMatrixX()) && e.transform.position.z == cGame.fromMatrixToRealY(e.getMatrixY()), 3);
	}

	static void wall(int x, int y)
	{
		// Pillars are left as they are, so walls can be placed around any cell without first
		// checking the board.
		if (cGame.getCellState(x, y) != cGame.eCELL_UNDEST) cGame.setCellState(x, y, cGame.eCELL_WALL);
	}

	[Fact]
	public void enemyStaysWhenWalledInTakesTheOnlyWayOutAndGoesOnRatherThanBack()
	{
		cPlay.newGame(2);
		cEnemy e = cPlay.enemies()[0];
		for (int i = 1; i < cGame.getMaxEnemies(); i++) cGame.enemyDie(i);
		rest(e);
		int x = e.getMatrixX(), y = e.getMatrixY();
		// dx is 0 when a side neighbour is a pillar: then x±1 and y are even, so the cells above
		// and below are not pillars and only the vertical way can be open. For example, with dx =
		// 1 and dy = 0, the flank walls go on (x+1, y±1). If the cell two steps ahead is a pillar,
		// the direction is flipped.
		int dx = cGame.getCellState(x + 1, y) == cGame.eCELL_UNDEST || cGame.getCellState(x - 1, y) == cGame.eCELL_UNDEST ? 0 : 1;
		int dy = 1 - dx;
		if (cGame.getCellState(x + 2*dx, y + 2*dy) == cGame.eCELL_UNDEST) { dx = -dx; dy = -dy; }
		wall(x + 1, y); wall(x - 1, y); wall(x, y + 1); wall(x, y - 1);
		wall(x + dx + dy, y + dy + dx); wall(x + dx - dy, y + dy - dx);
		cPlay.run("1");
		Assert.Equal((x, y), (e.getMatrixX(), e.getMatrixY()));
		// Opening two cells in a row lets the enemy take the only exit and then keep going rather
		// than turn back.
		cGame.setCellState(x + dx, y + dy, cGame.eCELL_FREE);
		cGame.setCellState(x + 2*dx, y + 2*dy, cGame.eCELL_FREE);
		cPlay.run("0.04");
		rest(e);
		Assert.Equal((x + dx, y + dy), (e.getMatrixX(), e.getMatrixY()));
		cPlay.run("0.04");
		rest(e);
		Assert.Equal((x + 2*dx, y + 2*dy), (e.getMatrixX(), e.getMatrixY()));
	}

	[Fact]
	public void hunterWhoseWayIsWalledWithThePlayerBehindTurnsAside()
	{
		cPlay.loadGame(2, "Player 14 0 3 1 1 0 0 0 0");
		cEnemy e = cPlay.enemies().Find(h => h.getType() == 1);
		for (int i = 0; i < cGame.getMaxEnemies(); i++) if (cGame.getEnemyPointer(i) != e) cGame.enemyDie(i);
		rest(e);
		cPlay.run("0.04");
		rest(e);
		// from (5,5) the only way is east, to (7,5); there the wall at (8,5) stands between it and the player at (9,5)
		e.setMatrixPos(5, 5);
		e.transform.position = new Vector3(cGame.fromMatrixToRealX(5), 0, cGame.fromMatrixToRealY(5));
		wall(4, 5); wall(5, 4); wall(5, 6); wall(8, 5);
		foreach ((int x, int y) in new[] { (6, 5), (7, 5), (7, 4), (7, 6) }) cGame.setCellState(x, y, cGame.eCELL_FREE);
		cPlay.player.setMatrixPos(9, 5);
		cPlay.until(() => e.getMatrixX() == 7 && e.getMatrixY() == 5, 3);
		cPlay.until(() => e.getMatrixX() != 7 || e.getMatrixY() != 5, 3);
		// The enemy must end on a free cell, not in the wall at (8,5) that stands between it and
		// the player.
		Assert.Equal(cGame.eCELL_FREE, cGame.getCellState(e.getMatrixX(), e.getMatrixY()));
	}
}
