using UnityEngine;

public class cStarMark : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		cPlayer player = cGame.getPlayerPointer();
		if (!player || player.enemyDef() == 0)
		{
			// Flying away
			Vector3 pos = transform.position;
			// Rises 10 units per second, independent of frame rate.
			pos.y += 10*Time.deltaTime;
			transform.position = pos;
			
			if (pos.y > 50) Destroy(gameObject);
			
			return;
		}
		
		Vector3 p = player.transform.position;
		// Follows the player, held 1.7 units above it.
		p.y += 1.7f;
		transform.position = p;
	}
}
