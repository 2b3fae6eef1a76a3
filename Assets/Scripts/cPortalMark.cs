using UnityEngine;

public class cPortalMark : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Removes this marker in the first frame that any enemy exists.
		if (cGame.getNumEnemies() != 0)
		{
			Destroy(gameObject);
		}	
	}
}
