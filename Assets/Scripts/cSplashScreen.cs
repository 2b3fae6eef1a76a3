/*
 * Shows two logos and a link image on white. A white overlay fades out over 2 s, and after 5 s
 * Update starts fading it back in over 2 s, and then MainMenu is loaded. Update starts the second
 * fade only once the first has stopped (m_iFadeDir 0), and OnGUI advances alpha only in Repaint
 * events.
 */
using UnityEngine;

public class cSplashScreen : MonoBehaviour
{
	public Texture2D m_logoTexture1;
	public Texture2D m_logoTexture2;
	public Texture2D m_linkTexture;
	
	public Texture2D m_whiteTexture;

	static float m_alphaFadeValue;
	static float m_iFadeDir; // -1 - fadein, 1 - fadeout
	
	float m_modeTime;

	// Use this for initialization
	void Start ()
	{
		// Alpha 1 means the white overlay hides everything at the start.
		m_alphaFadeValue = 1;
		m_iFadeDir = -1;
		m_modeTime = 0;
	}
	
	void OnGUI ()
	{
		// OnGUI runs once for each GUI event: the timers advance in the Repaint event, once a frame
		float dt = Event.current.type == EventType.Repaint ? Time.deltaTime : 0;
		float w_logoW = 256;
		float w_logoH = 256;
		
		float w_scrW = Screen.width;
		float w_scrH = Screen.height;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_whiteTexture);

		
		// The two 256 px logos sit side by side, meeting at the screen centre just above the
		// vertical middle.
		GUI.DrawTexture(new Rect(w_scrW/2-w_logoW, w_scrH/2-w_logoH, w_logoW, w_logoH), m_logoTexture1);
		GUI.DrawTexture(new Rect(w_scrW/2, w_scrH/2-w_logoH, w_logoW, w_logoH), m_logoTexture2);
		
		
		GUI.DrawTexture(new Rect(w_scrW/2-128, w_scrH-100, 256, 64), m_linkTexture);
		

		// Fading logic
		m_alphaFadeValue += m_iFadeDir*dt*0.5f;
	
		if (m_iFadeDir < 0)
		{
			if (m_alphaFadeValue <= 0)
			{
				m_alphaFadeValue = 0;
				m_iFadeDir = 0;
			}
		}
		else
			if (m_iFadeDir > 0)
			{
				if (m_alphaFadeValue >= 1)
				{
					m_alphaFadeValue = 1;
					m_iFadeDir = 0;
					
					// Reached when the overlay is fully white again, so the switch to MainMenu
					// happens behind it.
					Application.LoadLevel("MainMenu");
				}
			}
		GUI.color = new Color(1.0f, 1.0f, 1.0f, m_alphaFadeValue);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_whiteTexture);
	}
	
	void Update ()
	{
		m_modeTime += Time.deltaTime;
		
		if (m_modeTime > 5.0f && m_iFadeDir == 0)
		{
			m_iFadeDir = 1;
		}
	}
}
