/*
 * Builds a 17 by 17 grid level in Start and keeps it in static state that other scripts query and
 * change through static methods. Start fills the grid with fixed pillars, places the player,
 * places enemies on random free cells, then places breakable walls; the first wall placed hides
 * the portal and the second hides the bonus. Other scripts report events by setting flags
 * (checkPortal, checkBonus, decNumEnemies), and Update acts on them on a later frame while also
 * running the pause, death and level-end modes. Because the state is static, it outlives a scene
 * reload until Start resets it.
 */
using UnityEngine;
using System.Collections.Generic;

public class cGame: MonoBehaviour
{
	public Transform groundBlock_pref;
	public Transform undestBlock_pref;
	public cBrick wallBlock_pref;
	public cPlayer player_pref;
	public cEnemy[] enemy_pref;
	public Transform portal_pref;
	public cBonus bonus_pref;
	public cPortalMark portalMark_pref;


	/// <summary>
	/// World x of grid column 0; with m_lvlFar (world z of row 0) and one unit per cell, column 16
	/// lands at x = 8.
	/// </summary>
	static float m_lvlLeft = -8.0f;	
	static float m_lvlFar = -8.0f;
	public static int eCELL_FREE = 0;
	public static int eCELL_WALL = 1;
	public static int eCELL_UNDEST = 2;
	public static int eSCORE_WALL = 50;
	public static int eSCORE_BONUS = 100;
	public static int eSCORE_ENEMY = 250;

	
	static cPlayer m_entityPlayer = null;
	static cEnemy[] m_entityEnemies = null;
	static cBomb[] m_entityBombs = null;
	static cBrick[] m_entityBlocks = null;
	static int m_numBlocks = 0;
		
	static int m_maxEnemies = 20;
	static int m_maxBombs = 10;

	static int m_lvlSize = 17;
	/// <summary>
	/// Row-major grid of cell states: index = mx + my*17, so cell (3, 2) is 37.
	/// </summary>
	static int[] m_lvlMatrix = null;
	int m_lvlFreeSize = 0;
	/// <summary>
	/// Unordered list of free cell indices used for random placement; only the first m_lvlFreeSize
	/// entries are valid.
	/// </summary>
	int[] m_lvlFree = null;

	static int m_levelScore = 0;

	/// <summary>
	/// One-shot flags set by the static event methods and cleared in Update.
	/// </summary>
	static int m_addEventPortal = 0;
	static int m_addEventBonus = 0;
	static int m_addEventPortalMark = 0;
	static bool m_isPortalOpen = false;
	static int m_portalX = -1;
	static int m_portalY = -1;
	/// <summary>
	/// Bonus type hidden under the second wall; -1 means no bonus is waiting to appear.
	/// </summary>
	static int m_iBonus = -1;
	static int m_bonusX = -1;
	static int m_bonusY = -1;
	public static int m_numEnemies = 0;

	public static int eMODE_GAME = 1;
	public static int eMODE_PAUSE = 2;
	public static int eMODE_GAMEOVER = 3;
	public static int eMODE_LEVELDONE = 4;
	public static int eMODE_MESSAGE = 5;
	public static int eMODE_PLAYER_DEAD = 6;
	public static int eMODE_GAMEWIN = 7;	
	static int m_mode = eMODE_GAME;
	static float m_waitBeforeRestart = 0.0f;

	public AudioClip[] m_snd;
	public static int eSND_BOMBEXP = 0;
	public static int eSND_BRICKEXP = 1;
	public static int eSND_BONUS = 2;
	public static int eSND_ENEMYDIE = 3;
	public static int eSND_PLAYERDIE = 4;	
	public static int eSND_LEVELCOMPLETED = 5;
	/// <summary>
	/// Sound indices queued by playSound; Update plays at most one per frame on the same
	/// AudioSource.
	/// </summary>
	static LinkedList<int> m_sndQueue = null;
	
	public Transform[] m_worldPref;
	
	float m_waitBetweenMobsFromPortal = 0;
	static float m_gameTime = 0;

	void Start()
	{
		m_gameTime = 0;
		m_waitBetweenMobsFromPortal = 0;
	
		m_sndQueue = new LinkedList<int>();
		m_sndQueue.Clear();

		Screen.showCursor = false;

        int lvl = cGlobal.getCurrentLevel();
        int lvl_pref = 0;
        // Chooses the world prefab: levels 1, 4, ..., 64 use index 1, levels 2, 5, ..., 65 use
        // index 2, and every other level uses 0; for example level 5 matches i = 4 with i+1 and
        // gets 2.
        for (int i = 1; i < 65; i+=3)
        {
            if (lvl == i)
            {
                lvl_pref = 1;
                break;
            }
            else if (lvl == i+1)
            {
                lvl_pref = 2;
                break;
            }
        }
		Instantiate(m_worldPref[lvl_pref], new Vector3(0.5f,0,-0.5f), new Quaternion());	
		
		string s = "Starting level "+cGlobal.getCurrentLevel()+"\n";
		s += "Number of walls: "+cGlobal.getNumWalls()+"\n";		
		s += "Bonus index: "+cGlobal.getBonusIndex()+"\n";		
		s += "Enemy01: "+cGlobal.getNumEnemies(0)+"\n";		
		s += "Enemy02: "+cGlobal.getNumEnemies(1)+"\n";		
		s += "Enemy03: "+cGlobal.getNumEnemies(2)+"\n";		
		s += "Enemy04: "+cGlobal.getNumEnemies(3)+"\n";		
		s += "Enemy05: "+cGlobal.getNumEnemies(4)+"\n";		
		Debug.Log(s);
	

		m_addEventPortal = 0;
		m_addEventBonus = 0;	
		m_levelScore = 0;
		m_mode = eMODE_GAME;

		// Reallocated on every Start; m_lvlFreeSize is an instance field, so it starts again at 0.
		m_lvlMatrix = new int[m_lvlSize*m_lvlSize];
		m_lvlFree = new int[m_lvlSize*m_lvlSize];
		
	
		// The static tables are kept if they already exist, but every slot is cleared so entities
		// from a previous scene are not referenced.
		if(m_entityEnemies == null)
		{
			m_entityEnemies = new cEnemy[m_maxEnemies];		
		}
		for(int i = 0; i < m_maxEnemies; i++)
		{
			m_entityEnemies[i] = null;
		}
		
		if(m_entityBombs == null)
		{
			m_entityBombs = new cBomb[m_maxBombs];
		}
		for(int i = 0; i < m_maxBombs; i++)
		{
			m_entityBombs[i] = null;
		}
			
	
		// Row 0 and row 16 become solid; odd rows are solid only at columns 0 and 16; even rows
		// 2..14 alternate, so even columns are pillars and odd columns stay free.
		int my;
		for(my = 0; my < m_lvlSize; my++)
		{
			bool undest = true;
			for(int mx = 0; mx < m_lvlSize; mx++)
			{
				float cell_height = 0.16f;
				Transform block = groundBlock_pref;
				m_lvlMatrix[mx + (my * m_lvlSize)] = eCELL_FREE;
				if(undest)
				{
					m_lvlMatrix[mx + (my * m_lvlSize)] = eCELL_UNDEST;
					cell_height = 0.7f;
					block = undestBlock_pref;
				}
				else
				{
					addToFreeArray(mx + (my * m_lvlSize));
				}
				// Flipping here yields the pillar pattern; the checks below override the flip for
				// border and odd rows.
				undest = !undest;


				if(my == 0 || my == m_lvlSize-1)
				{
					undest = true; // fill row of undestructable blocks
				}
				else
				{
					switch(my)
					{						
						case 1:
						case 3:
						case 5:
						case 7:
						case 9:
						case 11:
						case 13:
						case 15:
							undest = false;	// except for those rows where we'll put sth. special
							// Column 15 is the last free one, so column 16 closes the odd row with
							// a solid cell.
							if(mx == m_lvlSize-2)
							{
								undest = true;
							}
							break;
						default:
							break;
					}
				}			
			}
		}

		
		// Create player
		m_entityPlayer = Instantiate(player_pref, new Vector3(fromMatrixToRealX(7), 0, fromMatrixToRealY(1)), new Quaternion()) as cPlayer;		
		// The player starts on cell (7, 1).
		m_entityPlayer.setMatrixPos(7, 1);
		m_entityPlayer.name = "player";
		// Keeps columns 6..8 of rows 1..3 out of the free list so no enemy or wall spawns next to
		// the player; pillar cells among them are not in the list and are simply skipped.
		removeFromFreeArray(7 + 1*m_lvlSize);
		removeFromFreeArray(8 + 1*m_lvlSize);
		removeFromFreeArray(6 + 1*m_lvlSize);
		
		removeFromFreeArray(7 + 2*m_lvlSize);
		removeFromFreeArray(8 + 2*m_lvlSize);
		removeFromFreeArray(6 + 2*m_lvlSize);

		removeFromFreeArray(7 + 3*m_lvlSize);
		removeFromFreeArray(8 + 3*m_lvlSize);
		removeFromFreeArray(6 + 3*m_lvlSize);
		
		
		int c, fi, cell, cx, cy;
		m_numEnemies = 0;
		// Five enemy types with per-type counts from cGlobal; placement stops once all 20 enemy
		// slots are used.
		for(int e = 0; e < 5; e++)
		{
			c = cGlobal.getNumEnemies(e);
			while(c > 0)
			{
				fi = cGlobal.randRange(0, m_lvlFreeSize-1);
				cell = m_lvlFree[fi];
				cy = cell/m_lvlSize;
				cx = cell - cy*m_lvlSize;				
				addEnemy(e, cx, cy);
				if(m_numEnemies == m_maxEnemies)
				{
					break;
				}
				c--;				
				removeFromFreeArray(cell);
			}			
			if(m_numEnemies == m_maxEnemies)
			{
				break;
			}			
		}

		// Every wall takes a random free cell, which is then removed from the free list so no two
		// walls share a cell.
		m_numBlocks = cGlobal.getNumWalls();
		c = m_numBlocks;
		int j = 0;
		m_entityBlocks = new cBrick[m_numBlocks];
		while(c > 0)
		{
			fi = cGlobal.randRange(0, m_lvlFreeSize-1);
			cell = m_lvlFree[fi];
			cy = cell/m_lvlSize;
			cx = cell - cy*m_lvlSize;
			// The first wall placed (c equal to the total) hides the portal and the second hides
			// the bonus; with zero walls the loop does not run and the portal and bonus cells are
			// not set here.
			if(c == cGlobal.getNumWalls())
			{
				m_isPortalOpen = false;
				m_portalX = cx;
				m_portalY = cy;
			}
			else if(c == cGlobal.getNumWalls()-1)
			{
				m_iBonus = cGlobal.getBonusIndex();
				m_bonusX = cx;
				m_bonusY = cy;
			}		
			m_lvlMatrix[cell] = eCELL_WALL;
			m_entityBlocks[j] = Instantiate(wallBlock_pref, new Vector3(m_lvlLeft + cx, 0, m_lvlFar + cy), new Quaternion()) as cBrick;
			// blockDie finds a brick by this name, so the name has to carry the cell index.
			m_entityBlocks[j].name = "wall_"+cell;
			j++;			
			c--;	
			removeFromFreeArray(cell);
		}


		m_addEventPortalMark = 0;
	}

	/// <summary>
	/// Uses the first empty enemy slot and returns false when all 20 are taken; each success raises
	/// m_numEnemies.
	/// </summary>
	bool addEnemy(int enemy_type, int mx, int my)
	{
		int index = -1;
		for(int i = 0; i < m_maxEnemies; i++)
		{
			if(m_entityEnemies[i] != null)	continue;
			index = i;	break;
		}
		if(index < 0)	return false;

		m_entityEnemies[index] = Instantiate(enemy_pref[enemy_type], 
		new Vector3(fromMatrixToRealX(mx), 0, fromMatrixToRealY(my)), new Quaternion()) as cEnemy;
		m_entityEnemies[index].setMatrixPos(mx, my);
		m_entityEnemies[index].setEnemyType(enemy_type);
		m_entityEnemies[index].name = "enemy_"+index;
		m_numEnemies++;
		Debug.Log("created enemy {index:  "+ index +", type: "+ enemy_type +", (mx, my):  ("+ mx +", "+ my +"), time: "+ (int)(m_gameTime) +"}");
		return true;
	}
	
	void Update()
	{
		// The pause keys only switch between game and pause; in any other mode they have no
		// effect.
		if(Input.GetKeyDown("escape") || Input.GetKeyDown("p") || Input.GetKeyDown("m"))
		{
			if(m_mode == eMODE_GAME)
			{
				m_mode = eMODE_PAUSE;
			}
			else if(m_mode == eMODE_PAUSE)
			{
				m_mode = eMODE_GAME;
			}
		}

		if(m_mode == eMODE_PLAYER_DEAD)
		{
			// After the countdown, reloading the scene runs Start again and rebuilds the level.
			m_waitBeforeRestart -= Time.deltaTime;
			if(m_waitBeforeRestart <= 0)
			{
				Application.LoadLevel("GameLevel");
			}
		}

		// Play sounds
		if(m_sndQueue.Count > 0)
		{
			audio.clip = m_snd[m_sndQueue.First.Value];		
			audio.Play();
			m_sndQueue.RemoveFirst();
		}
		
		
		if(m_mode != eMODE_GAME)	return ;

		m_gameTime += Time.deltaTime;
		
		m_waitBetweenMobsFromPortal -= Time.deltaTime;		
		// The first portal event opens the portal; each later one spawns a type 0 enemy on it if 3
		// seconds have passed since the last. The flag is cleared either way, so an event during
		// the cooldown spawns nothing.
		if(m_addEventPortal == 1)
		{
			if(m_isPortalOpen)
			{
				if(m_waitBetweenMobsFromPortal <= 0)
				{
					addEnemy(0, m_portalX, m_portalY);	
					m_waitBetweenMobsFromPortal = 3.0f;
				}
			}
			else // Open portal
			{
				Instantiate(portal_pref, new Vector3(fromMatrixToRealX(m_portalX), 0, fromMatrixToRealY(m_portalY)), new Quaternion());
				m_isPortalOpen = true;
			}
			m_addEventPortal = 0;
		}

		// The portal mark appears once no enemies remain; if that happens before the portal is
		// open, the flag waits until it opens.
		if(m_addEventPortalMark == 1 && m_isPortalOpen)
		{
			Quaternion ang = Quaternion.AngleAxis(45.0f, Vector3.right);
			Instantiate(portalMark_pref, new Vector3(fromMatrixToRealX(m_portalX), 1.0f, fromMatrixToRealY(m_portalY)), ang);
			m_addEventPortalMark = 0;
		}

		if(m_addEventBonus == 1 && m_iBonus >= 0)
		{
			cBonus b = Instantiate(bonus_pref, new Vector3(fromMatrixToRealX(m_bonusX), 0.5f, fromMatrixToRealY(m_bonusY)), new Quaternion()) as cBonus;
			b.setMatrixPos(m_bonusX, m_bonusY);
			b.setType(m_iBonus);
			// Setting m_iBonus to -1 stops the bonus spawning again even though m_addEventBonus
			// stays 1.
			m_iBonus = -1;
		}

		// The level ends when every enemy is dead, the portal is open and the player stands on its
		// cell; the last level switches to the win mode instead of moving on.
		if(m_numEnemies == 0 && m_isPortalOpen)
		{
			if(m_portalX == m_entityPlayer.getMatrixX() && m_portalY == m_entityPlayer.getMatrixY())
			{
                int cur = cGlobal.getCurrentLevel();
                cur++;
                if (cur < cGlobal.getNumLevels())
                {
                    setGameMode(eMODE_LEVELDONE);
			        playSound(eSND_LEVELCOMPLETED);
			        m_entityPlayer.saveState();
			        cGlobal.setScores(cGlobal.getScores() + m_levelScore);
			        m_levelScore = 0;
    			    cGlobal.setCurrentLevel(cur);
			        cGlobal.savePlayerData();
                }
                else
                {
                    setGameMode(eMODE_GAMEWIN);
                }
			}
		}
	}

	public static void playSound(int index)
	{
		m_sndQueue.AddLast(index);
	}
	
	// Level tile size:
	public static int matrixSize()
	{
		 return m_lvlSize;
	}

	// tile (x, y) ===> 3d position (x, z)
	public static float fromMatrixToRealX(int mx)
	{
		if(mx > m_lvlSize-1)
		{
			mx = m_lvlSize-1;
		}
		else if(mx < 0)
		{
			mx = 0;
		}
		return m_lvlLeft + mx;
	}
	
	public static float fromMatrixToRealY(int my)
	{
		if(my > m_lvlSize-1)
		{
			my = m_lvlSize-1;
		}
		else if(my < 0)
		{
			my = 0;
		}
		return m_lvlFar + my;
	}

	// position (x, z) ==> tile (x, y)
	public static int fromRealToMatrixX(float pos_x)
	{
		// The cast truncates toward zero: x = -8.0 gives column 0 and x = 0.4 gives column 8.
		return (int)(pos_x - m_lvlLeft);
	}

	public static int fromRealToMatrixY(float pos_y)
	{
		return (int)(pos_y - m_lvlFar);
	}


	/// <summary>
	/// Not range-checked, unlike the (mx, my) overload.
	/// </summary>
	public static int getCellState(int index)
	{
		return m_lvlMatrix[index];
	}

	public static int getCellState(int mx, int my)
	{
		// Only the combined index is range-checked, so an x outside 0..16 wraps into the next row:
		// (-1, 5) reads index 84, which is cell (16, 4).
		int index = mx + (my * m_lvlSize);
		if(index > (m_lvlSize*m_lvlSize)-1 || index < 0)
		{
			return eCELL_UNDEST; // return as undestructable block
		}
		return m_lvlMatrix[mx + (my*m_lvlSize)];
	}

	public static void setCellState(int mx, int my, int state)
	{
		m_lvlMatrix[mx + (my*m_lvlSize)] = state;
	}

	void addToFreeArray(int index)
	{
		m_lvlFree[m_lvlFreeSize] = index;
		m_lvlFreeSize++;
	}
	/// <summary>
	/// Swap-remove: the last entry moves into the hole, so order is lost. An index not in the list
	/// leaves it unchanged.
	/// </summary>
	void removeFromFreeArray(int index)
	{
		for(int i = 0; i < m_lvlFreeSize; i++)
		{
			if(m_lvlFree[i] == index)
			{
				m_lvlFree[i] = m_lvlFree[m_lvlFreeSize-1];
				m_lvlFreeSize--;
				break;
			}
		}
	}

	public static cPlayer getPlayerPointer()
	{
		return m_entityPlayer;
	}
	
	public static cEnemy getEnemyPointer(int index)
	{
		if(index < 0 || index > m_maxEnemies-1)
		{
			return null;
		}
		return m_entityEnemies[index];
	}

	public static cBomb getBombPointer(int index)
	{
		if(index < 0 || index > m_maxBombs-1)
		{
			return null;
		}
		return m_entityBombs[index];
	}

	/// <summary>
	/// Stores the bomb in the first empty slot and returns that slot, or -1 when all 10 are in use.
	/// </summary>
	public static int setBombPointer(cBomb b)
	{
		int index = -1;
		for(int i = 0; i < m_maxBombs; i++)
		{
			if(m_entityBombs[i] != null)	continue;
			m_entityBombs[i] = b;
			index = i;	break;
		}
		return index;
	}

	
	// max. enemies can be alive in one moment
	public static int getMaxEnemies()
	{
		return m_maxEnemies;
	}

	// max. bombs can be alive in one moment
	public static int getMaxBombs()
	{
		return m_maxBombs;
	}


	
	public static int getLevelScore()
	{
		return m_levelScore;
	}
	
	public static void addLevelScore(int add)
	{
		m_levelScore += add;
	}

	public static void checkBonus(int mx, int my)
	{
			if(m_iBonus < 0)	return ;		
			if(mx == m_bonusX && my == m_bonusY)
			{
				m_addEventBonus = 1;
			}
	}
	
	public static void checkPortal(int mx, int my)
	{
		if(mx == m_portalX && my == m_portalY)
		{
			m_addEventPortal = 1;
		}
	}

	/// <summary>
	/// Clamps the count at zero and, when it reaches zero, raises the portal mark flag.
	/// </summary>
	public static void decNumEnemies()
	{
		m_numEnemies--;
		if(m_numEnemies <= 0)
		{
			m_numEnemies = 0;
			m_addEventPortalMark = 1;
		}
	}

	public static bool isGamePaused()
	{
		if(m_mode != eMODE_GAME)
		{
			return true;
		}
		return false;
	}
	
	
	public static int getGameMode()
	{
		return m_mode;
	}

	public static void setGameMode(int m)
	{
		m_mode = m;
		// The GUI is told about every mode change.
		cGameGUI.startNewMode();
	}

	/// <summary>
	/// Finds the slot by reference and frees it; the bomb object itself is not touched here.
	/// </summary>
	public static void bombDie(cBomb b)
	{
		int index = -1;
		for(int i = 0; i < m_maxBombs; i++)
		{
			if(m_entityBombs[i] != b)	continue;
			index = i;	break;
		}
		
		if(index < 0)	return ;
		bombDie(index);
	}
	

	public static void bombDie(int index)
	{
		if(index < 0 || index > m_maxBombs-1)		return ;
		// A Unity object tests false when it is null or destroyed, so a slot already emptied is
		// ignored.
		if(!m_entityBombs[index])				return ;
		m_entityBombs[index] = null;
	}


	/// <summary>
	/// Queues the death sound, calls Die on the enemy, frees its slot and lowers the count, which
	/// may raise the portal mark.
	/// </summary>
	public static void enemyDie(int index)
	{
		if(index < 0 || index > m_maxEnemies-1)	return ;
		if(!m_entityEnemies[index])				return ;
		Debug.Log("m_entityEnemies["+index+"] = null; time: "+ (int)(m_gameTime) +";");
		playSound(eSND_ENEMYDIE);
		m_entityEnemies[index].Die();
		m_entityEnemies[index] = null;
		decNumEnemies();		
	}

	/// <summary>
	/// An enemy not found leaves index at -1, which the overload rejects.
	/// </summary>
	public static void enemyDie(cEnemy e)
	{
		int index = -1;
		for(int i = 0; i < m_maxEnemies; i++)
		{
			if(m_entityEnemies[i] != e)	continue;
			index = i;	break;
		}		
		enemyDie(index);
	}
		
	public static void playerDie()
	{
		// Only acts in game mode, so a second hit after death or during pause does nothing.
		if(m_mode != eMODE_GAME)					return ;
		if(!m_entityPlayer)							return ;
		playSound(eSND_PLAYERDIE);
		m_entityPlayer.Die();
		m_entityPlayer = null;
		int l = cGlobal.getLives();
		l--; 
		cGlobal.setLives(l);
		// With lives left the scene reloads after 1.5 seconds with a fade; at zero the game is
		// over.
		if(l > 0)
		{
			setGameMode(eMODE_PLAYER_DEAD);
			m_waitBeforeRestart = 1.5f; 
			cGameGUI.setFadeDir(1.0f);
		}
		else
		{
			setGameMode(eMODE_GAMEOVER);	
		}		
	}

	
	/// <summary>
	/// Finds the brick by its name, calls die on it and clears its slot; m_lvlMatrix is not changed
	/// here. Returns false if no live brick has that cell.
	/// </summary>
	public static bool blockDie(int cell_index)
	{
		for(int i = 0; i < m_numBlocks; i++)
		{
			if(!m_entityBlocks[i])				continue;
			if(m_entityBlocks[i].name != "wall_"+cell_index)	continue;
			m_entityBlocks[i].die();
			m_entityBlocks[i] = null;
			return true;
		}
		return false;
	}
		
	public static int getNumEnemies()
	{
		return m_numEnemies;
	}
}
