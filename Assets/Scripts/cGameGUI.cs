/*
 * Draws the in-game heads-up display and the overlays for each game mode in a single OnGUI pass:
 * lives and score digits read from cGlobal and cGame, a timed bonus banner, power-up icons from
 * the player object, a hover-aware pause menu, end screens and a full-screen black fade. Message
 * text, timers and fade state are static, so other classes drive them through message,
 * showBonusMessage, startNewMode and setFadeDir without holding a reference to this component.
 * Each end screen waits on m_modeTime, then starts a fade to black, and loads the next scene once
 * the overlay is fully black.
 */
using UnityEngine;

public class cGameGUI : MonoBehaviour 
{
	// message window variables
	private static string m_messageHeader;
	/// <summary>
	/// Set by message and shown by messageWindowProc while the game is in message mode.
	/// </summary>
	private static string m_messageText;

	// basic GUI texture items
	public AudioClip	m_sndButtonOver;
	public Texture2D	m_guiLives;
	public Texture2D	m_guiScores;

	// bonus items
	private static int	m_bonusMessIndex; 
	/// <summary>
	/// Seconds left for the bonus banner; a negative m_bonusMessIndex means no banner is drawn.
	/// </summary>
	private static float m_bonusMessTime;

	// bonus messages
	public Texture2D[]	m_bonusMess;

	// number of visible icons
	private int 		m_numIcons;

	// bonus icons
	public Texture2D[]	m_bonusIcons;

	// button textures
	public Texture2D[]	m_btnTextures; 
	public Texture2D	m_headerTexture;
	public Texture2D	m_windowTexture;
	public Texture2D[]	m_cursorTexture;
	public Texture2D	m_winTexture;
	public Texture2D	m_loseTexture;
	public Texture2D	m_gamewinTexture;

	// array with digit textures
	public Texture2D[]	m_digitTextures;
	
	// current button touched
	private int			m_buttonOverIndex;

	// count play time
	private static float m_modeTime;

	// fade variables
	public Texture2D	m_blackTexture;
	/// <summary>
	/// Opacity of the black overlay, 1 fully black and 0 clear; m_iFadeDir is the signed direction
	/// it moves each repaint, and 0 means the fade is idle.
	/// </summary>
	private static float 		m_alphaFadeValue;
	private static float		m_iFadeDir;

	// used for minimizing clicking rate
	private float		m_minClickTime;

	// Use this for initialization
	void Start ()
	{
		// The overlay starts fully black and moving clear, so each scene that loads this script
		// fades in over two seconds at the 0.5 per second rate.
		m_bonusMessIndex = -1;
		m_buttonOverIndex = -1;
		m_modeTime = 0.0f;
		m_alphaFadeValue = 1.0f;
		m_iFadeDir = -1.0f;
		m_minClickTime = 0.0f;
	}

	/// <summary>
	/// Resets the clock that the level-done, game-over and game-win screens compare with their 5 or
	/// 10 second delays, so it belongs at each mode change.
	/// </summary>
	public static void startNewMode()
	{
		m_modeTime = 0.0f;
	}

	// Main gui function
	void OnGUI ()
	{
		// OnGUI runs once for each GUI event: the timers advance in the Repaint event, once a frame
		float dt = Event.current.type == EventType.Repaint ? Time.deltaTime : 0;
		m_modeTime += dt;

		GUIStyle displayLabel = new GUIStyle();
		displayLabel.fontSize = 70;
		displayLabel.fontStyle = FontStyle.Bold;

		// drawing lives
		GUI.Label(new Rect(0, 0, 184, 80), m_guiLives);
		// The lives count indexes the digit textures directly, so it must stay within that array's
		// bounds.
		GUI.Label(new Rect(75, 14, 25, 25), m_digitTextures[cGlobal.getLives()]);

		// drawing score
		var score = cGlobal.getScores()+cGame.getLevelScore();
		GUI.Label(new Rect(Screen.width-250, 0, 288, 80), m_guiScores);
		// Digits are drawn from the least significant one leftward, 20 pixels apart, starting at
		// slot 5; a score of 407 puts 7 at slot 5, 0 at slot 4 and 4 at slot 3, while a score of 0
		// falls to the else branch and draws a single 0 at slot 5.
		var digit=5;
		var sc = score;
		if (sc>0) {
			while (sc!=0) {
				int n = sc%10;
				sc /= 10;
				GUI.Label(new Rect(Screen.width-250+123+digit*20, 14, 25, 25), m_digitTextures[n]);
				digit--;
			}
		}
		else
			GUI.Label(new Rect(Screen.width-250+123+100, 14, 25, 25), m_digitTextures[0]);

		// drawing bonus message
		if (m_bonusMessIndex>=0) {
			Rect r = new Rect(10, 100, m_bonusMess[m_bonusMessIndex].width, m_bonusMess[m_bonusMessIndex].height);
			GUI.DrawTexture(r, m_bonusMess[m_bonusMessIndex]);
			// The banner counts down only by repaint time, so the 3 seconds from showBonusMessage
			// are real seconds however many GUI events arrive.
			m_bonusMessTime-=dt;
			// stop drawing
			if (m_bonusMessTime<=0)
				m_bonusMessIndex=-1;
		}
	
		// display bonus icons
		m_numIcons = 0;

		// m_numIcons was reset just above, so renderBonusIcon lays the icons out from the left
		// edge again on every pass.
		var player = cGame.getPlayerPointer();
		if (player) {

			// Explosion length maps to icon 7+length, so length 3 shows icon 10; length 1 shows
			// nothing.
			var i = player.getExpLen();
			if (i>1)
				renderBonusIcon(7+i);

			// Bomb capacity maps to icon capacity-1, so two bombs show icon 1; a single bomb shows
			// nothing.
			i = player.getNumBombCan();
			if (i>1)
				renderBonusIcon(i-1);

			if (player.getBombWalk()==1)
				renderBonusIcon(19);

			if (player.getCtrlBomb()==1)
				renderBonusIcon(16);

			if (player.fireDef()==1)
				renderBonusIcon(17);

			if (player.enemyDef()==1)
				renderBonusIcon(21);

			if (player.getWallWalk()==1)
				renderBonusIcon(20);

			if (player.getSpeedUp()==1)
				renderBonusIcon(18);
		}

		float sWidth, sHeight;		// screen dimensions
		float winWidth, winHeight;	// window width/height
		float hdrWidth, hdrHeight;	// header width/height
		float btnWidth, btnHeight;	// button width/height
		float winY;					// window y position

		float xcur, ycur;

		// Render specific windows
		if (cGame.getGameMode()==cGame.eMODE_PAUSE) {

			sWidth = Screen.width;
			sHeight = Screen.height;

			winWidth = 528;
			winHeight = 472;

			hdrWidth = 256;
			hdrHeight = 64;

			btnWidth = 512;
			btnHeight = 64;

			winY = 154;

			xcur = Input.mousePosition.x;
			// Mouse input has its origin at the bottom left and GUI at the top left, so y is
			// flipped before comparing with the GUI rectangles.
			ycur = sHeight-Input.mousePosition.y;

			// drawing window
			GUI.Label(new Rect(sWidth/2-winWidth/2, winY, winWidth, winHeight), m_windowTexture);
			GUI.Label(new Rect(sWidth/2-hdrWidth/2, winY-hdrHeight+50, hdrWidth, hdrHeight), m_headerTexture);

			// menu options
			int btnOver=-1;
			float wx, wy, ww, wh;
			int i;

			// Only even indices are buttons: texture i is the normal state and i+1 the hovered
			// one; with winY 154 the rows land at 274, 346 and 418 pixels down.
			for(i=0; i<5; i+=2) {
				ww = btnWidth;
				wh = btnHeight;
				wx = sWidth/2-ww/2;
				// The hit test below is narrower than the texture, starting 75 pixels in from its
				// left and ending 130 from its right.
				wy = winY+120+i*(36);

				// hover/touch a button
				if (xcur>=wx+75 && xcur<=wx+ww-130 &&
					ycur>=wy && ycur<=wy+wh) {
					GUI.Label(new Rect(wx, wy, ww, wh), m_btnTextures[i+1]);
					btnOver=i;
				// regular button state
				} else {
					GUI.Label(new Rect(wx, wy, ww, wh), m_btnTextures[i]);
				}
			}
			// no touch detected
			if (btnOver<0)
				m_buttonOverIndex=-1;
			// play "over" sound
			else if (m_buttonOverIndex!=btnOver) {
				// Play on/off sound
				audio.clip = m_sndButtonOver;
				// The sound plays only when the hovered button changes, because m_buttonOverIndex
				// keeps the last one and is cleared when the pointer leaves every button.
				audio.Play();
				// remember last state
				m_buttonOverIndex=btnOver;
			}

			// minimizing clicking rate
			m_minClickTime-=dt;
			// processing click/touch on menu btn
			if (Input.GetMouseButtonDown(0) && btnOver>=0 && m_minClickTime<=0.0f) {
				// minimize clicking
				m_minClickTime = 0.5f;
				// over menu btn[0] - continue game
				if (btnOver==0) {
					// A click starts a 0.5 second lockout counted down in repaint time; button 0
					// resumes play, 2 opens cGlobal.m_gameURL and 4 loads the main menu.
					cGame.setGameMode(cGame.eMODE_GAME);
				// over menu btn[1] - more games
				} else

				if (btnOver==2) {
					Application.OpenURL(cGlobal.m_gameURL);
				// over menu btn[2] - exit game
				} else

				if (btnOver==4) {
					Application.LoadLevel("MainMenu");
				}
			}

			// cursor
			if (btnOver>=0)
				GUI.Label(new Rect(xcur-32, ycur-32, 64, 64), m_cursorTexture[1]);
			else
				GUI.Label(new Rect(xcur-32, ycur-32, 64, 64), m_cursorTexture[0]);

		} else if (cGame.getGameMode()==cGame.eMODE_LEVELDONE) {
			// After more than 5 seconds in this mode a fade to black starts; the m_iFadeDir test
			// keeps it from restarting every frame, since setFadeDir resets the alpha to 0. Two
			// seconds later the overlay is full and the next level loads.
			GUI.Label(new Rect(Screen.width/2-m_winTexture.width/2, 200, m_winTexture.width, m_winTexture.height), m_winTexture);

			if (m_alphaFadeValue>=1.0f) {
				Application.LoadLevel("GameLevel");
			} else if (m_modeTime>5.0f && m_iFadeDir!=1.0f)
				setFadeDir(1.0f);
		} else if (cGame.getGameMode()==cGame.eMODE_GAMEOVER) {
			GUI.Label(new Rect(Screen.width/2-m_loseTexture.width/2, 200, m_loseTexture.width, m_loseTexture.height), m_loseTexture);

			if (m_alphaFadeValue>=1.0f) {
				Application.LoadLevel("MainMenu");
			} else if (m_modeTime>5.0f && m_iFadeDir!=1.0f)
				setFadeDir(1.0f);
		} else if (cGame.getGameMode()==cGame.eMODE_GAMEWIN) {
			// Same sequence as the other end screens, but with a 10 second wait before fading to
			// the main menu.
			GUI.Label(new Rect(Screen.width/2-m_gamewinTexture.width/2, 200, m_gamewinTexture.width, m_gamewinTexture.height), m_gamewinTexture);

			if (m_alphaFadeValue>=1.0f) {
				Application.LoadLevel("MainMenu");
			} else if (m_modeTime>10.0f && m_iFadeDir!=1.0f)
				setFadeDir(1.0f);
		} else if (cGame.getGameMode()==cGame.eMODE_MESSAGE) {
			Rect r = new Rect (Screen.width/2-95, Screen.height/3-115, 190, 230);
			// The window body is drawn by messageWindowProc, whose Ok button returns to normal
			// play.
			r=GUI.Window(0, r, messageWindowProc, m_messageHeader);
		}

		// process fade effect
		m_alphaFadeValue+=m_iFadeDir*dt*0.5f;
		// The alpha is clamped at 0 or 1 and the direction cleared, so a finished fade holds until
		// setFadeDir starts another.
		if (m_iFadeDir<0) {
			if (m_alphaFadeValue<=0.0f) {
				m_alphaFadeValue=0.0f;
				m_iFadeDir=0;
			}
		} else if (m_iFadeDir>0) {
			if (m_alphaFadeValue>=1.0f) {
				m_alphaFadeValue=1.0f;
				m_iFadeDir=0;
			}
		}
		// Drawn last, tinted black with the current alpha, so the overlay covers everything drawn
		// earlier in this pass.
		GUI.color = new Color(0, 0, 0, m_alphaFadeValue);
		GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), m_blackTexture);
	}

	// show in-game message
	public static void message(string header, string body)
	{
		m_messageHeader = header;
		m_messageText = body;
		cGame.setGameMode(cGame.eMODE_MESSAGE);
	}

	// show bonus message
	public static void showBonusMessage(int index)
	{
		m_bonusMessIndex=index;
		m_bonusMessTime=3f;
	}

	// draw bonus icon at right position
	private void renderBonusIcon(int bindex)
	{
		// Icons sit 70 pixels apart along the bottom strip, the first at x 6 and the second at 76;
		// m_numIcons is the slot for the next one.
		Rect r = new Rect (m_numIcons*70+6, Screen.height-70, m_numIcons*70+64+6, Screen.height);
		GUI.Label (r, m_bonusIcons[bindex]);
		m_numIcons++;
	}

	private void menuWindowProc(int winId)
	{
		if (GUI.Button(new Rect (20, 20, 150, 50), "Continue Game")) {
			cGame.setGameMode(cGame.eMODE_GAME);
		}
		if (GUI.Button(new Rect (20, 90, 150, 50), "Exit Game")) {
			Application.LoadLevel("MainMenu");
		}
		if (GUI.Button(new Rect (20, 160, 150, 50), "More Free Games")) {
			Application.OpenURL("www.moregames.example");
		}
	}

	/// <summary>
	/// Each button loads its scene or opens the page as soon as GUI.Button reports a click.
	/// </summary>
	private void leveldoneWindowProc(int winId)
	{
		if (GUI.Button(new Rect (20, 20, 150, 50), "Next Level")) {
			Application.LoadLevel("GameLevel");
		}
		if (GUI.Button(new Rect (20, 90, 150, 50), "Main Menu")) {
			Application.LoadLevel("MainMenu");
		}
		if (GUI.Button(new Rect (20, 160, 150, 50), "More Free Games")) {
			Application.OpenURL("www.moregames.example");
		}
	}

	private void gameoverWindowProc(int winId)
	{
		if (GUI.Button(new Rect (20, 20, 150, 50), "Main Menu")) {
			Application.LoadLevel("MainMenu");
		}
		if (GUI.Button(new Rect (20, 90, 150, 50), "More Free Games")) {
			Application.OpenURL("www.moregames.example");
		}
	}
	
	/// <summary>
	/// Shows the text stored by message; Ok switches back to game mode, so OnGUI stops opening this
	/// window.
	/// </summary>
	private void messageWindowProc(int winId)
	{
		GUI.Label(new Rect (20, 30, 200, 100), m_messageText);
		if (GUI.Button(new Rect (20, 90, 150, 50), "Ok")) {
			cGame.setGameMode(cGame.eMODE_GAME);
		}
		if (GUI.Button(new Rect (20, 160, 150, 50), "More Free Games")) {
			Application.OpenURL("www.moregames.example");
		}
	}

	/// <summary>
	/// A positive direction starts from a clear screen and darkens; any other value starts fully
	/// black, so a direction of zero leaves the screen black with no further change.
	/// </summary>
	public static void setFadeDir(float fadeDir)
	{
		m_iFadeDir = fadeDir;
		if (m_iFadeDir>0)
			m_alphaFadeValue = 0.0f;
		else
			m_alphaFadeValue = 1.0f;
	}
}
