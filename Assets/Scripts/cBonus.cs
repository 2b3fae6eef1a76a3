/*
 * A pickup on a grid cell, placed by setMatrixPos and setType. Each frame it compares its cell
 * with the player's cell; on a match it hands its type to player.takeBonus and destroys itself.
 */
using UnityEngine;

public class cBonus : MonoBehaviour {

    int m_mx, m_my;
    int m_type;

	// Use this for initialization
	void Start () {
	
	}

    public void setMatrixPos(int mx, int my)
    {
        m_mx = mx;
        m_my = my;
    }
    public void setType(int t)
    {
        m_type = t;
    }

	// Update is called once per frame
	void Update () {
        cPlayer p = cGame.getPlayerPointer();
        if(!p)
            return;
        if(p.getMatrixX() == m_mx && p.getMatrixY() == m_my)
        {
            p.takeBonus(m_type);
            Object.Destroy(gameObject);
        }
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
}
