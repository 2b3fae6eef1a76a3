/*
 * Runs a grid bomb from its fuse to the end of its blast. Update counts the fuse down; m_ctrlExp
 * can stop that countdown. When the fuse runs out, expPrepare measures how far the blast reaches
 * in four directions. expProcess then blasts one ring of cells every 0.1 seconds and destroys the
 * object after the last ring. boomAt does the work for each blasted cell: it spawns an effect,
 * clears the cell, kills mortal enemies and an unprotected player on it, and sets off one other
 * bomb there. initBomb must set the cell and reach before detonation, and Die blasts everything at
 * once.
 */
using UnityEngine;

public class cBomb : MonoBehaviour {

    /// <summary>
    /// Effect prefab spawned at every blasted cell by boomAt; each spawned cBoom removes itself
    /// after two seconds.
    /// </summary>
    public cBoom m_boomPref;

    float m_sinArg;

    float m_lifeTime;

    /// <summary>
    /// Grid cell of the bomb, read by boomAt of other bombs and by cEnemy.isCanMoveTo, which treats
    /// this cell as blocked.
    /// </summary>
    int m_mx, m_my;
    /// <summary>
    /// Blast reach in cells for each of the four directions.
    /// </summary>
    int m_expLen;
    /// <summary>
    /// When nonzero the fuse never counts down, so the bomb goes off only after setLifeTime drops
    /// m_lifeTime to zero or below, as boomAt of another bomb does.
    /// </summary>
    int m_ctrlExp;

    /// <summary>
    /// Per direction, x and y are the grid step and z is the continue flag used while the reach is
    /// measured; m_expDirLens holds the measured cell count per direction.
    /// </summary>
    Vector3 [] m_expDirs;
    int [] m_expDirLens;
    /// <summary>
    /// Stays -1 while the fuse burns; after detonation it counts blast rings, with 0 meaning the
    /// centre cell.
    /// </summary>
    int m_expStep;

    float m_expTimeToNextStep;

    public AudioClip m_sndExp;

    // Use this for initialization
    void Start () 
    {
        m_expDirs = new Vector3[4];
        m_expDirLens = new int[4];
        m_expStep = -1;
        m_expTimeToNextStep = 0.5f;
        m_sinArg = 0.0f;
        m_lifeTime = 2.0f;
    }

    public void initBomb(int mx, int my, int expLen, int ctrlExp)
    {
        m_mx = mx;
        m_my = my;
        m_expLen = expLen;
        m_ctrlExp = ctrlExp;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(cGame.isGamePaused())
            return;
	    
        // The first ring fires on the frame after detonation, because the timer is set to zero
        // then and any positive frame time pushes it below zero; later rings follow every 0.1
        // seconds. With m_expLen 2 the order is centre, distance 1, distance 2, and step 3
        // destroys the object.
        if(m_expStep >= 0)
        {
            m_expTimeToNextStep -= Time.deltaTime;
            if(m_expTimeToNextStep < 0.0f)
            {
                expProcess(m_expStep);
                m_expStep ++;
                m_expTimeToNextStep = 0.1f;
            }
        }
        else
        {
            if(m_ctrlExp == 0)
                m_lifeTime -= Time.deltaTime;
            
            if(m_lifeTime <= 0.0f)
            {
                // The reach is measured here, before any ring has cleared cells, so the walls
                // found now decide where every later ring stops.
                m_expStep = 0;
                m_expTimeToNextStep = 0.0f;
                expPrepare();

                cGame.bombDie(this);
            }
        }
    }

    void expPrepare()
    {
        m_expDirLens[0] = 
            m_expDirLens[1] = m_expDirLens[2] = m_expDirLens[3] = 0;

          
        
        //set directions
        m_expDirs[0].x = 1.0f;
        m_expDirs[0].y = 0.0f;
        m_expDirs[0].z = 1.0f;          //1 - continue , 0 - stop
        
        m_expDirs[1].x = -1.0f;
        m_expDirs[1].y = 0.0f;
        m_expDirs[1].z = 1.0f;

        m_expDirs[2].x = 0.0f;
        m_expDirs[2].y = 1.0f;
        m_expDirs[2].z = 1.0f;

        m_expDirs[3].x = 0.0f;
        m_expDirs[3].y = -1.0f;
        m_expDirs[3].z = 1.0f;

        int c, d, matX, matY;
        // An undestroyable cell stops a direction before it, while a wall stops it but is counted
        // so it gets blasted. With m_expLen 3 going right over free, wall, free, the length is 2
        // and ring 3 skips that direction.
        for(c = 1; c <= m_expLen; c ++)
        {
            for(d = 0; d < 4; d ++)
            {
                if((int)m_expDirs[d].z == 0)
                    continue;

                matX = m_mx + (int)m_expDirs[d].x*(m_expDirLens[d]+1);
                matY = m_my + (int)m_expDirs[d].y*(m_expDirLens[d]+1);
                if(cGame.getCellState(matX, matY) == cGame.eCELL_UNDEST)
                {
                    m_expDirs[d].z = 0.0f;
                }
                else if(cGame.getCellState(matX, matY) == cGame.eCELL_WALL)
                {
                    m_expDirs[d].z = 0.0f;
                    m_expDirLens[d] ++;

                }
                else
                {
                    m_expDirLens[d] ++;
                }
            }
        }

        // Moves the bomb model far above the board while the object stays alive to run the
        // remaining rings and its explosion sound.
        transform.position = new Vector3(transform.position.x, 1000.0f, transform.position.z);

        //music
        cGame.playSound(cGame.eSND_BOMBEXP);
        audio.clip = m_sndExp;
        audio.Play();

        cPlayer player = cGame.getPlayerPointer();
        if(player)
        {
            player.decNumBombs(this);
        }
    }
    
    void expProcess(int step)
    {
        if(step == 0)
        {
            boomAt(m_mx, m_my);
        }
        else if(step > 0 && step <= m_expLen)
        {
            for(int i = 0; i < 4; i ++)
            {
                // A direction whose measured length is below this step gets no boom, so rings
                // never pass the cell where measuring stopped.
                if(step > m_expDirLens[i])
                    continue;

                int tx = m_mx + (int)m_expDirs[i].x*step;
                int ty = m_my + (int)m_expDirs[i].y*step;
                boomAt(tx, ty);
            }
        }
        else
        {
            Object.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Blasts without the fuse or staged rings: the reach goes into local arrays, every reached
    /// cell and then the centre are blasted in one call, and the object is destroyed at once.
    /// </summary>
    public void Die()
    {
        int [] expDirLens = new int[4];
        Vector3 [] expDirs = new Vector3[4];
        
        expDirLens[0] = 
            expDirLens[1] = expDirLens[2] = expDirLens[3] = 0;
          
        
        //set directions
        expDirs[0].x = 1.0f;
        expDirs[0].y = 0.0f;
        expDirs[0].z = 1.0f;          //1 - continue , 0 - stop
        
        expDirs[1].x = -1.0f;
        expDirs[1].y = 0.0f;
        expDirs[1].z = 1.0f;

        expDirs[2].x = 0.0f;
        expDirs[2].y = 1.0f;
        expDirs[2].z = 1.0f;

        expDirs[3].x = 0.0f;
        expDirs[3].y = -1.0f;
        expDirs[3].z = 1.0f;

        int c, d, matX, matY;
        for(c = 1; c <= m_expLen; c ++)
        {
            for(d = 0; d < 4; d ++)
            {
                if((int)expDirs[d].z == 0)
                    continue;

                matX = m_mx + (int)expDirs[d].x*(expDirLens[d]+1);
                matY = m_my + (int)expDirs[d].y*(expDirLens[d]+1);
                if(cGame.getCellState(matX, matY) == cGame.eCELL_UNDEST)
                {
                    expDirs[d].z = 0.0f;
                }
                else if(cGame.getCellState(matX, matY) == cGame.eCELL_WALL)
                {
                    expDirs[d].z = 0.0f;
                    expDirLens[d] ++;

                }
                else
                {
                    expDirLens[d] ++;
                }
            }
        }


        for(c = 1; c <= m_expLen; c ++)
        {
            for(d = 0; d < 4; d ++)
            {
                if(c > expDirLens[d])
                    continue;

                int tx = m_mx + (int)expDirs[d].x*c;
                int ty = m_my + (int)expDirs[d].y*c;
                boomAt(tx, ty);
            }
        }

        boomAt(m_mx, m_my);

        Object.Destroy(gameObject);
    }

    void boomAt(int cx, int cy)
    {
        // The effect is placed at the world position of the cell, converted by cGame, at height
        // 0.5.
        Object.Instantiate(m_boomPref, new Vector3(cGame.fromMatrixToRealX(cx), 0.5f, cGame.fromMatrixToRealY(cy)), new Quaternion());
        //Destroy objects
        destroyWall(cx, cy);


        //Destroy enemies
        int c;
        cEnemy enemy;
        for(c = 0; c < cGame.getMaxEnemies(); c ++)
        {
            enemy = cGame.getEnemyPointer(c);
            if(!enemy)
                continue;

            // Enemies still inside their first two seconds of immortality survive the blast.
            if(enemy.immortal())
                continue;

            if(enemy.getMatrixX() != cx || enemy.getMatrixY() != cy)
                continue;

            cGame.enemyDie(c);
            cGame.addLevelScore(cGame.eSCORE_ENEMY);
            
        }

        //Destroy player
        cPlayer player = cGame.getPlayerPointer();
        // The player dies only when standing on this cell while fireDef returns zero.
        if(player && player.fireDef() == 0 && player.getMatrixX() == cx && player.getMatrixY() == cy)
        {
            cGame.playerDie();
        }

        //Detect bombs
        for(c = 0; c < cGame.getMaxBombs(); c ++)
        {
            cBomb bomb = cGame.getBombPointer(c);

            if(!bomb)
                continue;

            if(bomb == this)
                continue;

            if(bomb.getMatrixX() != cx || bomb.getMatrixY() != cy)
                continue;
            
            // Setting -5 makes the other bomb detonate on its next Update even if its fuse is
            // controlled, which chains explosions; the loop stops at the first such bomb.
            bomb.setLifeTime(-5);
            
            break;
        }
    }

    void destroyWall(int tx, int ty)
    {
        // Row-major index: with a matrixSize of 15, cell (3, 2) gives 3 + 2*15 = 33.
        int index = tx + ty*cGame.matrixSize();
        if(cGame.blockDie(index))
        {
            cGame.addLevelScore(cGame.eSCORE_WALL);
            cGame.checkBonus(tx, ty);
            cGame.playSound(cGame.eSND_BRICKEXP);
        }
        // The portal check and the clearing of the cell run even when blockDie reports no block,
        // so every blasted cell ends up free.
        cGame.checkPortal(tx, ty);

        cGame.setCellState(tx, ty, cGame.eCELL_FREE);
    }

    public int getMatrixX()
    {
        return this.m_mx;
    }
    public int getMatrixY()
    {
        return this.m_my;
    }
    public void setLifeTime(int t)
    {
        m_lifeTime = t;
    }
}
