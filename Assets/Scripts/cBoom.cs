using UnityEngine;

public class cBoom : MonoBehaviour {

    float m_lifeTime;

	// Use this for initialization
	void Start () {
        // The explosion removes itself two seconds after Start.
        m_lifeTime = 2.0f;
	}
	
	// Update is called once per frame
	void Update () {
        // Counted in frame time.
        m_lifeTime -= Time.deltaTime;
        if(m_lifeTime <= 0.0f)
        {
            Object.Destroy(gameObject);
        }
	}
}
