/*
 * Keeps game-wide state in static fields that outlive scene loads: a fixed table of 64 levels,
 * each with a wall count, a bonus type and counts for five enemy types, plus the player's score,
 * lives and power-ups. Start fills the table once, guarded by m_bIsInit, so any later Start call
 * returns without resetting progress. Other classes read the current level's data through getters
 * keyed by m_currentLevel and change player state through setters, while savePlayerData and
 * loadPlayerData copy that state to and from a text file.
 */
using UnityEngine;
using System;
using System.IO;

public class cGlobal : MonoBehaviour
{
	/// <summary>
	/// Sizes every per-level array; the enemy array holds five times this many entries.
	/// </summary>
	private const int 	m_numLevels=64; // number of levels

	/// <summary>
	/// Static, so it survives scene loads and lets Start run its setup only once per run of the
	/// game.
	/// </summary>
	private static bool m_bIsInit=false;
	private static int[] m_numWalls; // number of walls for each level
	private static int[] m_bonusIndex; // bonus index for each level
	/// <summary>
	/// Flat array with five entries per level: the count for enemy type t of level l sits at l*5+t.
	/// </summary>
	private static int[] m_numEnemies; // number of enemies for each level

	private static string m_playerName;

	private static int 	m_currentLevel;
	/// <summary>
	/// Banked score; setScores replaces it outright rather than adding to it.
	/// </summary>
	private static int	m_currentScore;
	private static int	m_lives;
	private static int	m_maxNumBombs;
	private static int	m_maxExpLen;
	private static int	m_controlBomb;
	private static int	m_wallWalk;
	private static int	m_bombWalk;
	private static int	m_fireDef;
	private static int	m_speedUp;
	private static int	m_enemyDef;

	/// <summary>
	/// Bonus type codes, stored per level in m_bonusIndex and returned by getBonusIndex.
	/// </summary>
	public static int eBONUSTYPE_BOMBUP		=0; // more bombs 
	public static int eBONUSTYPE_FIREUP 	=1; // increase explosion leng
	public static int eBONUSTYPE_FIRESHIELD	=2; // protection against explosions
	public static int eBONUSTYPE_CONTROL	=3; // control bombs
	public static int eBONUSTYPE_NOCLIP		=4; // walk throug walls
	public static int eBONUSTYPE_NOCLIPBOMB	=5; // walk throug bombs
	public static int eBONUSTYPE_LIFE		=6; // extra life
	public static int eBONUSTYPE_SCORE		=7; // extra points
	public static int eBONUSTYPE_SPEED		=8; // running speed
	public static int eBONUSTYPE_SHIELD		=9; // protection from enemies

	public static string m_gameURL = "http://www.moregames.example/stats/bombermario.html";

	// Init global variables
	void Start ()
	{
		if (m_bIsInit==true)
			return;
		m_bIsInit = true;

		Debug.Log ("Init global variables");

		// Reset game level
		m_currentLevel = 0;

		// Must match the stride of 5 used by setLevelData and getNumEnemies.
		int numEnemyTypes=5;

		m_numWalls = new int[m_numLevels];
		m_bonusIndex = new int[m_numLevels];
		m_numEnemies = new int[m_numLevels*numEnemyTypes];

		// Player data is reset before the table is built; resetPlayerData also sets the current
		// level to 0.
		resetPlayerData();

		// Initializing level data
		setLevelData(0, 30, eBONUSTYPE_FIREUP, 0, 0, 4, 0, 0);
		setLevelData(1, 40, eBONUSTYPE_SPEED, 0, 0, 5, 0, 0);
		setLevelData(2, 50, eBONUSTYPE_BOMBUP, 0, 0, 3, 2, 0);
		setLevelData(3, 40, eBONUSTYPE_CONTROL, 0, 0, 3, 3, 0);
		setLevelData(4, 30, eBONUSTYPE_NOCLIPBOMB, 1, 0, 1, 4, 0);
		setLevelData(5, 50, eBONUSTYPE_NOCLIP, 3, 0, 2, 0, 0);
		setLevelData(6, 70, eBONUSTYPE_FIRESHIELD, 3, 0, 0, 0, 3);
		setLevelData(7, 20, eBONUSTYPE_SHIELD, 0, 4, 2, 0, 0);
		setLevelData(8, 50, eBONUSTYPE_FIREUP, 1, 1, 3, 1, 0);
		setLevelData(9, 40, eBONUSTYPE_SPEED, 4, 2, 0, 0, 0);
		setLevelData(10, 70, eBONUSTYPE_BOMBUP, 0, 0, 0, 0, 3);
		setLevelData(11, 50, eBONUSTYPE_CONTROL, 1, 1, 1, 2, 1);
		setLevelData(12, 50, eBONUSTYPE_NOCLIPBOMB, 2, 1, 0, 0, 3);
		setLevelData(13, 50, eBONUSTYPE_NOCLIP, 3, 0, 0, 3, 0);
		setLevelData(14, 10, eBONUSTYPE_FIRESHIELD, 0, 5, 0, 0, 0);
		setLevelData(15, 100, eBONUSTYPE_SHIELD, 0, 1, 0, 0, 5);
		setLevelData(16, 50, eBONUSTYPE_FIREUP, 1, 0, 3, 0, 2);
		setLevelData(17, 10, eBONUSTYPE_SPEED, 6, 0, 0, 0, 0);
		setLevelData(18, 30, eBONUSTYPE_BOMBUP, 0, 2, 3, 1, 0);
		setLevelData(19, 70, eBONUSTYPE_CONTROL, 0, 3, 0, 0, 3);
		setLevelData(20, 40, eBONUSTYPE_NOCLIPBOMB, 1, 1, 1, 1, 2);
		setLevelData(21, 60, eBONUSTYPE_NOCLIP, 1, 0, 3, 1, 1);
		setLevelData(22, 50, eBONUSTYPE_FIRESHIELD, 1, 2, 2, 2, 0);
		setLevelData(23, 20, eBONUSTYPE_SHIELD, 0, 6, 0, 0, 0);
		setLevelData(24, 70, eBONUSTYPE_FIREUP, 0, 0, 4, 0, 2);
		setLevelData(25, 30, eBONUSTYPE_SPEED, 0, 2, 0, 4, 0);
		setLevelData(26, 90, eBONUSTYPE_BOMBUP, 2, 0, 0, 0, 4);
		setLevelData(27, 55, eBONUSTYPE_CONTROL, 3, 3, 0, 0, 0);
		setLevelData(28, 20, eBONUSTYPE_NOCLIPBOMB, 2, 0, 4, 0, 0);
		setLevelData(29, 50, eBONUSTYPE_NOCLIP, 6, 0, 0, 0, 0);
		setLevelData(30, 50, eBONUSTYPE_FIRESHIELD, 1, 3, 1, 1, 0);
		setLevelData(31, 100, eBONUSTYPE_SHIELD, 0, 0, 0, 0, 6);
		setLevelData(32, 10, eBONUSTYPE_FIREUP, 6, 0, 0, 0, 0);
		setLevelData(33, 30, eBONUSTYPE_SPEED, 0, 0, 4, 0, 2);
		setLevelData(34, 50, eBONUSTYPE_BOMBUP, 1, 1, 1, 2, 1);
		setLevelData(35, 70, eBONUSTYPE_CONTROL, 0, 2, 0, 2, 2);
		setLevelData(36, 45, eBONUSTYPE_NOCLIPBOMB, 2, 2, 0, 0, 2);
		setLevelData(37, 90, eBONUSTYPE_NOCLIP, 0, 1, 0, 0, 5);
		setLevelData(38, 50, eBONUSTYPE_FIRESHIELD, 0, 2, 0, 2, 2);
		setLevelData(39, 80, eBONUSTYPE_SHIELD, 0, 1, 0, 0, 5);
		setLevelData(40, 20, eBONUSTYPE_FIREUP, 0, 0, 0, 6, 0);
		setLevelData(41, 50, eBONUSTYPE_SPEED, 0, 0, 0, 4, 2);
		setLevelData(42, 70, eBONUSTYPE_BOMBUP, 0, 1, 0, 2, 3);
		setLevelData(43, 35, eBONUSTYPE_CONTROL, 0, 5, 0, 0, 1);
		setLevelData(44, 50, eBONUSTYPE_NOCLIPBOMB, 1, 2, 3, 0, 0);
		setLevelData(45, 120, eBONUSTYPE_NOCLIP, 0, 0, 0, 0, 6);
		setLevelData(46, 40, eBONUSTYPE_FIRESHIELD, 0, 0, 6, 0, 0);
		setLevelData(47, 40, eBONUSTYPE_SHIELD, 1, 4, 0, 0, 1);
		setLevelData(48, 25, eBONUSTYPE_FIREUP, 0, 3, 1, 2, 0);
		setLevelData(49, 100, eBONUSTYPE_SPEED, 0, 0, 0, 4, 2);
		setLevelData(50, 10, eBONUSTYPE_BOMBUP, 0, 0, 0, 6, 0);
		setLevelData(51, 70, eBONUSTYPE_CONTROL, 5, 0, 0, 0, 1);
		setLevelData(52, 67, eBONUSTYPE_NOCLIPBOMB, 2, 3, 0, 1, 0);
		setLevelData(53, 110, eBONUSTYPE_NOCLIP, 0, 3, 0, 0, 3);
		setLevelData(54, 60, eBONUSTYPE_FIRESHIELD, 1, 2, 1, 1, 1);
		setLevelData(55, 50, eBONUSTYPE_SHIELD, 0, 6, 0, 0, 0);
		setLevelData(56, 50, eBONUSTYPE_FIREUP, 1, 3, 1, 1, 0);
		setLevelData(57, 90, eBONUSTYPE_SPEED, 0, 1, 0, 0, 5);
		setLevelData(58, 70, eBONUSTYPE_BOMBUP, 0, 0, 0, 6, 0);
		setLevelData(59, 50, eBONUSTYPE_CONTROL, 0, 2, 2, 2, 0);
		setLevelData(60, 50, eBONUSTYPE_NOCLIPBOMB, 3, 1, 0, 0, 2);
		setLevelData(61, 120, eBONUSTYPE_NOCLIP, 0, 0, 0, 0, 6);
		setLevelData(62, 10, eBONUSTYPE_FIRESHIELD, 0, 6, 0, 0, 0);
		setLevelData(63, 50, eBONUSTYPE_SHIELD, 1, 2, 1, 1, 1);
	}

	public static int randRange(int min, int max) 
	{
		// Scales Random.value by the number of integers in the span and floors the result; with
		// min 2 and max 4, a value of 0.5 gives floor(1.5)+2 = 3.
		int randValue = (int) Mathf.Floor(UnityEngine.Random.value * (max - min + 1)) + min;
		return randValue;
	}

	// level functions

	public static int getNumLevels()
	{
		return m_numLevels; 
	}

	public static void setCurrentLevel(int cur_lvl)
	{
		m_currentLevel = cur_lvl;
	}

	public static int getCurrentLevel()
	{
		return m_currentLevel; 
	}

	/// <summary>
	/// The per-level getters index by m_currentLevel, so Start must already have built the arrays
	/// and the level must lie between 0 and 63.
	/// </summary>
	public static int getNumWalls()
	{
		return m_numWalls[m_currentLevel];
	}

	public static int getBonusIndex()
	{
		return m_bonusIndex[m_currentLevel];
	}

	/// <summary>
	/// t picks the enemy type, 0 to 4; for level 2 and type 3 the index is 13, which holds 2.
	/// </summary>
	public static int getNumEnemies(int t)
	{
		// points to enemies type 0-4
		return m_numEnemies[m_currentLevel*5+t];
	}

	/// <summary>
	/// Writes one row of the table; lvl must be below 64, or the array writes throw.
	/// </summary>
	private void setLevelData(int lvl, int walls, int bonus, int en01, int en02, int en03, int en04, int en05)
	{
		m_numWalls[lvl] = walls;
		m_bonusIndex[lvl] = bonus;
		m_numEnemies[lvl*5] = en01;
		m_numEnemies[lvl*5+1] = en02;
		m_numEnemies[lvl*5+2] = en03;
		m_numEnemies[lvl*5+3] = en04;
		m_numEnemies[lvl*5+4] = en05;
	}

	// player data

	public static void resetPlayerData()
	{
		// Initializing player data
		m_playerName = "Player";
		// A new game starts on level 0 with score 0, three lives, one bomb of explosion length 1
		// and every power-up off.
		setCurrentLevel(0);
		m_currentScore = 0;
		m_lives = 3;
		m_maxNumBombs = 1;
		m_maxExpLen = 1;
		m_controlBomb = 0;
		m_wallWalk = 0;
		m_bombWalk = 0;
		m_fireDef = 0;
		m_speedUp = 0;
		m_enemyDef = 0;

	}

	/// <summary>
	/// Writes ten values, one per line, to save.txt relative to the working directory, in the exact
	/// order loadPlayerData reads them back; any I/O error is logged and the game carries on.
	/// </summary>
	public static void savePlayerData()
	{
		try {
			StreamWriter sw = new StreamWriter("save.txt");
			sw.WriteLine(m_playerName);
			sw.WriteLine(m_currentLevel);
			sw.WriteLine(m_currentScore);
			sw.WriteLine(m_lives);
			sw.WriteLine(m_maxNumBombs);
			sw.WriteLine(m_maxExpLen);
			sw.WriteLine(m_controlBomb);
			sw.WriteLine(m_wallWalk);
			sw.WriteLine(m_bombWalk);
			sw.WriteLine(m_fireDef);
			sw.Close();
		} catch (Exception e)
		{
			Debug.Log("Cannot save the game: " + e.Message);
		}
	}

	/// <summary>
	/// Reads the lines back in save order. A missing file or a line that is not a number throws,
	/// and the catch falls back to a fresh player; a shorter file yields null lines, which
	/// Convert.ToInt32 turns into 0 instead of throwing.
	/// </summary>
	public static void loadPlayerData()
	{
		try {
			StreamReader sr = new StreamReader("save.txt");
			m_playerName = sr.ReadLine();
			m_currentLevel = Convert.ToInt32(sr.ReadLine());
			m_currentScore = Convert.ToInt32(sr.ReadLine());
			m_lives = Convert.ToInt32(sr.ReadLine());
			m_maxNumBombs = Convert.ToInt32(sr.ReadLine());
			m_maxExpLen = Convert.ToInt32(sr.ReadLine());
			m_controlBomb = Convert.ToInt32(sr.ReadLine());
			m_wallWalk = Convert.ToInt32(sr.ReadLine());
			m_bombWalk = Convert.ToInt32(sr.ReadLine());
			m_fireDef = Convert.ToInt32(sr.ReadLine());
			sr.Close();
		} catch (Exception)
		{
			resetPlayerData();
		}
	}

	/// <summary>
	/// Only the banked total; the HUD adds cGame.getLevelScore on top when drawing.
	/// </summary>
	public static int getScores()
	{
		return m_currentScore; 
	}

	public static void setScores(int scores)
	{
		m_currentScore = scores;
	}

	/// <summary>
	/// Lives also index the HUD digit textures, so a value outside that array would throw when the
	/// HUD draws it.
	/// </summary>
	public static int getLives()
	{
		return m_lives; 
	}

	public static void setLives(int lives)
	{
		m_lives = lives;
	}

	public static int getNumBombs()
	{
		return m_maxNumBombs; 
	}

	public static void setNumBombs(int num)
	{
		m_maxNumBombs=num;
	}

	public static int getExpLen()
	{
		return m_maxExpLen; 
	}

	public static void setExpLen(int len)
	{
		m_maxExpLen=len;
	}

	public static int getControlBomb()
	{
		return m_controlBomb;
	}

	/// <summary>
	/// The power-up setters store the value as given, with no range check; resetPlayerData sets
	/// each of them back to 0.
	/// </summary>
	public static void setControlBomb(int c)
	{
		m_controlBomb=c;
	}

	public static int getWallWalk()
	{
		return m_wallWalk;
	}

	public static void setWallWalk(int walk)
	{
		m_wallWalk = walk;
	}

	public static int getBombWalk()
	{
		return m_bombWalk;
	}

	public static void setBombWalk(int walk)
	{
		m_bombWalk = walk;
	}

	public static int getFireDef()
	{
		return m_fireDef;
	}

	public static void setFireDef(int fireDef)
	{
		m_fireDef = fireDef;
	}

	public static int getSpeedUp()
	{
		return m_speedUp;
	}

	public static void setSpeedUp(int speedUp)
	{
		m_speedUp = speedUp;
	}

	public static int getEnemyDef()
	{
		return m_enemyDef;
	}

	public static void setEnemyDef(int enemyDef)
	{
		m_enemyDef=enemyDef;
	}
}
