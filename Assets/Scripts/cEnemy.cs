/*
 * Moves an enemy on the grid one whole cell at a time. When idle, Update picks the next cell with
 * chooseMoveDir, or with chooseMoveDir_Hunter for type 1, which steers toward the player. It then
 * slides the model from its start to the target position as m_t goes from 0 to 1. Sharing a cell
 * with the player kills the player, unless enemyDef equals 1, in which case the enemy dies. Die
 * only starts a death sequence, which Update plays out before destroying the object.
 */
using UnityEngine;

public class cEnemy : MonoBehaviour {

    /// <summary>
    /// The current grid cell; it switches to the target cell halfway through a move.
    /// </summary>
    int m_mx, m_my;
    int m_type;

    /// <summary>
    /// m_t runs from 0 to 1 at m_speedT per second between the start and end world positions,
    /// stored as X for world x and Y for world z; m_newMatrixX/Y is the target cell.
    /// </summary>
    bool m_isMoving;
    float m_startPosX, m_startPosY,
            m_endPosX, m_endPosY,
            m_t;
    float m_speedT;
    int m_newMatrixX, m_newMatrixY;

    /// <summary>
    /// The heading on the grid is always one unit step along x or y, starting at (1, 0).
    /// </summary>
    int m_dirX, m_dirY;

    bool m_isDead;
    float m_deadTime;

    /// <summary>
    /// Counts down from two seconds in Update; immortal() reports true while it is above zero.
    /// </summary>
    float m_immortalTime;

    /// <summary>
    /// Target height is 1 over a wall cell and 0 elsewhere.
    /// </summary>
    float m_needY;

	// Use this for initialization
	void Start () {
        m_isMoving = false;
        m_dirX = 1;     m_dirY = 0;
        m_speedT = 0.5f;
        // Speed depends on m_type, so setEnemyType must be called before Start runs. Type 0 moves
        // at 1.3, one cell taking about 0.77 seconds, and any type above 3 gets 1.8.
        if(m_type == 0) //brick hunter
            m_speedT = 1.3f;
        else if(m_type == 1)    //ghost
            m_speedT = 1.6f;
        else if(m_type == 2)
            m_speedT = 0.7f;
        else if(m_type == 3)
            m_speedT = 1.0f;
        else
            m_speedT = 1.8f;
        m_isDead = false;
        m_immortalTime = 2.0f;
	}

    public void setMatrixPos(int mx, int my)
    {
        m_mx = mx;
        m_my = my;
    }
    public void setEnemyType(int t)
    {
        m_type = t;
    }

	// Update is called once per frame
	void Update () {
        if(cGame.isGamePaused())
            return;

        // A dead enemy only animates: it rests for one second, then sinks at one unit per second
        // and is destroyed once below -5.
        if(m_isDead)
        {
            m_deadTime += Time.deltaTime;
            if(m_deadTime > 1.0f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime*1.0f, transform.position.z);
                Vector3 pos = transform.position;
                if(pos.y < -5.0f)
                {
                    Object.Destroy(gameObject);
                }
            }
            return;
        }

        m_immortalTime -= Time.deltaTime;

        int px = 0, py = 0;
        cPlayer player = cGame.getPlayerPointer();
        if(player)
        {
            px = player.getMatrixX();
            py = player.getMatrixY();
            // Contact is judged by shared grid cell. With enemyDef equal to 1 the enemy dies and
            // the player's protection is reset; otherwise the player dies and this enemy carries
            // on moving.
            if(player.getMatrixX() == m_mx && player.getMatrixY() == m_my)
            {
                if(player.enemyDef() == 1)
                {
                    cGame.enemyDie(this);
                    player.resetEnemyDef();
                    return;
                }
                else
                {
                    cGame.playerDie();
                }
            }
        }
        if(m_isMoving)
        {
            //do move to next cell
            m_t += Time.deltaTime*m_speedT;
            if(m_t >= 1.0f)
            {
                m_t = 1.0f;
                m_isMoving = false;
            }

            // From halfway on, the logical cell is the target, so player contact, blasts and bomb
            // checks use the new cell while the model is still sliding.
            if(m_t >= 0.5f)
            {
                if(m_mx != m_newMatrixX || m_my != m_newMatrixY)
                {
                    m_mx = m_newMatrixX;
                    m_my = m_newMatrixY;
                }
            }

            // Only type 0 can enter wall cells (see isCanMoveTo), where it rises to height 1; the
            // height eases at 10 units per second and is clamped so it never overshoots.
            m_needY = 0.0f;
            if(cGame.getCellState(m_mx, m_my) == cGame.eCELL_WALL)
            {
                m_needY = 1.0f;
            }
            float posY = transform.position.y;
            if(posY < m_needY)
            {
                posY += Time.deltaTime*10.0f;
                if(posY > m_needY)
                    posY = m_needY;
            }
            else if(posY > m_needY)
            {
                posY -= Time.deltaTime*10.0f;
                if(posY < m_needY)
                    posY = m_needY;
            }
            Vector3 pos = new Vector3(m_startPosX + m_t*(m_endPosX - m_startPosX),
                                posY,
                                m_startPosY + m_t*(m_endPosY - m_startPosY));

            transform.position = pos;

        }
        else
        {
            // A new direction is picked only after the previous move has ended, so every move
            // covers a whole cell.
            if(m_type == 1)
                chooseMoveDir_Hunter();
            else
                chooseMoveDir();
        }
	}


    /// <summary>
    /// Collects open neighbours in the order straight, right, left, back. With none the enemy stays
    /// put; with one it takes that way, turning around at a dead end; with more it picks an index
    /// through cGlobal.randRange.
    /// </summary>
    void chooseMoveDir()
    {
        Vector3 [] dirs = new Vector3[4];

        int dirsLen = 0;
        //straigh
        if(isCanMoveTo(m_mx + m_dirX, m_my + m_dirY))
        {
            dirs[dirsLen].x = m_dirX;   dirs[dirsLen].y = m_dirY;
            dirsLen ++;
        }
        //right
        if(isCanMoveTo(m_mx + m_dirY, m_my - m_dirX))
        {
            dirs[dirsLen].x = m_dirY;   dirs[dirsLen].y = -m_dirX;
            dirsLen ++;
        }
        //left
        if(isCanMoveTo(m_mx - m_dirY, m_my + m_dirX))
        {
            dirs[dirsLen].x = -m_dirY;   dirs[dirsLen].y = m_dirX;
            dirsLen ++;
        }
        //backdack
        if(isCanMoveTo(m_mx - m_dirX, m_my - m_dirY))
        {
            dirs[dirsLen].x = -m_dirX;   dirs[dirsLen].y = -m_dirY;
            dirsLen ++;
        }

        if(dirsLen == 0)
        {
            //do nothing
            return;
        }
        else if(dirsLen == 1)
        {
            m_dirX = (int)dirs[0].x;
            m_dirY = (int)dirs[0].y;
        }
        else
        {
            int c = cGlobal.randRange(0, dirsLen-2);
            m_dirX = (int)dirs[c].x;
            m_dirY = (int)dirs[c].y;
        }

        // The move starts from the current world position, not the cell centre, so the model never
        // jumps; it ends at the centre of the target cell.
        m_newMatrixX = m_mx + m_dirX;
        m_newMatrixY = m_my + m_dirY;
        m_startPosX = transform.position.x;
        m_startPosY = transform.position.z;
        m_endPosX = cGame.fromMatrixToRealX(m_newMatrixX);
        m_endPosY = cGame.fromMatrixToRealY(m_newMatrixY);

        // Turns the model to face the heading: +x is 90 degrees, -x is -90, -y (world z) is 180,
        // and +y is 0.
        if(m_dirX == 1)
            transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        else if(m_dirX == -1)
            transform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
        else if(m_dirY == -1)
            transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
        else
            transform.rotation = Quaternion.AngleAxis(0, Vector3.up);

        m_isMoving = true;
        m_t = 0.0f;

        animation.Blend("walk");
    }

    /// <summary>
    /// Steers toward the player and does nothing when there is no player. Reversing is considered
    /// only when straight, right and left are all blocked. Otherwise it prefers left if the player
    /// is at lower x, right if higher, then down or up by y, each only when that way is open; a
    /// blocked result falls back to the first open candidate. At (5,5) heading (1,0) with the
    /// player at (2,5), left would be a reverse, so the enemy keeps going straight.
    /// </summary>
    void chooseMoveDir_Hunter()
    {
        cPlayer p = cGame.getPlayerPointer();
        if(!p)
            return;

        int px = p.getMatrixX();
        int py = p.getMatrixY();
        Vector3 [] dirs = new Vector3[3];

        int dirsLen = 0;

        if(isCanMoveTo(m_mx + m_dirX, m_my + m_dirY))
        {
            dirs[dirsLen].x = m_dirX;   dirs[dirsLen].y = m_dirY;
            dirsLen ++;
        }
        //right
        if(isCanMoveTo(m_mx + m_dirY, m_my - m_dirX))
        {
            dirs[dirsLen].x = m_dirY;   dirs[dirsLen].y = -m_dirX;
            dirsLen ++;
        }
        //left
        if(isCanMoveTo(m_mx - m_dirY, m_my + m_dirX))
        {
            dirs[dirsLen].x = -m_dirY;   dirs[dirsLen].y = m_dirX;
            dirsLen ++;
        }
        bool bDirLeft = false, bDirRight = false,
             bDirDown = false, bDirUp = false;
        //set
        for(int c = 0; c < dirsLen; c ++)
        {
            if(dirs[c].x == -1.0f && dirs[c].y == 0.0f)
            {
                bDirLeft = true;
            }
            else if(dirs[c].x == 1.0f && dirs[c].y == 0.0f)
            {
                bDirRight = true;
            }
            else if(dirs[c].x == 0.0f && dirs[c].y == -1.0f)
            {
                bDirDown = true;
            }
            else if(dirs[c].x == 0.0f && dirs[c].y == 1.0f)
            {
                bDirUp = true;
            }
        }
        
        if(dirsLen == 0)
        {
            if(isCanMoveTo(m_mx - m_dirX, m_my - m_dirY))
            {
                m_dirX = -m_dirX;   m_dirY = -m_dirY;
            }
            else
                return;
        }
        else
        {
            if(m_mx > px && bDirLeft != false)
            {
                m_dirX = -1;    m_dirY = 0;
            }
            else if(m_mx < px && bDirRight != false)
            {
                m_dirX = 1;     m_dirY = 0;
            }
            else if(m_my > py && bDirDown != false)
            {
                m_dirX = 0;     m_dirY = -1;
            }
            else if(m_my < py)
            {
                if(bDirUp)
                {
                    m_dirX = 0;     m_dirY = 1;
                }
            }
            if(!isCanMoveTo(m_mx + m_dirX, m_my + m_dirY))
            {
                m_dirX = (int)dirs[0].x;    m_dirY = (int)dirs[0].y;
            }
        }

        m_newMatrixX = m_mx + m_dirX;
        m_newMatrixY = m_my + m_dirY;
        m_startPosX = transform.position.x;
        m_startPosY = transform.position.z;
        m_endPosX = cGame.fromMatrixToRealX(m_newMatrixX);
        m_endPosY = cGame.fromMatrixToRealY(m_newMatrixY);

        //rotate
        if(m_dirX == 1)
            transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        else if(m_dirX == -1)
            transform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
        else if(m_dirY == -1)
            transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
        else
            transform.rotation = Quaternion.AngleAxis(0, Vector3.up);

        m_isMoving = true;
        m_t = 0.0f;

        animation.Blend("walk");
    }

    public int getMatrixX()
    {
        return m_mx;
    }
    public int getMatrixY()
    {
        return m_my;
    }
    public int getType()
    {
        return m_type;
    }

    /// <summary>
    /// Type 0 may enter any cell except an undestroyable one, while other types need a free cell; a
    /// bomb on the cell blocks every type.
    /// </summary>
    public bool isCanMoveTo(int nx, int ny)
    {
        //check matrix
        if(m_type == 0)
        {
            if(cGame.getCellState(nx, ny) == cGame.eCELL_UNDEST)
                return false;
        }
        else
        {
            if(cGame.getCellState(nx, ny) != cGame.eCELL_FREE)
                return false;
        }
        //check bombs
        for(int c = 0; c < cGame.getMaxBombs(); c ++)
        {
            cBomb bomb = cGame.getBombPointer(c);

            if(!bomb)
                continue;

            if(bomb.getMatrixX() != nx || bomb.getMatrixY() != ny)
                continue;
            
            return false;
        }




        return true;
    }

    /// <summary>
    /// Only marks the enemy dead and starts its animation and sound; Update later sinks the model
    /// and destroys the object.
    /// </summary>
    public void Die()
    {
        m_isDead = true;
        m_deadTime = 0.0f;

        animation.Play("die");
        audio.Play();
        Debug.Log("SOUND PLAYED!");
    }

    public bool immortal()
    {
        if(m_immortalTime <= 0.0f)
            return false;
        return true;
    }
}
