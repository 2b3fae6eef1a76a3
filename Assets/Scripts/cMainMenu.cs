/*
 * Runs the main menu. Update spawns an explosion prefab at three fixed points on a staggered 10 s
 * cycle and shakes this object and the main camera after each one. OnGUI draws the window, the
 * header, four image buttons with hover highlight and sound, and a texture cursor. Most clicks
 * start a black fade, and once OnGUI has raised its alpha to 1 it calls actionAfterFade, which
 * loads the game level, opens the game URL or quits. The fade fields carry the chosen command from
 * the click to the end of the fade.
 */
using UnityEngine;


public class cMainMenu : MonoBehaviour
{
	/// <summary>
	/// Hovered button index (0, 2, 4 or 6), or -1 for none; it is compared with each new hover so
	/// the sound plays once per change.
	/// </summary>
	int m_buttonOverIndex;

	/// <summary>
	/// Two entries per button: index i is the normal image and i+1 the highlighted one, so eight
	/// entries are read.
	/// </summary>
	public Texture2D[] m_btnTextures;

	public Texture2D m_headerTexture;
	public Texture2D m_windowTexture;

	/// <summary>
	/// Entry 0 is drawn when no button is hovered, entry 1 when one is.
	/// </summary>
	public Texture2D[] m_cursorTexture;

	// Audio
	public AudioClip m_sndButtonOver;
	public AudioClip m_sndExp;

	// Boom
	public Transform m_boomPref;
	public Transform m_boomPref2;

	float m_timeToBoom1;
	float m_timeToBoom2;
	float m_timeToBoom3;
	
	float m_timeShake;
	
	float m_sinArg;
	float m_baseX;
	
	public Texture2D m_blackTexture;
	float m_alphaFadeValue;
	bool m_bFadeIn;
	
	int m_actionAfterFade;
	
	float m_minClickTime;
	
	// Use this for initialization
	void Start ()
	{
		// The system cursor is hidden because OnGUI draws m_cursorTexture at the mouse.
		Screen.showCursor = false;
	
		m_buttonOverIndex = -1;
		
		// First boom at 7.4 s, the others 1/3 s later (7.733, 8.066); each then restarts at 10 s,
		// which keeps the stagger.
		m_timeToBoom1 = 7.4f;
		m_timeToBoom2 = m_timeToBoom1+0.333f;
		m_timeToBoom3 = m_timeToBoom2+0.333f;
		
		m_sinArg = 0;
		m_baseX = transform.position.x;
		m_timeShake = 0;
		
		m_alphaFadeValue = 0;
		m_bFadeIn = false;
		m_actionAfterFade = -1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 v1 = new Vector3(8.55f, 4.54f, 3.92f);
		Vector3 v2 = new Vector3(8.14f, 2.58f, 3.52f);
		Vector3 v3 = new Vector3(7.43f, 0.34f, 3.07f);
	
		m_timeToBoom1 -= Time.deltaTime;
		m_timeToBoom2 -= Time.deltaTime;
		m_timeToBoom3 -= Time.deltaTime;
		
		if (m_timeToBoom1 <= 0)
		{
			Instantiate(m_boomPref, v1, new Quaternion());
		
			m_timeToBoom1 = 10;
			m_timeShake = 0.4f;
		}
		
		if (m_timeToBoom2 <= 0)
		{
			Instantiate(m_boomPref, v3, new Quaternion());

			m_timeToBoom2 = 10;
			m_timeShake = 0.4f;
		}
		
		if (m_timeToBoom3 <= 0)
		{
			Instantiate(m_boomPref, v2, new Quaternion());

			m_timeToBoom3 = 10;
			m_timeShake = 0.4f;
		}
	
		m_timeShake -= Time.deltaTime;
		if (m_timeShake > 0)
		{
			Vector3 p = transform.position;
			// Offset of sin(m_sinArg) units around the starting x; m_sinArg grows by 30 rad/s only
			// while shaking, so a 0.4 s shake covers about two swings.
			p.x = m_baseX + 1.0f*Mathf.Sin(m_sinArg);
	
			// The camera moves by the same delta, so it shakes along with this object.
			Camera.main.transform.Translate(p-transform.position);
			transform.position = p;
			m_sinArg += Time.deltaTime*30;
		}
	}
	
	void OnGUI ()
	{	
		// OnGUI runs once for each GUI event: the timers advance in the Repaint event, once a frame
		float dt = Event.current.type == EventType.Repaint ? Time.deltaTime : 0;
		float w_winW = 528;
		float w_winH = 472;
		
		float w_headerW = 880;
		float w_headerH = 208;
	
		float bW = 512;
		float bH = 64;
		
		float w_scrW = Screen.width;
		float w_scrH = Screen.height;
		
		float offsetX = w_scrW/2;
		
		float cy = 154;

		GUI.Label(new Rect(w_scrW/2-w_winW/2, cy, w_winW, w_winH), m_windowTexture);
		
		GUI.Label(new Rect(w_scrW/2-w_headerW/2, cy-w_headerH+75, w_headerW, w_headerH), m_headerTexture);
		
		float mx, my;
		mx = Input.mousePosition.x;
		// Input.mousePosition counts y from the bottom and GUI counts from the top, so y is
		// flipped.
		my = w_scrH - Input.mousePosition.y;
		
		int bInd = -1;
	
		// i takes 0, 2, 4 and 6, giving four buttons 72 px apart (y = 274, 346, 418, 490 with cy =
		// 154); i also picks the texture pair and the command.
		for (int i = 0; i <= 6; i+=2)
		{
			float w 	 = bW;
			float h 	 = bH;
			float x 	 = offsetX-w/2;
			float y 	 = cy+120+i*(36);
			
			// The hit area is narrower than the 512 px image: 75 px are trimmed on the left and
			// 130 on the right.
			if ((mx >= x+75 && mx <= (x+w)-130) && (my >= y && my <= y + h))
			{
				GUI.Label(new Rect(x, y, w, h), m_btnTextures[i+1]);
				
				bInd = i;
			}
			else
				GUI.Label(new Rect(x, y, w, h), m_btnTextures[i]);
		}
		

		if (bInd < 0) m_buttonOverIndex = -1;
		else
		{
			if (m_buttonOverIndex != bInd)
			{
				audio.clip = m_sndButtonOver;
				audio.Play();
				
				m_buttonOverIndex = bInd;
			}
		}


		// GetMouseButtonDown stays true for every OnGUI event in that frame, and dt is 0 outside
		// Repaint, so the 0.5 s guard set on the first event blocks the later ones.
		m_minClickTime -= dt;
		if (Input.GetMouseButtonDown(0) && bInd >= 0 && m_minClickTime <= 0)
		{
			m_minClickTime = 500.0f*0.001f;
		
			// Index 4 opens the URL at once, with no fade.
			if (bInd == 4)
			{
				Application.OpenURL(cGlobal.m_gameURL);
			}
			else
			{
				fadeIn(bInd);
			}
		}
		
		if (bInd >= 0)
			GUI.Label(new Rect(mx-32, my-32, 64, 64), m_cursorTexture[1]);
		else
			GUI.Label(new Rect(mx-32, my-32, 64, 64), m_cursorTexture[0]); 
	
	
		// Alpha rises by dt each frame, so the fade lasts about one second.
		if (m_bFadeIn)
		{
			m_alphaFadeValue += dt;
	
			if (m_alphaFadeValue >= 1.0f)
				actionAfterFade(m_actionAfterFade);
		}
		
		// Drawn last so the black overlay covers everything; at alpha 0 it is invisible.
		GUI.color = new Color(0, 0, 0, m_alphaFadeValue);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_blackTexture);
	}
	
	void fadeIn(int cmd)
	{
		m_alphaFadeValue = 0;
		m_bFadeIn = true;
		m_actionAfterFade = cmd;
	}
	
	/// <summary>
	/// Commands are button indices: 0 resets player data and 2 loads it before starting GameLevel,
	/// and 6 opens the URL and quits.
	/// </summary>
	void actionAfterFade(int cmd)
	{
		m_bFadeIn = false;
	
		if (cmd == 0)
		{
			cGlobal.resetPlayerData();
			Application.LoadLevel("GameLevel");
		}
		else
			if (cmd == 2)
			{
				cGlobal.loadPlayerData();
			
				Application.LoadLevel("GameLevel");
			}
			else
				if (cmd == 4)
				{
					Application.OpenURL(cGlobal.m_gameURL);
				}
				else
					if (cmd == 6)
					{
						Application.OpenURL(cGlobal.m_gameURL);
						Application.Quit();
					}
	}
}
