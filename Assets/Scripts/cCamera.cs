using UnityEngine;

public class cCamera : MonoBehaviour {

    Vector3 m_needPos;

	// Use this for initialization
	void Start () {
        m_needPos = new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
        // Nothing is done while the game is paused or no player exists.
        if(cGame.isGamePaused())
            return;
        cPlayer pl = cGame.getPlayerPointer();
        if(!pl)
            return;
	}
}
