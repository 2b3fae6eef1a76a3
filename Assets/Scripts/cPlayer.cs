/*
 * Controls the player on the level grid. Update reads one axis at a time and checks the target
 * cell through cGame for walls, indestructible cells and bombs. It then moves the transform toward
 * that cell over several frames and switches the grid cell halfway. Fire1 places a bomb that is
 * registered with cGame and queued here, and with the control bonus Fire2 sets the oldest queued
 * bomb's lifetime to 0. takeBonus raises capped stats or turns a repeat into 500 score, and
 * loadState and saveState copy the bonus fields to and from cGlobal.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPlayer : MonoBehaviour {
	
	/// <summary>
	/// Grid cell of the player; setMatrixPos sets it, and during a step it changes to the target
	/// once m_t reaches 0.5.
	/// </summary>
	int m_mx, m_my;
	
	// animation
	bool m_isMoving;
	
	float m_startPosX;
	float m_startPosY;
	
	float m_endPosX;
	float m_endPosY;
	
	/// <summary>
	/// Step progress from 0 to 1; m_speedT is progress per second, and 2.2 gives about 0.45 s per
	/// cell.
	/// </summary>
	float m_t;
	float m_speedT;
	
	int m_newMatrixX;
	int m_newMatrixY;
	
	public cBomb m_bombPref;
	public cStarMark m_starPref;
	
	/// <summary>
	/// Bombs currently out; capped by m_maxNumBombs and lowered by decNumBombs.
	/// </summary>
	int m_numBombs;
	
	// bonus
	int m_maxNumBombs;
	int m_expLen;
	
	// Controlled bombs
	int m_ctrlBomb;
	
	// Wall walk
	int m_wallWalk;
	
	// Bomb walk
	int m_bombWalk;
	
	// FireDef
	int m_fireDef;
	
	// SpeedUp
	int m_speedUp;	// x2 Speed
	
	// EnemeDefence
	int m_enemyDef;
	
	// Sound
	public AudioClip m_sndBonus;
	public AudioClip m_sndDie;
	public AudioClip m_sndLevelDone;
	
	// Y pos
	float m_needY;
	
	/// <summary>
	/// Bombs placed by this player, in placement order; Fire2 takes from the front and decNumBombs
	/// removes a given bomb wherever it is.
	/// </summary>
	LinkedList<cBomb> m_bombQueue;
	
	/// <summary>
	/// Cooldown shared by placing and triggering bombs, reset to 0.2 s after each.
	/// </summary>
	float m_waitBeforeFire;
	
	void Start() 
	{
		m_waitBeforeFire = 0;
		
		Debug.Log("Player was created at (" + m_mx + "," + m_my + ")");	
		
		m_bombQueue = new LinkedList<cBomb>();
		m_bombQueue.Clear();
		m_isMoving = false;
		m_speedT = 2.2f;
		
		m_numBombs = 0;
		
		// Load state bonuses
		loadState();
		
		m_needY = 0;
	}
	
	void Update() 
	{
		float dt = Time.deltaTime;
	
		int dh = 0;
		int dv = 0;
	
	
		// At level end the current step finishes at base speed with no height change, and the
		// level-done sound plays when it ends. The player then sinks at 2 units/s, and all input
		// is ignored.
		if (cGame.getGameMode() == cGame.eMODE_LEVELDONE || cGame.getGameMode() == cGame.eMODE_GAMEWIN)
		{
			if (m_isMoving)
			{
				// Moving
				float speedt = m_speedT;
				
				m_t += dt*speedt;
				if (m_t >= 1.0f)
				{
					m_isMoving = false;
					
					audio.clip = m_sndLevelDone;
					audio.Play();
				}

				if (m_t >= 0.5f)
				{
					if (m_mx != m_newMatrixX || m_my != m_newMatrixY)
					{
						m_mx = m_newMatrixX;
						m_my = m_newMatrixY;
					}
				}
				
				Vector3 tPos = new Vector3(m_startPosX + m_t*(m_endPosX - m_startPosX), transform.position.y, m_startPosY + m_t*(m_endPosY - m_startPosY));
				transform.position = tPos;
			}
			else
			{
				Vector3 sinkPos = new Vector3(transform.position.x, transform.position.y - dt*2, transform.position.z);
				transform.position = sinkPos;
			}
			
			return;
		}
	
		if (cGame.isGamePaused()) return;
		
		// Horizontal is checked first, so with both axes held only the horizontal move happens;
		// there are no diagonal steps.
		if (Input.GetButton("Horizontal"))
		{
			if (Input.GetAxis("Horizontal") < 0) dh = -1;
			else dh = 1;
			
		}
		else if (Input.GetButton("Vertical"))
		{
			if (Input.GetAxis("Vertical") < 0) dv = -1;
			else dv = 1;
		}
		
		
		if (m_isMoving)
		{
			// Moving
			float speedt = m_speedT;
			// The speed bonus adds half: 2.2 becomes 3.3, about 0.3 s per cell.
			if (m_speedUp == 1) speedt+= m_speedT*0.5f;
			
			m_t += dt*speedt;
			if (m_t >= 1.0f)
			{
				m_isMoving = false;
			}
			
			if (m_t >= 0.5f)
			{
				if (m_mx != m_newMatrixX || m_my != m_newMatrixY)
				{
					m_mx = m_newMatrixX;
					m_my = m_newMatrixY;
				}
			}
			
			// The target height is 1 while the current cell is a wall, else 0; y moves toward it
			// at 10 units/s and is clamped so it doesn't overshoot.
			m_needY = 0;
			if (cGame.getCellState(m_mx, m_my) == cGame.eCELL_WALL) m_needY = 1.0f;
			
			float currentY = transform.position.y;
			if (currentY < m_needY)
			{
				currentY += Time.deltaTime*10;
				if (currentY > m_needY) currentY = m_needY;
			}
			else if (currentY > m_needY)
			{
				currentY -= Time.deltaTime*10;
				if (currentY < m_needY) currentY = m_needY;
			}
			
			Vector3 tPos = new Vector3(m_startPosX + m_t*(m_endPosX - m_startPosX), currentY, m_startPosY + m_t*(m_endPosY - m_startPosY));
			transform.position = tPos;
		}
		else if (dh != 0 || dv != 0)
		{
			m_newMatrixX = m_mx + dh;
			m_newMatrixY = m_my + dv;
			
		    // Indestructible cells always block, walls block unless wall walk is on, and cells
		    // holding a bomb block unless bomb walk is on. Each return also skips the bomb input
		    // for this frame.
		    if (cGame.getCellState(m_newMatrixX, m_newMatrixY) == cGame.eCELL_UNDEST) return;
	
	
			if (m_wallWalk == 0 && cGame.getCellState(m_newMatrixX, m_newMatrixY) == cGame.eCELL_WALL)
				return;
				
			
			if (m_bombWalk == 0)
			{
				for (int id = 0; id < cGame.getMaxBombs(); id++)
				{
					cBomb b = cGame.getBombPointer(id);
					if (!b) continue;
					
					if (b.getMatrixX() == m_newMatrixX && b.getMatrixY() == m_newMatrixY)
						return;
				}
			}
			
			
			// The step starts from the current transform, and only x and z are interpolated; y is
			// handled separately.
			m_startPosX = transform.position.x;
			m_startPosY = transform.position.z;
			
			m_endPosX = cGame.fromMatrixToRealX(m_newMatrixX);
			m_endPosY = cGame.fromMatrixToRealY(m_newMatrixY);
			
			// Facing: right is 90°, left -90°, dv -1 is 180° and dv +1 is 0°.
			if (dh == 1)
			{
				transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
			}
			else
				if (dh == -1)
				{
					transform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
				}
				else
					if (dv == -1)
					{
						transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
					}
					else
					{
						transform.rotation = Quaternion.AngleAxis(0, Vector3.up);
					}
			
			m_isMoving = true;
			m_t = 0;
			animation.Blend("walk");
			if (m_speedUp == 1) 
				animation["walk"].speed = 2;
			else
				animation["walk"].speed = 1;
		}
		else
		{
			animation.Play("idle");
		}
	
		
		m_waitBeforeFire -= Time.deltaTime;
		if (Input.GetButton("Fire1") && m_waitBeforeFire <= 0)
		{
			// A bomb needs a free slot, a free cell and no bomb already in that cell; each return
			// ends Update, which also skips Fire2 in that frame.
			if (m_numBombs >= m_maxNumBombs)  return;
		
			if (cGame.getCellState(m_mx, m_my) != cGame.eCELL_FREE) return;
		
			for (int id = 0; id < cGame.getMaxBombs(); id++)
			{
				cBomb b = cGame.getBombPointer(id);
				if (!b) continue;
				
				if (b.getMatrixX() == m_mx && b.getMatrixY() == m_my)
						return;
			}

			cBomb bomb = Instantiate(m_bombPref, new Vector3(cGame.fromMatrixToRealX(m_mx), 0, cGame.fromMatrixToRealY(m_my)), new Quaternion()) as cBomb;
			bomb.initBomb(m_mx, m_my, m_expLen, m_ctrlBomb);
			
			// Registered with cGame so the bomb-cell checks see it, and queued for the Fire2
			// trigger.
			cGame.setBombPointer(bomb);
			m_bombQueue.AddLast(bomb);
			++m_numBombs;
			
			m_waitBeforeFire = 0.2f;
		}
		
		if (m_ctrlBomb == 1 && Input.GetButton("Fire2"))
		{
			if (m_bombQueue.Count > 0 && m_waitBeforeFire <= 0)
			{
				// The oldest bomb goes first and leaves the queue here, so a later decNumBombs
				// call for it finds nothing to remove and only lowers the count.
				cBomb b = m_bombQueue.First.Value;
				m_bombQueue.RemoveFirst();

				b.setLifeTime(0);
				
				m_waitBeforeFire = 0.2f;
			}
		}
	}
	
	
	public void takeBonus(int bonusType)
	{
		// Set when the bonus is already maxed. The recursive eBONUSTYPE_SCORE call then shows its
		// own message and plays its own sounds, so this call skips them.
		bool bAlready = false;
		
		if (bonusType == cGlobal.eBONUSTYPE_FIREUP)
		{
			// Caps: fire range and bomb count stop at 8 and lives at 9; flag bonuses go from 0 to
			// 1 once.
			if (m_expLen < 8) ++m_expLen;
			else
			{
				bAlready = true;
				takeBonus(cGlobal.eBONUSTYPE_SCORE);
			}
		}
		else
			if (bonusType == cGlobal.eBONUSTYPE_BOMBUP)
			{
				if (m_maxNumBombs < 8) ++m_maxNumBombs;
				else
				{
					bAlready = true;
					takeBonus(cGlobal.eBONUSTYPE_SCORE);
				}
			}
			else
				if (bonusType == cGlobal.eBONUSTYPE_NOCLIPBOMB)
				{
					if (m_bombWalk == 0) m_bombWalk = 1;
					else
					{
						bAlready = true;
						takeBonus(cGlobal.eBONUSTYPE_SCORE);
					}
				}
				else
					if (bonusType == cGlobal.eBONUSTYPE_CONTROL)
					{
						if (m_ctrlBomb == 0) m_ctrlBomb = 1;
						else
						{
							bAlready = true;
							takeBonus(cGlobal.eBONUSTYPE_SCORE);
						}
					}
					else
						if (bonusType == cGlobal.eBONUSTYPE_FIRESHIELD)
						{
							if (m_fireDef == 0) m_fireDef = 1;
							else
							{
								bAlready = true;
								takeBonus(cGlobal.eBONUSTYPE_SCORE);
							}
						}
						else
							if (bonusType == cGlobal.eBONUSTYPE_NOCLIP)
							{
								if (m_wallWalk == 0) m_wallWalk = 1;
								else
								{
									bAlready = true;
									takeBonus(cGlobal.eBONUSTYPE_SCORE);
								}
							}
							else
								if (bonusType == cGlobal.eBONUSTYPE_LIFE)
								{
									int lives = cGlobal.getLives();
									if (lives < 9)
									{
										++lives;
										cGlobal.setLives(lives);
									}
									else
									{
										bAlready = true;
										takeBonus(cGlobal.eBONUSTYPE_SCORE);
									}
								}
								else
									if (bonusType == cGlobal.eBONUSTYPE_SPEED)
									{
										if (m_speedUp == 0) m_speedUp = 1;
										else
										{
											bAlready = true;
											takeBonus(cGlobal.eBONUSTYPE_SCORE);
										}
									}
									else
										if (bonusType == cGlobal.eBONUSTYPE_SHIELD)
										{
											if (m_enemyDef == 0) 
											{
												m_enemyDef = 1;
												
												// The star spawned here follows the player while
												// enemyDef() is nonzero and flies away after
												// resetEnemyDef.
												Instantiate(m_starPref, new Vector3(cGame.fromMatrixToRealX(m_mx), 0, cGame.fromMatrixToRealY(m_my)), new Quaternion());
											}
											else
											{
												bAlready = true;
												takeBonus(cGlobal.eBONUSTYPE_SCORE);
											}
										}
										else
										{
											// Any other type adds 500 to the level score.
											cGame.addLevelScore(500);
										}
		
		if (!bAlready)
		{
			cGameGUI.showBonusMessage(bonusType);
			
			audio.clip = m_sndBonus;
			audio.Play();
			
			cGame.playSound(cGame.eSND_BONUS);
		}
	}

	/// <summary>
	/// Reads the bonus fields from cGlobal; Start calls it, so values written there by saveState
	/// come back in a new player.
	/// </summary>
	private void loadState()
	{
		m_maxNumBombs = cGlobal.getNumBombs();
		m_expLen = cGlobal.getExpLen();
		m_ctrlBomb = cGlobal.getControlBomb();
		m_wallWalk = cGlobal.getWallWalk();
		m_bombWalk = cGlobal.getBombWalk();
		m_fireDef = cGlobal.getFireDef();
		m_speedUp = cGlobal.getSpeedUp();
		m_enemyDef = cGlobal.getEnemyDef();
	}
	
	public void saveState()
	{
		cGlobal.setNumBombs(m_maxNumBombs);
		cGlobal.setExpLen(m_expLen);
		cGlobal.setControlBomb(m_ctrlBomb);
		cGlobal.setWallWalk(m_wallWalk);
		cGlobal.setBombWalk(m_bombWalk);
		cGlobal.setFireDef(m_fireDef);
		cGlobal.setSpeedUp(m_speedUp);
		cGlobal.setEnemyDef(m_enemyDef);
	}

	/// <summary>
	/// Frees one bomb slot; the count is clamped at 0.
	/// </summary>
	public void decNumBombs(cBomb b)
	{
		m_bombQueue.Remove(b);
		--m_numBombs;
		if (m_numBombs < 0) m_numBombs = 0;
	}
	
	/// <summary>
	/// Sets only the grid cell; the transform is not moved.
	/// </summary>
	public void setMatrixPos(int mx, int my)
	{
		m_mx = mx;
		m_my = my;
	}
	
	public int getMatrixX()
	{
		return m_mx;
	}
	
	public int getMatrixY()
	{
		return m_my;
	}
	
	
	/// <summary>
	/// Plays the death animation and sound only; no state changes here.
	/// </summary>
	public void Die()
	{
		animation.Play("die");	
		
		audio.clip = m_sndDie;
		audio.Play();
	}
	
	public int getExpLen()
	{
		return m_expLen;
	}
	
	public int getNumBombCan()
	{
		return m_maxNumBombs;
	}
	
	public int getBombWalk()
	{
		return m_bombWalk;
	}
	 
	public int getCtrlBomb()
	{
		return m_ctrlBomb;
	}
	
	public int getWallWalk()
	{
		return m_wallWalk;
	}
	
	public int fireDef()
	{
		return m_fireDef;
	}

	public int enemyDef()
	{
		return m_enemyDef;
	}
	
	public int getSpeedUp()
	{
		return m_speedUp;
	}
	
	public void resetEnemyDef()
	{
		m_enemyDef = 0;
	}	
}
