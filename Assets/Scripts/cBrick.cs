/*
 * A destroyable block. After die() it plays its "die" animation and sound, then destroys itself
 * one second later.
 */
using UnityEngine;

public class cBrick : MonoBehaviour {

    bool m_bIsDead;
    float m_waitTime;

	// Use this for initialization
	void Start () {
        m_bIsDead = false;
        m_waitTime = 1.0f;

	}
	
	// Update is called once per frame
	void Update () {
        if(m_bIsDead)
        {
            m_waitTime -= Time.deltaTime;
            if(m_waitTime <= 0.0f)
            {
                Object.Destroy(gameObject);
            }
        }
	}

    public void die()
    {
        m_bIsDead = true;
        animation.Play("die");
        audio.Play();
    }
}
