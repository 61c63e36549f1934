/*
 * Runs the game's front end as one immediate-mode GUI state machine covering two splash screens,
 * the main menu, world and level selection, an unlock and promo-code screen, a coin screen and
 * preview screens. The static fields state, last_state and time_start drive it: most transitions
 * set all three, and OnGUI measures the time since time_start to slide and fade out the screen
 * being left for half a second and fade in the new one over the next half. Update handles only the
 * Android back key and dragging on the world carousel; screen drawing and button handling run from
 * OnGUI. Layout sizes live in shared fields such as bw, bh and bm, which each draw method
 * overwrites. A modal alert and a cross-promotion banner can cover any screen and disable the
 * controls beneath them, and because the state fields are static, loadNextLevel can choose the
 * screen to show before it reloads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Style for the promo-code text field on the unlock screen; Start never sets it, so it comes
	/// from the serialized component.
	/// </summary>
	public GUIStyle promo_code_style;
	
	/// <summary>
	/// Loaded in Start with Resources.Load. Start also reads width and height from several of these
	/// to keep aspect ratios, so those textures must exist.
	/// </summary>
	private Texture tex_mute;
	private Texture tex_unmute;
	private Texture tex_facebook;
	private Texture tex_twitter;
	private Texture tex_gplus;
	private Texture tex_playbg;
	private Texture tex_pausebg;
	private Texture tex_logo;
	private Texture tex_next;
	private Texture tex_play;
	private Texture tex_no;
	private Texture tex_preview;
	private Texture tex_candau;
	private Texture tex_lite;
	private Texture tex_full_version;
	private Texture tex_1_era;
	private Texture tex_2_eras;
	private Texture tex_get_free;
	private Texture tex_unlock;
	private Texture tex_recover;
	private Texture tex_coins;
	private Texture tex_new_levels;
	private Texture tex_game_center;
	private Texture tex_renmetra;
	
	private Texture tex_welcome;
	
	/// <summary>
	/// One thumbnail per world, indexed like LevelSelection.LevelCount and loaded from Worlds/ plus
	/// LevelSelection.LevelButton[i].
	/// </summary>
	private Texture[] tex_worlds;
	
	/// <summary>
	/// Shared layout sizes that Start, drawWorldSelection and drawLevelSelection each overwrite, so
	/// their values depend on which screen drew last. bm is static, so it also keeps its value
	/// across scene loads.
	/// </summary>
	private float bw=0;
	static float bm;
	private float bh=0;
	private float bm2;
	
	/// <summary>
	/// World thumbnail width, set once in Start as (Screen.width - 5*bm)/2.6 with bm at 5% of
	/// screen height. For example, an 800x480 screen gives bm 24 and bw_w about 261.5, so roughly
	/// two and a half thumbnails fit across.
	/// </summary>
	static float bw_w;
	
	private Texture tex_level_complete;
	private Texture tex_level_blocked;
	private Texture tex_level_blocked_grey;
	private Texture tex_star;
	
	private Texture tex_backbutton;
	
	private Rect rect_button_mute;
	private Rect rect_button_facebook;
	private Rect rect_button_twitter;
	private Rect rect_button_gplus;
	private Rect rect_button_game_center;
	private Rect rect_button_play;
	private Rect rect_logo;
	private Rect rect_next;
	private Rect rect_preview;
	private Rect rect_ok;
	private Rect rect_no;
	private Rect rect_levels;
	private Rect rect_lite;
	private Rect rect_full_version;
	private Rect rect_full;
	private Rect rect_renmetra;
	Rect rect_welcome;
	private Rect rect_level;
	private Rect rect_star;
	private Rect rect_button_back;
	private Rect rect_bg;
	
	private GUIStyle buttonstyle;
	private GUIStyle playbuttonstyle;
	private GUIStyle logostyle;
	
	/// <summary>
	/// 1 means sound on and 0 means muted. The value is mirrored in the GameAudio pref and applied
	/// to AudioListener volume and pause.
	/// </summary>
	private int audio_active=0;
	
	/// <summary>
	/// Screen identifiers for state and last_state. Update treats every value up to STATE_MAIN_MENU
	/// as the top level for the back key, so the order of these numbers matters.
	/// </summary>
	private const int STATE_SPLASH=0;
	private const int STATE_OLD_TRAIN_SPLASH=1;
	private const int STATE_MAIN_MENU=2;
	private const int STATE_WORLD_SELECTION=3;
	private const int STATE_LEVEL_SELECTION=4;
	private const int STATE_PREVIEW_FULL=5;
	private const int STATE_NOT_GENUINE=6;
	private const int STATE_COIN_PURCHASE=7;
	private const int STATE_PROPOSE_UNLOCK=8;
	
	/// <summary>
	/// Static, so the current screen survives Application.LoadLevel. Start takes a value past
	/// STATE_SPLASH to mean the menu scene was reloaded, and starts the music at once.
	/// </summary>
	[System.NonSerialized]
	static int state=STATE_SPLASH;
	/// <summary>
	/// Screen being left. OnGUI uses it to pick which screen slides out during the first half
	/// second of a transition.
	/// </summary>
	[System.NonSerialized]
	static int last_state=STATE_SPLASH;
	/// <summary>
	/// Realtime of the last transition. Fades, splash timing and the back key's one-second delay
	/// are all measured from it.
	/// </summary>
	[System.NonSerialized]
	static float time_start=0;
	
	private GUIStyle levelbuttonstyle;
	private GUIStyle starstyle;
	
	/// <summary>
	/// Level tapped on the level screen. While it is positive, drawLevelSelection fades to black
	/// for one second from next_level_time and then loads that level.
	/// </summary>
	private int next_level=-1;
	private float next_level_time=0;
	
	[System.NonSerialized]
	public static int currentWorld=0;
	[System.NonSerialized]
	public static int currentLevel=0;
	
	/// <summary>
	/// Carousel positions in pixels. scrollOffset is the settled position, scrollCurrent is the
	/// live drag delta added on top of it, and scrollDest is the snapped target that
	/// drawWorldSelection eases toward.
	/// </summary>
	[System.NonSerialized]
	static float scrollOffset=0;
	[System.NonSerialized]
	static float scrollCurrent=0;
	private float scrollStart=0;
	private bool scrolling;
	
	[System.NonSerialized]
	static float scrollDest;
	
	/// <summary>
	/// Last snapped carousel page, stored as zero or a negative number, so each drag moves at most
	/// one page from it.
	/// </summary>
	private float lastCw;
	private AudioClip click_clip;
	private AudioClip error_clip;
	
	/// <summary>
	/// Alert state. alerta_buttons selects yes/no instead of a single next button, alerta_result
	/// holds the last yes/no answer, and alerta_waiting marks an answer that drawLevelSelection
	/// still has to act on.
	/// </summary>
	private bool alerta_visible=false;
	private string alerta_text="";
	private bool alerta_buttons=false;
	private bool alerta_result=false;
	private bool alerta_waiting=false;
	
	/// <summary>
	/// Set when the quit confirmation is shown. drawMainMenu quits once that alert closes with yes.
	/// </summary>
	private bool waiting_result=false;
	
	[System.NonSerialized]
	static bool show_preview_full=false;
	
	[System.NonSerialized]
	public static bool world_unlocked = false;
	
	/// <summary>
	/// Coin balance shown on the coin screen; it is reduced when an era unlock is confirmed.
	/// </summary>
	private int num_coins = 0;
	/// <summary>
	/// Last world tapped on the world screen. The coin screen's unlock button makes it the current
	/// world.
	/// </summary>
	private int world_selected_to_purchase = -1;
	
	/// <summary>
	/// World index whose padlock fades out over one second from time_start; -1 means none.
	/// </summary>
	[System.NonSerialized]
	static int unlocking_level=-1;
		
	private Texture txtBanner;
	private Rect rectBanner;
	private Rect rectTextBanner;
	
	/// <summary>
	/// Gates the extra unlock button on the coin screen, which appears only when the value is 1.
	/// </summary>
	private int correctInit;
	
	[System.NonSerialized]
	static bool firstTime=true;
	
	[System.NonSerialized]
	public static TextAnchor default_anchor=TextAnchor.MiddleCenter;
	
	
	/// <summary>
	/// Shows the alert with the given text but leaves alerta_buttons as it is; callers that want
	/// yes/no set it afterwards.
	/// </summary>
	public virtual void createAlerta(string text)
	{
		alerta_text = text;
		alerta_visible = true;
	}
	
	/// <summary>
	/// Hides the alert and resets it to the single-button form, so the next createAlerta starts
	/// clean.
	/// </summary>
	public virtual void closeAlerta()
	{
		alerta_visible = false;
		alerta_buttons = false;
	}
	
	/// <summary>
	/// Called after OnGUI has set GUI.enabled back to true, so the alert's own buttons work while
	/// the screen beneath is disabled. It dims rect_bg, writes the text into the middle 60% of the
	/// width and 40% of the height, then puts the buttons in a full-screen window drawn over
	/// everything else.
	/// </summary>
	public virtual void showAlerta()
	{
		if (alerta_visible)
		{
			GUI.enabled = true;
			GUI.color=new Color(0,0,0,0.75f);
			buttonstyle.normal.background = (Texture2D)tex_pausebg;
			GUI.Box(rect_bg,"",buttonstyle);
			GUI.color=new Color(1,1,1,1);
			
			float espaciado=0.2f;
			showLabel(Screen.width*espaciado,Screen.height*espaciado,Screen.width*(1-2*espaciado),Screen.height*(1-3*espaciado),40,alerta_text);
			// Cleared so that the window, which uses the same style, draws no image of its own.
			buttonstyle.normal.background =null;
			
			GUI.Window(0,new Rect(0,0,Screen.width,Screen.height),showAlertaWindow,"",buttonstyle);
			
		}
	}
	
	/// <summary>
	/// Window body. The next button only closes the alert, while yes and no store alerta_result
	/// before closing. Code that wants the answer waits for alerta_visible to become false.
	/// </summary>
	public virtual void showAlertaWindow(int windowID)
	{
		if (!alerta_buttons)
		{
			buttonstyle.normal.background = (Texture2D)tex_next;
			if (GUI.Button(rect_next,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				closeAlerta();
			}
		}
		else
		{
			buttonstyle.normal.background = (Texture2D)tex_play;
			if (GUI.Button(rect_ok,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				alerta_result=true;				
				closeAlerta();
			}
			
			buttonstyle.normal.background = (Texture2D)tex_no;
			if (GUI.Button(rect_no,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				alerta_result=false;
				closeAlerta();
			}
		}
	}
	
	public virtual void Start()
	{
		// Loaded first so that the localized strings are available to every screen drawn
		// afterwards.
		LocaleManager.loadCurrentLocale();
		
		
		
		Application.targetFrameRate = 30;
		
		// A state past the splash means the menu was reloaded from a level, so the music starts at
		// once instead of after the splash.
		if (MainMenu.state>STATE_SPLASH)
			audio.Play();
		
		float espaciado=0.1f;
		// Alert backdrop covering the centre 80% of the screen.
		rect_bg=new Rect(Screen.width*espaciado,Screen.height*espaciado,Screen.width*(1-2*espaciado),Screen.height*(1-2*espaciado));
		
		click_clip = (AudioClip)Resources.Load("Audio/click",typeof(AudioClip));
		error_clip = (AudioClip)Resources.Load("Audio/error",typeof(AudioClip));
		
		
		// The mute preference defaults to 1 (sound on) and is applied to the global listener
		// before anything plays.
		audio_active=PlayerPrefs.GetInt("GameAudio",1);
		if (audio_active==0)
		{
			AudioListener.volume=0;
			AudioListener.pause=true;
		}
		else
		{
			AudioListener.volume=1;
			AudioListener.pause=false;
		}
		
		tex_mute=(Texture)Resources.Load("Buttons/mute");
		tex_unmute=(Texture)Resources.Load("Buttons/unmute");
		tex_facebook=(Texture)Resources.Load("Buttons/facebook");
		tex_twitter=(Texture)Resources.Load("Buttons/twitter");
		tex_gplus=(Texture)Resources.Load("Buttons/plus");
		tex_game_center=(Texture)Resources.Load("Buttons/game_center");
		tex_next=(Texture)Resources.Load("Buttons/next");
		tex_play=(Texture)Resources.Load("Buttons/play");
		tex_no=(Texture)Resources.Load("Buttons/no");
		tex_preview=(Texture)Resources.Load("Textures/final_demo");
		tex_candau=(Texture)Resources.Load("Buttons/candau");
		tex_pausebg=(Texture)Resources.Load("Textures/pause_bg");
		tex_playbg=(Texture)Resources.Load("Buttons/playbg");		
		tex_logo=(Texture)Resources.Load("Buttons/logo_tc");
		tex_renmetra=(Texture)Resources.Load("Textures/renmetra");
		
		tex_welcome=(Texture)Resources.Load("Textures/welcome");
		
		tex_1_era=(Texture)Resources.Load("Buttons/1_era");
		tex_2_eras=(Texture)Resources.Load("Buttons/2_eras");
		tex_get_free=(Texture)Resources.Load("Buttons/get_free");
		tex_unlock=(Texture)Resources.Load("Buttons/unlock_era");
		tex_recover=(Texture)Resources.Load("Buttons/recover");
		tex_coins=(Texture)Resources.Load("Buttons/gold");
		tex_new_levels=(Texture)Resources.Load("Buttons/new_levels");
		
		
		
		rect_levels=new Rect(0,0,1,1);
		
		tex_lite=(Texture)Resources.Load("Textures/lite");
		tex_full_version=(Texture)Resources.Load("Textures/buy_full");
		
		
		
		
		// Heights follow each texture's aspect ratio. For example, a 400x200 image at 20% of an
		// 800-wide screen becomes a 160x80 rect.
		rect_lite=new Rect(Screen.width*0.4f,Screen.height*0.25f,Screen.width*0.2f,Screen.width*0.2f*tex_lite.height/tex_lite.width);
		float w=(Screen.width*0.3f);
		rect_full_version=new Rect(Screen.width*0.99f-w,Screen.height*0.46f,w,w*tex_full_version.height/tex_full_version.width);
		
		int i=0;
		// One texture slot per world, in the same order as the level tables.
		tex_worlds = new Texture[LevelSelection.LevelCount.Length];
		for (i=0;i<LevelSelection.LevelCount.Length;i++)
			tex_worlds[i] = (Texture)Resources.Load("Worlds/"+LevelSelection.LevelButton[i]);		
		
		
		// Bottom-left mute button: a square 15% of the screen height in size, with a 1.5% margin.
		bw=Screen.height*0.15f;
		bm=Screen.height*0.015f;
		
		rect_button_mute=new Rect(bm,Screen.height-bw-bm,bw,bw);
		
		
		
		bw=Screen.height*0.15f;
		bm=Screen.height*0.015f;
		// The social and game-center buttons line up leftward from the bottom-right corner, each
		// one step of button plus margin further left.
		rect_button_facebook=new Rect(Screen.width-bw-bm,Screen.height-bw-bm,bw,bw);
		rect_button_twitter=new Rect(Screen.width-(bw+bm)*2,Screen.height-bw-bm,bw,bw);
		rect_button_gplus=new Rect(Screen.width-(bw+bm)*3,Screen.height-bw-bm,bw,bw);
		rect_button_game_center=new Rect(Screen.width-(bw+bm)*4,Screen.height-bw-bm,bw,bw);
		
		
		// The splash and welcome images span the full width and are centred vertically, keeping
		// their aspect ratio.
		float w_renmetra=Screen.width;
		float h_renmetra=w_renmetra*tex_renmetra.height/tex_renmetra.width;
		float y_renmetra=(Screen.height-h_renmetra)/2;
		rect_renmetra=new Rect(0,y_renmetra,w_renmetra,h_renmetra);
		
		h_renmetra=w_renmetra*tex_welcome.height/tex_welcome.width;
		y_renmetra=(Screen.height-h_renmetra)/2;
		rect_welcome=new Rect(0,y_renmetra,w_renmetra,h_renmetra);
		
		rect_full=new Rect(0,0,Screen.width,Screen.height);
		
		
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;
		
		
		playbuttonstyle = new GUIStyle();
		playbuttonstyle.normal.textColor = Color.white;
		playbuttonstyle.normal.background = (Texture2D)tex_playbg;
		playbuttonstyle.alignment = TextAnchor.MiddleCenter;
		playbuttonstyle.font = (Font)Resources.Load("Fonts/GLAWB",typeof(Font));
		
		
		float w_play=Screen.width*0.3f;
		float h_play=w_play*tex_playbg.height/tex_playbg.width;
		
		
		// The play button is 30% of the screen width and centred horizontally; its top sits one
		// sixth of its width above the screen middle.
		rect_button_play=new Rect(Screen.width/2-w_play/2,Screen.height/2-w_play/6,w_play,h_play);
		
		logostyle = new GUIStyle();
		logostyle.normal.background = (Texture2D)tex_logo;
		// The logo is 80% of the screen width and a quarter as tall as it is wide.
		rect_logo=new Rect(Screen.width*0.1f,Screen.height*0.05f,Screen.width*0.8f,Screen.width*0.8f*1/4);
		
		
		tex_level_complete=(Texture)Resources.Load("Buttons/levelbg");
		tex_level_blocked=(Texture)Resources.Load("Buttons/levelblockbg");
		tex_level_blocked_grey=(Texture)Resources.Load("Buttons/levelblockbg_grey");
		tex_star=(Texture)Resources.Load("Buttons/star");
		
		tex_backbutton=(Texture)Resources.Load("Buttons/back");
		
		
		// The preview image is 80% of the screen height, with its width taken from the aspect
		// ratio, and is centred on screen.
		bh=Screen.height*0.8f;
		bw=bh*tex_preview.width/tex_preview.height;
		
		rect_preview=new Rect((Screen.width-bw)/2,(Screen.height-bh)/2,bw,bh);
		
		// bw and bm are reused here for the dialog buttons: each is a square 10% of the screen
		// width, with ok one button to the right of next and no one button to the left.
		bw=Screen.width*0.1f;
		bm=Screen.height*0.05f;
		
		rect_button_back=new Rect(bm,Screen.height-bm-bw,bw,bw);
		
		rect_next=new Rect(Screen.width/2-bw/2,Screen.height*0.6f,	bw,bw);
		rect_ok=new Rect(Screen.width/2-bw/2+bw,Screen.height*0.6f,	bw,bw);
		rect_no=new Rect(Screen.width/2-bw/2-bw,Screen.height*0.6f,	bw,bw);
		
		levelbuttonstyle = new GUIStyle();
		levelbuttonstyle.normal.textColor = Color.white;
		levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
		levelbuttonstyle.alignment = TextAnchor.UpperCenter;
		levelbuttonstyle.font = (Font)Resources.Load("Fonts/sketch",typeof(Font));
		
		// The padding uses bh and bw as they stand at this point, that is, the preview height and
		// the button width.
		levelbuttonstyle.padding.top=(int)(bh*0.3f);
		levelbuttonstyle.padding.right=(int)(bw*0.2f);
		
		bw_w=(Screen.width-bm*2-bm*3)/2.6f;
		
		
		
		// Resets the transition clock so that the splash timing starts from this scene's load.
		time_start=Time.realtimeSinceStartup;
		
		// Time.timeScale is global and survives scene loads, so it is set back to normal speed
		// here.
		Time.timeScale=1;		
		
		mobileIntegration.inicializar(LevelSelection.getUrlCurrent(),GlobalData.isLite);
		mobileIntegration.trackPageView(Application.loadedLevelName);
		
		if (GlobalData.isLite)
			mobileIntegration.hideAd();
		
		// Launch-only work: game-center setup, a run counter and the cross-promotion request.
		if (firstTime)
		{
			Gamecenter.init();
			int num_executions=PlayerPrefs.GetInt("NumExecutions",0);		
			int t=PlayerPrefs.GetInt("LevelComplete_0_5",-1);
			// A stored result for world 0 level 5 while the unlock flag is off runs the unlock
			// callback, exactly as a completed purchase would.
			if (t!=-1 && !LevelSelection.isUnlocked)
			{
				InAppPayments.inAppbillingCallback(InAppPayments.unlock_game,0);
			}
			
			num_executions++;		
			
			PlayerPrefs.SetInt("NumExecutions",num_executions);
			PlayerPrefs.Save();					
			
			// Cross promotion is requested from the third run onward. A non-empty id_banner starts
			// the image download, and that same non-empty value disables the menu and shows the
			// banner overlay until it is dismissed.
			if (num_executions>2)		
			{
				mobileIntegration.GetCrossPromotion();
				if (mobileIntegration.id_banner!=string.Empty)
					StartCoroutine(downloadTexture());
				rectTextBanner=new Rect(Screen.width/2,Screen.height*0.2f,Screen.width*0.45f,Screen.height*0.6f);
			}	
			firstTime=false;
		}
	}
	
	/// <summary>
	/// Fetches the banner image for the current id_banner and sizes it to 40% of the screen width,
	/// left-aligned and centred vertically. Until it finishes, txtBanner is null and drawMainMenu
	/// shows only the banner text.
	/// </summary>
	public virtual IEnumerator downloadTexture()
	{
		WWW www = new WWW("http://www.game-publisher.example/images/banners/banner"+mobileIntegration.id_banner+".png");
		
		while (!www.isDone)
			yield return www;
		
		txtBanner = www.texture;
		
		float w=Screen.width*0.4f;
		float h=txtBanner.height*w/txtBanner.width;
		
		float lh=(Screen.height-h)/2;
		rectBanner=new Rect(Screen.width*0.05f,lh,w,h);
	}
	
	// Update is called once per frame
	public virtual void Update()
	{
		
		
		// On Android the back key steps out of the current screen. Presses within one second of
		// the last transition are ignored, so one press cannot chain through several screens.
		if (Application.platform==RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			if (state<=STATE_MAIN_MENU)
			{
				if (Time.realtimeSinceStartup-time_start>1)
				{
					// The first press at the top level asks for a yes/no quit confirmation; a
					// second press while the alert is open quits at once.
					if (!alerta_visible)
					{
					createAlerta(LocaleManager.getLiteral("LEAVE_GAME"));
					alerta_buttons=true;
					waiting_result=true;
					}
					else
					{
					Application.Quit();
					}
				}
			}
			else if (state==STATE_WORLD_SELECTION)
			{
				if (Time.realtimeSinceStartup-time_start>1)
				{
					state=STATE_MAIN_MENU;
					last_state=STATE_WORLD_SELECTION;					
					time_start=Time.realtimeSinceStartup;
				}
			}
			else if (state==STATE_LEVEL_SELECTION)
			{
				if (Time.realtimeSinceStartup-time_start>1)
				{
					state=STATE_MAIN_MENU;
					last_state=STATE_LEVEL_SELECTION;					
					time_start=Time.realtimeSinceStartup;
				}
			}
			else if (state==STATE_COIN_PURCHASE)
			{
				
				if (Time.realtimeSinceStartup-time_start>1)
				{
					state=STATE_LEVEL_SELECTION;
					last_state=STATE_COIN_PURCHASE;					
					time_start=Time.realtimeSinceStartup;
				}
			}
		}
		else if (state==STATE_WORLD_SELECTION)
		{
			if (Input.GetMouseButtonDown(0))
			{
				scrolling=true;
				scrollStart=Input.mousePosition.x;
			}
			if (scrolling)
			{
				if (Input.GetMouseButton(0))
				{
					scrollCurrent=Input.mousePosition.x-scrollStart;
				}
				else
				{
					scrolling=false;
					// On release, the drag is folded into scrollOffset and then snapped to a whole
					// page.
					scrollOffset+=scrollCurrent;
					scrollCurrent=0;
					
					// Page position as a fraction of one thumbnail plus margin. Moving more than
					// 0.1 page steps exactly one page, and smaller moves snap back. For example,
					// with a 300 px page, lastCw 0 and a 60 px left drag, cw is -0.2, becomes -1,
					// and scrollDest is -300.
					float cw=scrollOffset/(bw_w+bm);
					
					if (cw-lastCw<-0.1f) cw=lastCw-1; else
					if (cw-lastCw<0) cw=lastCw;
					
					if (cw-lastCw>0.1f) cw=lastCw+1; else
					if (cw-lastCw>0) cw=lastCw;
					
					// Clamps between the first page (0) and -(worlds - 3). With five worlds, for
					// example, the carousel can move at most two pages.
					if (cw>0) cw=0;
					if (cw<-(LevelSelection.LevelCount.Length-3)) cw=-(LevelSelection.LevelCount.Length-3);
					
					lastCw=cw;
					
					scrollDest=cw*(bw_w+bm);					
				}
			}
		}
		
	}
	
	
	public virtual void OnGUI()
	{
		// Seconds since the last transition; every fade and slide below is a function of this
		// value.
		float time_elapsed=Time.realtimeSinceStartup-time_start;
		
		float alpha_t=1;
		float scale=1;
		Vector3 Pos= new Vector3();
		
		// Disables the controls under a visible alert or banner. GUI.enabled is set back to true
		// before showAlerta so that the overlay's own buttons stay active.
		if (alerta_visible || mobileIntegration.id_banner!=string.Empty) GUI.enabled=false; 
		
		if (state == STATE_SPLASH)
		{
			// After 2 s the splash fades out linearly (alpha = 3 - t) over a black backdrop with
			// the welcome image.
			if (time_elapsed>2)
			{
				alpha_t=3-time_elapsed;
				
				GUI.color = new Color(0,0,0,1);
				buttonstyle.normal.background = (Texture2D)tex_renmetra;					
				GUI.Button(rect_full,"",buttonstyle);
				
				GUI.color = new Color(1,1,1,1);
				buttonstyle.normal.background = (Texture2D)tex_welcome;
				if (GUI.Button(rect_welcome,"",buttonstyle) || time_elapsed>3)
				{
					
				}
			}
			
			// Slow zoom to 1.1x at 3 s. The translation of -(scale-1) times half the screen keeps
			// the zoom centred; at t = 3, for example, an 800-wide screen shifts left by 40 px.
			scale = 1+time_elapsed/3*0.1f;
			Pos = new Vector3((-(scale-1) * Screen.width/2),(-(scale-1) * Screen.height/2),(0));
			
			GUI.matrix=Matrix4x4.TRS(Pos, Quaternion.identity, Vector3.one * scale);
			
			GUI.color = new Color(1,1,1,alpha_t);
			buttonstyle.normal.background = (Texture2D)tex_renmetra;			
			// A tap or the 3 s timeout moves to the second splash.
			if (GUI.Button(rect_renmetra,"",buttonstyle) || time_elapsed>3)
			{
				time_start=Time.realtimeSinceStartup;
				state=STATE_OLD_TRAIN_SPLASH;
				last_state=STATE_SPLASH;
				// Music starts after a delay of 65000 samples, the unit of AudioSource.Play's
				// delay argument.
				audio.Play(65000);
			}
		}
		else if (state == STATE_OLD_TRAIN_SPLASH)
		{
			// The main menu is drawn underneath so that it shows through as the overlay fades.
			drawMainMenu();
			
			
			// The overlay stays opaque until 2.5 s, then fades to zero at 3 s (alpha = (3 - t)*2).
			if (time_elapsed>2.5f)
			alpha_t=(3-time_elapsed)*2;
			
			
			GUI.color = new Color(0,0,0,alpha_t);
			buttonstyle.normal.background = (Texture2D)tex_renmetra;				
			if (GUI.Button(rect_full,"",buttonstyle))
			{
				time_start=Time.realtimeSinceStartup;
				last_state=STATE_OLD_TRAIN_SPLASH;
				state=STATE_MAIN_MENU;
			}
			
			GUI.color = new Color(1,1,1,alpha_t);
			buttonstyle.normal.background = (Texture2D)tex_welcome;
			if (GUI.Button(rect_welcome,"",buttonstyle) || time_elapsed>3)
			{
				time_start=Time.realtimeSinceStartup;
				last_state=STATE_OLD_TRAIN_SPLASH;
				state=STATE_MAIN_MENU;
			}
		}
		else if (state == STATE_MAIN_MENU)
		{
			alpha_t=1;
			// The level screen slides right and fades out over 0.5 s. For example, at t = 0.25 its
			// alpha is 0.5 and it sits halfway across, because SmoothStep(0, W, 0.5) is W/2.
			if (last_state==STATE_LEVEL_SELECTION)
			{
				if (time_elapsed<0.5f)
				{
					alpha_t=1-time_elapsed*2;
					Pos=new Vector3(Mathf.SmoothStep(0,Screen.width,time_elapsed*2),0,0);				
					GUI.matrix=Matrix4x4.TRS(Pos, Quaternion.identity, Vector3.one);
					drawLevelSelection();
				}
				// The incoming menu's alpha is negative, and so invisible, before 0.5 s, then
				// rises to 1 at 1 s.
				if (time_elapsed<1)
					alpha_t=(time_elapsed-0.5f)*2;
				else
					alpha_t=1;
			}
			
			GUI.color = new Color(1,1,1,alpha_t);
			GUI.matrix=Matrix4x4.identity;
			drawMainMenu();
		}
		else if (state == STATE_WORLD_SELECTION)
		{
			// The outgoing screen slides left if it was the main menu and right if it was the
			// level screen.
			if (time_elapsed<0.5f)
			{
				alpha_t=1-time_elapsed*2;
				if (last_state==STATE_MAIN_MENU)
				{					
					Pos=new Vector3(Mathf.SmoothStep(0,-Screen.width,time_elapsed*2),0,0);				
					GUI.matrix=Matrix4x4.TRS(Pos, Quaternion.identity, Vector3.one);
					
					drawMainMenu();
				}
				else
				if (last_state==STATE_LEVEL_SELECTION)
				{
					Pos=new Vector3(Mathf.SmoothStep(0,Screen.width,time_elapsed*2),0,0);				
					GUI.matrix=Matrix4x4.TRS(Pos, Quaternion.identity, Vector3.one);
					drawLevelSelection();	
				}
			}
			// Returning from the world screen itself involves no transition, so alpha stays at 1.
			if (time_elapsed<1 && last_state!=STATE_WORLD_SELECTION)
				alpha_t=(time_elapsed-0.5f)*2;
			else
				alpha_t=1;
			
			
			GUI.color = new Color(1,1,1,alpha_t);
			GUI.matrix=Matrix4x4.identity;
			drawWorldSelection(alpha_t);
		}
		else if (state == STATE_LEVEL_SELECTION)
		{
			// The screen drawn sliding out here is the main menu, even when arriving from world
			// selection.
			if (last_state==STATE_WORLD_SELECTION)
			{
				if (time_elapsed<0.5f)
				{
					alpha_t=1-time_elapsed*2;
					Pos=new Vector3(Mathf.SmoothStep(0,-Screen.width,time_elapsed*2),0,0);
					GUI.matrix=Matrix4x4.TRS(Pos, Quaternion.identity, Vector3.one);
					GUI.color = new Color(1,1,1,alpha_t);
					drawMainMenu();
				}
				if (time_elapsed<1)
					alpha_t=(time_elapsed-0.5f)*2;
				else
					alpha_t=1;
			}
			else
			{
				// From any other screen the level grid simply fades in over 0.5 s.
				if (time_elapsed<0.5f)
					alpha_t=time_elapsed*2;
				else
					alpha_t=1;
			}
			
			GUI.color = new Color(1,1,1,alpha_t);
			GUI.matrix=Matrix4x4.identity;
			drawLevelSelection();
		}
		else if (state == STATE_PREVIEW_FULL)
		{						
			buttonstyle.normal.background = (Texture2D)tex_preview;
			
			// Tapping the preview image goes to the store; the back button returns to the main
			// menu.
			if (GUI.Button(rect_preview,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				LevelSelection.goToAppStoreClassic();
			}
			showLabel(rect_preview.xMin+rect_preview.width*1/8,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,30,LocaleManager.getLiteral("GOTO_FULL"));
			GUI.color = new Color(1,1,1,alpha_t);
			buttonstyle.normal.background = (Texture2D)tex_backbutton;		
			if (GUI.Button(rect_button_back,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				state=STATE_MAIN_MENU;
				last_state=STATE_MAIN_MENU;
				time_start=Time.realtimeSinceStartup;
			}
		}
		else if (state == STATE_NOT_GENUINE)
		{
			// In the lite build the tap also opens the store; otherwise it goes back to the main
			// menu.
			buttonstyle.normal.background = (Texture2D)tex_preview;
			if (GUI.Button(rect_preview,"",buttonstyle))
			{
				state=STATE_MAIN_MENU;
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				if (GlobalData.isLite)
					LevelSelection.goToAppStore();
				else
				{	
					state=STATE_MAIN_MENU;
					last_state=STATE_MAIN_MENU;
					time_start=Time.realtimeSinceStartup;
				}
			}
			
			showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,24,LocaleManager.getLiteral("VERSION_NOT_GENUINE"));
			
			
			GUI.color = new Color(1,1,1,alpha_t);
			buttonstyle.normal.background = (Texture2D)tex_backbutton;		
			if (GUI.Button(rect_button_back,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				state=STATE_MAIN_MENU;
				last_state=STATE_MAIN_MENU;
				time_start=Time.realtimeSinceStartup;
			}			
		}
		else if (state == STATE_COIN_PURCHASE)
		{
			drawCoinsPurchase();
		}	
		else if (state == STATE_PROPOSE_UNLOCK)
		{
			drawProposeUnlock();
		}
		GUI.enabled=true;
		
		showAlerta();
		
		// The preview overlay is drawn last, above the alert, and a tap on it dismisses it.
		if (show_preview_full)
		{
			buttonstyle.normal.background = (Texture2D)tex_preview;
			if (GUI.Button(rect_preview,"",buttonstyle))
				show_preview_full=false;
			
			showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.2f,24,LocaleManager.getLiteral("PREVIEW_FULL"));
		}
		
	}
	
	/// <summary>
	/// Also drawn under the second splash. There, any social or play tap skips straight to the main
	/// menu instead of acting, and the mute button responds only on the main menu itself.
	/// </summary>
	public virtual void drawMainMenu()
	{
		
		
		buttonstyle.normal.background = (Texture2D)(audio_active==0?tex_mute:tex_unmute);
		if (GUI.Button(rect_button_mute,"",buttonstyle) && state==STATE_MAIN_MENU)
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			// Flips the mute state, saves it, and applies it to the global listener the same way
			// Start does.
			if (audio_active==0) audio_active=1; else audio_active=0;
			PlayerPrefs.SetInt("GameAudio",audio_active);
			PlayerPrefs.Save();
			
			if (audio_active==0)
			{
				AudioListener.volume=0;
				AudioListener.pause=true;
			}
			else
			{
				AudioListener.volume=1;
				AudioListener.pause=false;
			}
		}
		
		buttonstyle.normal.background = (Texture2D)tex_facebook;
		if (GUI.Button(rect_button_facebook,"",buttonstyle))
		if (state==STATE_MAIN_MENU)
		{	
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			Application.OpenURL("http://www.facebook.com/gamepublisher?ref=game-TrainCrisisChristmas");
		}
		else
		{
			last_state=STATE_OLD_TRAIN_SPLASH;
			state=STATE_MAIN_MENU;
			time_start=Time.realtimeSinceStartup;
		}
		
		buttonstyle.normal.background = (Texture2D)tex_twitter;
		if (GUI.Button(rect_button_twitter,"",buttonstyle))
		if (state==STATE_MAIN_MENU)
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			Application.OpenURL("http://twitter.com/gamepublisher?ref=game-TrainCrisisChristmas");
		}
		else
		{
			last_state=STATE_OLD_TRAIN_SPLASH;
			state=STATE_MAIN_MENU;
			time_start=Time.realtimeSinceStartup;
		}
		
		buttonstyle.normal.background = (Texture2D)tex_gplus;
		if (GUI.Button(rect_button_gplus,"",buttonstyle))
		if (state==STATE_MAIN_MENU)
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			Application.OpenURL("https://plus.google.com/+gamepublisher");
		}
		else
		{
			last_state=STATE_OLD_TRAIN_SPLASH;
			state=STATE_MAIN_MENU;
			time_start=Time.realtimeSinceStartup;
		}
		
		// The play controls appear only while no banner is pending.
		if (mobileIntegration.id_banner==string.Empty)
		{
		// Both the play button and the logo start the game.
		if (GUI.Button(rect_button_play,"",playbuttonstyle) || GUI.Button(rect_logo,"",logostyle))

		{
			// A failed check leads to the not-genuine screen instead of level selection.
			if (checkGenuineVersion())
			{
				if (state==STATE_MAIN_MENU)
				{
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					state=STATE_LEVEL_SELECTION;
					last_state=STATE_MAIN_MENU;
				}
				else
				{
					last_state=STATE_OLD_TRAIN_SPLASH;
					state=STATE_MAIN_MENU;
				}
				
				time_start=Time.realtimeSinceStartup;
			}
			else
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				state=STATE_NOT_GENUINE;
				last_state=STATE_MAIN_MENU;
			}
		}

				
				showLabel(rect_button_play.x,rect_button_play.y,rect_button_play.width,rect_button_play.height,58,LocaleManager.getLiteral("PLAY"));

					GUI.DrawTexture(rect_lite,tex_lite);
					buttonstyle.normal.background = (Texture2D)tex_full_version;	
					if (GUI.Button(rect_full_version,"",buttonstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip,transform.position);
						LevelSelection.goToAppStoreClassic();
					}


				// Anchors the buy text to the bottom of the buy button; showLabel then resets the
				// anchor.
				default_anchor=TextAnchor.LowerCenter;
					showLabel(rect_full_version.x,rect_full_version.y,rect_full_version.width,rect_full_version.height*0.92f,32,LocaleManager.getLiteral("BUY_TRAIN_CLASSIC"));
		}
		// Acts on the quit confirmation once the alert has closed: quit on yes, otherwise forget
		// the request.
		if (waiting_result && !alerta_visible)
		{
			if (alerta_result) Application.Quit();
			else waiting_result = false;
		}
		
		// Banner overlay: a dark backdrop, the image and its title and description, with yes and
		// no buttons. Either button clears id_banner, which removes the overlay and re-enables the
		// menu.
		if (!alerta_visible && mobileIntegration.id_banner!=string.Empty)
		{
			GUI.enabled=true;
			
			GUI.color=new Color(0,0,0,0.75f);
			buttonstyle.normal.background = (Texture2D)tex_renmetra;
			GUI.Box(rect_full,"",buttonstyle);
			GUI.color=new Color(1,1,1,1);
			
			if (txtBanner!=null)
				GUI.DrawTexture(rectBanner,txtBanner);
			
			
			
			default_anchor = TextAnchor.UpperLeft;
			showLabel(rectTextBanner.x,rectTextBanner.y,rectTextBanner.width,rectTextBanner.height,28,mobileIntegration.titulo+"\n\n"+mobileIntegration.descripcion);
			
			// rect_ok and rect_no are moved for the banner and restored right after, so the alert
			// layout keeps its positions.
			float tmp_x=rect_ok.x;
			rect_ok.x=Screen.width*0.85f;
			buttonstyle.normal.background = (Texture2D)tex_play;
			if (GUI.Button(rect_ok,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				alerta_result=true;
				// Yes opens the banner's click-tracking page, passing the product, banner id and
				// platform name in lowercase.
				Application.OpenURL("http://www.game-publisher.example/banner_server.php?id_producto="+mobileIntegration.PRODUCT_ID+"&accion=click&id_banner="+mobileIntegration.id_banner+"&platform="+Application.platform.ToString().ToLower());
				mobileIntegration.id_banner=string.Empty;
			}
			rect_ok.x=tmp_x;
			
			tmp_x=rect_no.x;
			rect_no.x=Screen.width*0.7f;
			buttonstyle.normal.background = (Texture2D)tex_no;
			if (GUI.Button(rect_no,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				alerta_result=false;
				mobileIntegration.id_banner=string.Empty;
			}
			rect_no.x=tmp_x;
		}
	}
	
	/// <summary>
	/// Draws the world thumbnails in rows of four, using bw_w as the width and the first texture's
	/// aspect ratio for the height. The carousel translation goes through GUI.matrix only while
	/// this is the active screen.
	/// </summary>
	public virtual void drawWorldSelection(float alpha)
	{
		bw=bw_w;
		
		bh=bw*tex_worlds[0].height/tex_worlds[0].width;
		
		
		if (state == STATE_WORLD_SELECTION)
		{
			// Eases toward the snapped target by 5*deltaTime of the remaining gap per frame (about
			// one sixth per frame at 30 fps) and stops within 1 px.
			if (!scrolling && Mathf.Abs(scrollDest-scrollOffset)>1)
				scrollOffset+=Time.deltaTime*50*(scrollDest-scrollOffset)/10;
			// Shifts the grid so that, at rest, the first world is centred horizontally.
			Vector3 Pos=new Vector3(scrollOffset+scrollCurrent+Screen.width/2-bw/2,0,0);
			GUI.matrix=Matrix4x4.TRS(Pos, Quaternion.identity, Vector3.one);
		}
		
		Rect world_rect;
		
		
		for (int i=0;i<LevelSelection.LevelCount.Length;i++)
		{
			
			// Worlds with no levels are drawn grey and translucent.
			if (LevelSelection.LevelCount[i]==0)
				GUI.color = new Color(0.7f,0.7f,0.7f,alpha*0.6f);
			else
				GUI.color = new Color(1,1,1,alpha);
			
			int col=i%4;
			int row=i/4;
			
			// Vertical position that centres two rows of thumbnails on the screen.
			world_rect=new Rect(col*(bm+bw),row*(bh+bm)+(Screen.height-(bh+bm)*2)/2,bw,bh);
			
			buttonstyle.normal.background = (Texture2D)tex_worlds[i];
			// A tap counts only when the carousel is neither being dragged nor easing, so
			// releasing a drag over a thumbnail does not select it.
			if (GUI.Button(world_rect,"",buttonstyle) && scrollCurrent==0 && !(Mathf.Abs(scrollDest-scrollOffset)>=1))
				if (LevelSelection.LevelCount[i]>0)
				{
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					
					currentWorld=i;
					state=STATE_LEVEL_SELECTION;
					last_state=STATE_WORLD_SELECTION;
					time_start=Time.realtimeSinceStartup;
					world_selected_to_purchase=i;
				}
				else
				{
					AudioSource.PlayClipAtPoint(error_clip,transform.position);
					//voila! locked!
					createAlerta("New levels and challenges coming soon in this new era.");
				}
			
			// Worlds with new levels get a badge in their top-left corner, 30% of the thumbnail
			// width.
			if (LevelSelection.LevelsNew[i]>0)
			{
				rect_levels.x=world_rect.x;
				rect_levels.y=world_rect.y;
				rect_levels.width=world_rect.width*0.3f;
				rect_levels.height=rect_levels.width;
				GUI.DrawTexture(rect_levels,tex_new_levels);
			}
				
			
			// Fades a padlock over the world for one second after the transition, then clears
			// unlocking_level.
			if (unlocking_level==i)
			{
				float el=Time.realtimeSinceStartup-time_start;
				if (el<1)
				{	
					GUI.color = new Color(1,1,1,(1-el)*alpha);
					world_rect=new Rect(i*(bm+bw)+(bw-bh)/2,(Screen.height-bh)/2,0.5f*tex_candau.width*bh/tex_candau.height,0.5f*bh);
					GUI.DrawTexture(world_rect,tex_candau);
				}
				else
					unlocking_level=-1;
			}
		}
		// Resets the matrix before the back button so it stays fixed on screen.
		if (state == STATE_WORLD_SELECTION)
			GUI.matrix=Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		GUI.color = new Color(1,1,1,alpha);
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if (GUI.Button(rect_button_back,"",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			state=STATE_MAIN_MENU;
			last_state=STATE_WORLD_SELECTION;
			time_start=Time.realtimeSinceStartup;
		}
	}
	
	
	/// <summary>
	/// Reports the game-wide unlock flag; the world number does not affect the result.
	/// </summary>
	public virtual bool isWorldUnlocked(int num)
	{
		return LevelSelection.isUnlocked;
	}
	
	
	/// <summary>
	/// Draws the current world's levels in a six-column grid. Each level is free to play, blocked
	/// by the previous level, gated by stars, or beyond the free levels and leading to the unlock
	/// screen. Stars are summed in level order, so each level's gate only sees the levels before
	/// it.
	/// </summary>
	public virtual void drawLevelSelection()
	{
		world_unlocked=isWorldUnlocked(currentWorld);
		
		int i=0;
		
		// The padding is computed from the bw and bh left by whichever screen drew before, before
		// they are reassigned below.
		levelbuttonstyle.padding.top=(int)(bh*0.3f);
		levelbuttonstyle.padding.right=(int)(bw*0.2f);
		
		
		// Six columns, each 15% of the screen width, with a 0.5% gap; bm2 centres the grid and
		// also serves as the top margin. For example, an 800-wide screen gives bw 120, bm 4 and
		// bm2 30.
		bw=Screen.width*0.15f;
		bh=bw*tex_level_complete.height/tex_level_complete.width;
		bm=Screen.width*0.005f;
		bm2=(Screen.width-6*bw-5*bm)/2;
		
		int num_stars=0;
		
		string str_l="";
		// Starts true so that the first level is never blocked by a previous one.
		bool prev_level_complete=true;
		int total_stars=0;
		
		for (i=0;i<LevelSelection.LevelCount[currentWorld];i++)
		{
			rect_level=new Rect((i%6)*(bm+bw)+bm2,(i/6)*(bh+bm)+bm2,bw,bh);
			
			// With the unlock flag set, every level takes this branch; otherwise only levels below
			// LevelsUnlocked[currentWorld] do.
			if ((!world_unlocked && i<LevelSelection.LevelsUnlocked[currentWorld]) || world_unlocked)
			{
				// The stored value is the stars earned plus one, so any value above 0 means
				// completed; 0 means no record.
				num_stars=PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
				
				// A level with no record after an uncompleted level is blocked, and tapping it
				// only plays the error sound.
				if (num_stars==0 && !prev_level_complete)
				{
					levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
					// The grey texture marks a level whose star requirement is not yet met by the
					// stars counted so far.
					if (total_stars<LevelSelection.LevelStarsNeeded[currentWorld][i])
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
					

					

					if (GUI.Button(rect_level,"",levelbuttonstyle) && !alerta_visible)
						AudioSource.PlayClipAtPoint(error_clip,transform.position);

					if (LevelSelection.LevelStarsNeeded[currentWorld][i]>0)
					{
						rect_star=new Rect(rect_level.xMin+bw*0.1f,rect_level.yMax-bw*0.15f,bw*0.15f,bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star,"",levelbuttonstyle);
						if (state==STATE_LEVEL_SELECTION)
						{
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.26f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,18,LocaleManager.getLiteral("STARS_NEEDED_2","stars",""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
					}
					}
					
				}
				else
				{
					levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
					str_l=""+(i+1);
					
					// The first level with no record, when short of stars, shows the requirement;
					// tapping it opens an alert with the needed count.
					if (num_stars==0 && total_stars<LevelSelection.LevelStarsNeeded[currentWorld][i])
					{	
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;

						if (GUI.Button(rect_level,"",levelbuttonstyle))
						{
							AudioSource.PlayClipAtPoint(error_clip,transform.position);
							createAlerta(LocaleManager.getLiteral("NOT_ENOUGH_STARS","stars",""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
						}

						rect_star=new Rect(rect_level.xMin+bw*0.1f,rect_level.yMax-bw*0.15f,bw*0.15f,bw*0.15f);
						
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star,"",levelbuttonstyle);

						if (state==STATE_LEVEL_SELECTION)
						{
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.25f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,14,LocaleManager.getLiteral("STARS_NEEDED","stars",""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
						}
					}
					else
					{
						// Starts the one-second fade-out handled at the end of this method; the
						// level loads once the fade is done.
						if (GUI.Button(rect_level,"",levelbuttonstyle) && !alerta_visible)
						{
							AudioSource.PlayClipAtPoint(click_clip,transform.position);
							currentLevel=i+1;
							last_state=STATE_LEVEL_SELECTION;
							next_level=i+1;
							next_level_time=Time.realtimeSinceStartup;
						}
						
						if (state==STATE_LEVEL_SELECTION)
						showLabel(rect_level.left+rect_level.width*0.02f,rect_level.top,rect_level.width*0.8f,rect_level.height,55,str_l);
					}
					
					int j=0;
					// Draws num_stars - 1 stars, matching the plus-one encoding of the stored
					// value.
					for (j=0;j<num_stars-1;j++)
					{
						rect_star=new Rect(rect_level.xMax-bw*0.4f,rect_level.yMin+(bw*0.18f)*j+bw*0.05f,bw*0.15f,bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star,"",levelbuttonstyle);
					}
				}
			}
			else
			{
				// Levels beyond the free ones are drawn at half the current alpha; tapping one
				// opens the unlock screen.
				Color tmp=GUI.color;
				GUI.color = new Color(1,1,1,0.5f*tmp.a);


				levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
				if (total_stars<LevelSelection.LevelStarsNeeded[currentWorld][i])
					levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
				
				if (GUI.Button(rect_level,"",levelbuttonstyle) && !alerta_visible)
				{
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					state = STATE_PROPOSE_UNLOCK;
					last_state = STATE_PROPOSE_UNLOCK;
					time_start=Time.realtimeSinceStartup;
				}
				
				if (LevelSelection.LevelStarsNeeded[currentWorld][i]>0)
				{	
					rect_star=new Rect(rect_level.xMin+bw*0.1f,rect_level.yMax-bw*0.15f,bw*0.15f,bw*0.15f);
					levelbuttonstyle.normal.background = (Texture2D)tex_star;
					GUI.Button(rect_star,"",levelbuttonstyle);
					
					default_anchor = TextAnchor.MiddleLeft;
					if (state==STATE_LEVEL_SELECTION)
					showLabel(rect_level.xMin+bw*0.25f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,14,LocaleManager.getLiteral("STARS_NEEDED_2","stars",""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
				}
				
				GUI.color= tmp; 
				
			}
			
			// Adds the stars of each completed level. For example, stored values 3, 1 and 4 give 2
			// + 0 + 3 = 5 stars.
			if (num_stars>0)
			{	
				prev_level_complete=true;
				total_stars+=num_stars-1;
			}
			else
			{
				prev_level_complete=false;
			}
		}
		
		
		// The star total is shown only when the unlock flag is set.
		if (world_unlocked && state==STATE_LEVEL_SELECTION)
		{
			default_anchor = TextAnchor.MiddleRight;
			showLabel(0,Screen.height*0.78f,Screen.width*0.45f,Screen.height*0.2f,30,LocaleManager.getLiteral("YOU_HAVE_STARS","stars",""+total_stars));
			rect_star=new Rect(Screen.width*0.455f,Screen.height*0.841f,bw*0.3f,bw*0.3f);
			levelbuttonstyle.normal.background = (Texture2D)tex_star;
			GUI.Button(rect_star,"",levelbuttonstyle);
		}
		
		
		// Handles a yes/no alert answered while the world was locked. A yes stores a per-world
		// string from EncDec under TJWorld<n> if it is absent, and takes the era price from the
		// coins.
		if (!world_unlocked && alerta_waiting && !alerta_visible)
		{
			alerta_waiting = false;
			if (alerta_result)
			{
				if (!PlayerPrefs.HasKey("TJWorld"+currentWorld))
				{	
					PlayerPrefs.SetString("TJWorld"+currentWorld,EncDec.getWorldChain(currentWorld,"YOUR_WORLD_CHAIN_KEY",SystemInfo.deviceUniqueIdentifier));
					PlayerPrefs.Save();						
				}
				
				num_coins-=LevelSelection.era_unlock_price;				
			}
		}
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if (GUI.Button(rect_button_back,"",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			state=STATE_MAIN_MENU;
			last_state=STATE_LEVEL_SELECTION;
			time_start=Time.realtimeSinceStartup;
		}
		
		// Over one second, the screen fades to black and, unless muted, the volume drops from 1 to
		// 0; after that the level loads.
		if (next_level>0)
		{
			float t=Time.realtimeSinceStartup-next_level_time;
			
			if (t<1)
			{
				if (audio_active==1)
					AudioListener.volume=1-t;
				GUI.color = new Color(0,0,0,t);
			}
			else
			{
				GUI.color = new Color(0,0,0,1);
				
				// The first level of worlds 0 to 3 goes to the world's intro scene instead of the
				// level scene.
				if (currentLevel==1 && currentWorld<=3)
				Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+"intro");
				else
				loadLevel();
			}
			buttonstyle.normal.background = (Texture2D)tex_renmetra;

			GUI.Button(rect_full,"",buttonstyle);
		}
		
	}
	
	
	/// <summary>
	/// Draws white wrapped text with a dark drop shadow, scaling the font by fs. The rect is
	/// divided by zoom and the matrix multiplied by it, so the text lands in the given screen rect.
	/// For example, fs 40 on an 800-wide screen gives zoom 0.5.
	/// </summary>
	public static void showLabel(float x,float y,float w,float h,float fs,string text)
	{
		GUIStyle textstyle = new GUIStyle();
		textstyle.font = (Font)Resources.Load("Fonts/GLAWB",typeof(Font));
		textstyle.normal.textColor = Color.white;
		textstyle.alignment = default_anchor;
		textstyle.wordWrap = true;

		float zoom=(fs/80)*((float)Screen.width/800);
		Rect rect = new Rect (x/zoom,y/zoom, w/zoom, h/zoom);
		
		Matrix4x4 prevMatrix = GUI.matrix;
		GUI.matrix =  Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one*zoom);
		
		// The shadow offset works out to 0.2% of the screen width on screen (1.6 px at 800 wide),
		// whatever the zoom.
		float offset=0.002f/zoom;
		textstyle.normal.textColor = new Color(0.1f,0.1f,0.1f,0.7f);
		rect.x+=Screen.width*offset;
		rect.y+=Screen.width*offset;
		GUI.Label(rect,text,textstyle);
		
		textstyle.normal.textColor = Color.white;
		rect.x-=Screen.width*offset;
		rect.y-=Screen.width*offset;
		GUI.Label(rect,text,textstyle);
		
		
		
		
		
		GUI.matrix = prevMatrix;
		// Restores the caller's matrix and resets the anchor, so each call's alignment applies to
		// that call only.
		default_anchor=TextAnchor.MiddleCenter;
	}
	
	
	/// <summary>
	/// Loads the current level's scene: the world's path plus the level number padded to two
	/// digits. For example, 7 becomes "07" and 12 stays "12".
	/// </summary>
	public static void loadLevel()
	{
		string lname="";
		int num_level=LevelSelection.LevelNumbers[currentWorld][currentLevel-1];
		if (num_level<10) lname+="0";
		lname+=num_level;
		Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+lname);
	}
	
	/// <summary>
	/// Totals the current world's stars with the same plus-one encoding as drawLevelSelection.
	/// </summary>
	public static int countEarnedStars()
	{
		int total_stars=0;
		
		int i=0;
		int num_stars=0;
		
		for (i=0;i<LevelSelection.LevelCount[currentWorld];i++)
		{
			num_stars=PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
			if (num_stars>0) total_stars+=num_stars-1;
		}
		
		return total_stars;
	}
	
	/// <summary>
	/// Called after a level. At the end of the world or of the free levels, it sets the screen to
	/// show and reloads scene 0; otherwise it moves on one level.
	/// </summary>
	public static void loadNextLevel()
	{
		if (currentLevel>=LevelSelection.LevelCount[currentWorld] ||
			(!world_unlocked && currentLevel>=LevelSelection.LevelsUnlocked[currentWorld]))
		{
			if (!world_unlocked && currentLevel>=LevelSelection.LevelsUnlocked[currentWorld])
			{
				state = STATE_PROPOSE_UNLOCK;
				last_state = STATE_PROPOSE_UNLOCK;				
			}
			else
			{
					state = STATE_PREVIEW_FULL;
					last_state = STATE_LEVEL_SELECTION;
			}
			
			// Because state and last_state are static, the reloaded menu scene opens on the screen
			// chosen here.
			Application.LoadLevel(0);
		}
		else
		{
			currentLevel++;
			int total_stars=countEarnedStars();
			
			// If the next level needs more stars than are earned, the menu scene loads instead of
			// the level.
			if (LevelSelection.LevelStarsNeeded[currentWorld][currentLevel-1]>total_stars)
				Application.LoadLevel(0);
			else
				loadLevel();
		}
	}
	
	
	
	public static bool checkGenuineVersion()
	{
		return true;
	}
	
	
	/// <summary>
	/// Checks the license at most once every 20 days. The first call only stores the current time
	/// and returns true; a later call re-checks only after the interval, and a successful check
	/// stores the time again.
	/// </summary>
	public static bool checkGenuineVersionAndroid()
	{
		long now=System.DateTime.Now.ToFileTime();
		
		string str_time=PlayerPrefs.GetString("LastLicenseCheck","");
		
		
		bool verificar=false;
		
		if (str_time=="")
		{
			PlayerPrefs.SetString("LastLicenseCheck",""+now);
			PlayerPrefs.Save();
			
			verificar=false;
		}
		else
		{
			long last_time=long.Parse(str_time);
			
			long diff=now-last_time;
			// File times count 100 ns ticks, so 10^7 ticks per second times 86400 seconds times 20
			// gives 20 days.
			long diff_end=(long)20*(long)10000000*(long)60*(long)60*(long)24;
			
			if (diff>diff_end)
				verificar=true;
		}
		
		if (verificar)
		{
			bool result=false;
			
			// Fails both when the genuine check is unavailable and when it reports false.
			if (!iPhoneUtils.isApplicationGenuineAvailable)
				result=false;
			else
				if (!iPhoneUtils.isApplicationGenuine)
					result=false;
				else
					result=true;
			
			if (result)
			{
				PlayerPrefs.SetString("LastLicenseCheck",""+now);
				PlayerPrefs.Save();
				
				return true;
			}
			else 	
				return false;
		}
		
		return true;
	}
	
	
	/// <summary>
	/// Coin screen: the balance, the era price, a free-coins button, an optional unlock button and
	/// a back button.
	/// </summary>
	public virtual void drawCoinsPurchase()
	{		
		default_anchor=TextAnchor.UpperCenter;
		showLabel(Screen.width*0.22f,Screen.height*0.1f,Screen.width*0.5f,Screen.height*0.1f,25,"You have "+num_coins);
		
		rect_star=new Rect(Screen.width*0.6f,Screen.height*0.1f,bw*0.2f,bw*0.2f);
		levelbuttonstyle.normal.background = (Texture2D)tex_coins;
		GUI.Button(rect_star,"",levelbuttonstyle);
		
		default_anchor=TextAnchor.UpperCenter;
		showLabel(Screen.width*0.2f,Screen.height*0.2f,Screen.width*0.6f,Screen.height*0.3f,20,"You need "+LevelSelection.era_unlock_price+" coins to unlock all levels in this era and remove ads. Tap the button to get free coins:");
		
		Rect rect_get_free=new Rect(Screen.width*0.3f,Screen.height*0.32f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width);
		// Reloads the texture each frame, while the rect above uses the texture already loaded.
		tex_get_free=(Texture)Resources.Load("Buttons/get_free");
		levelbuttonstyle.normal.background = (Texture2D)tex_get_free;
		if (GUI.Button(rect_get_free, "",levelbuttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
		}

		// The unlock button appears only when correctInit is 1; it makes the last selected world
		// current and opens its levels.
		if (correctInit==1)
		{
			default_anchor=TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f,Screen.height*0.6f,Screen.width*0.6f,Screen.height*0.3f,25,"... or unlock it with Google Play!");
			
			levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
			
			if (GUI.Button(new Rect(Screen.width*0.3f,Screen.height*0.7f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width), "",levelbuttonstyle))
			{
				currentWorld=world_selected_to_purchase;
				
				state=STATE_LEVEL_SELECTION;
				last_state=STATE_WORLD_SELECTION;
				time_start=Time.realtimeSinceStartup;
				
				waiting_result = false;
			}
		}

		buttonstyle.normal.background = (Texture2D)tex_backbutton;		
		if (GUI.Button(rect_button_back,"",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			state=STATE_LEVEL_SELECTION;
			last_state=STATE_COIN_PURCHASE;
			time_start=Time.realtimeSinceStartup;
		}
	
	}
	
	
	/// <summary>
	/// Unlock screen with a purchase button and a promo-code field. Whenever the unlock flag
	/// becomes set, whether by purchase or code, the screen returns to level selection at its end.
	/// </summary>
	public virtual void drawProposeUnlock()
	{
		
		default_anchor=TextAnchor.UpperCenter;
		showLabel(Screen.width*0.2f,Screen.height*0.1f,Screen.width*0.6f,Screen.height*0.3f,30,LocaleManager.getLiteral("unlock_to_continue"));
		
		levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
		if (GUI.Button(new Rect(Screen.width*0.25f,Screen.height*0.26f,Screen.width*0.5f,Screen.width*0.5f*tex_unlock.height/tex_unlock.width), "",levelbuttonstyle))
		{
			InAppPayments.requestPurchase(InAppPayments.unlock_game);

		}
		showLabel(Screen.width*0.25f,Screen.height*0.26f,Screen.width*0.5f,Screen.width*0.5f*tex_unlock.height/tex_unlock.width,40,LocaleManager.getLiteral("unlock_game"));
		
		
		default_anchor=TextAnchor.UpperCenter;
		showLabel(Screen.width*0.2f,Screen.height*0.55f,Screen.width*0.6f,Screen.height*0.3f,30,LocaleManager.getLiteral("use_promo_code"));
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;		
		if (GUI.Button(rect_button_back,"",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			time_start=Time.realtimeSinceStartup;
			state=STATE_LEVEL_SELECTION;
			last_state=STATE_LEVEL_SELECTION;
		}
		
		// Accepts at most six characters and upper-cases them, so typed codes are
		// case-insensitive.
		promo_code=GUI.TextField (new Rect (Screen.width*0.33f, Screen.height*0.7f, Screen.width*0.25f, Screen.height*0.1f), promo_code, 6,promo_code_style).ToUpper ();
		
		buttonstyle.normal.background = (Texture2D)tex_play;		
		
		if (GUI.Button(new Rect(Screen.width*0.6f, Screen.height*0.7f,Screen.height*0.1F,Screen.height*0.1F),"",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			time_start=Time.realtimeSinceStartup;
			// Only a full six-character code is sent, along with the device identifier; anything
			// shorter shows a fill-in message.
			if (promo_code.Length==6)
			{
				string ret=HTTPRequest.getResponse("http://cloudsave.game-publisher.example/consume_promo_code.php?game=xmas&code="+promo_code+"&device="+SystemInfo.deviceUniqueIdentifier);
				
				// A response of exactly "1" runs the same unlock callback as a purchase and
				// returns to the level screen.
				if (ret=="1")
				{
					InAppPayments.inAppbillingCallback(InAppPayments.unlock_game,0);

					state=STATE_LEVEL_SELECTION;
					last_state=STATE_LEVEL_SELECTION;
				}
				else
					promo_code_error=LocaleManager.getLiteral("wrong_code");
			}
			else
				promo_code_error=LocaleManager.getLiteral("fill_the_code");	
			
		}
		
		
		default_anchor=TextAnchor.UpperCenter;
		showLabel(Screen.width*0.2f,Screen.height*0.83f,Screen.width*0.6f,Screen.height*0.3f,25,promo_code_error);
		
		// Checked every frame so that a purchase finishing later still leaves this screen.
		if (LevelSelection.isUnlocked)
		{	
			last_state=STATE_LEVEL_SELECTION;
			state=STATE_LEVEL_SELECTION;
		}
	}
	
	/// <summary>
	/// Static, so a loaded era bundle survives scene loads.
	/// </summary>
	private static AssetBundle assetBundle;
	
	private bool isAssetCached = false;
	
	/// <summary>
	/// Gets the current era's bundle, cached or remote as mobileIntegration decides from the build
	/// number. A fresh download is saved for later runs; on error the message is logged and
	/// download stays set.
	/// </summary>
	public virtual IEnumerator StartDownload()
	{
		string file = LevelSelection.getEraFilename(currentWorld);
		
		isAssetCached = mobileIntegration.persistentDownloadExists(file,LevelSelection.buildNumber);
		string url = mobileIntegration.getAssetDownloadURL(file, isAssetCached,LevelSelection.buildNumber);
		
		download = new WWW(url);
		
		yield return download;
		
		if(download.error == null)
		{
			assetBundle = download.assetBundle;
			
			if (!isAssetCached)
				mobileIntegration.savePersistentAsset(file,download.bytes,LevelSelection.buildNumber);
			
			download.Dispose();
			download = null;
			
		}
		else
			Debug.Log(download.error);
	}
	
	/// <summary>
	/// StartCoroutine runs StartDownload up to its first yield, which assigns download, so only the
	/// first call starts it and later calls show status.
	/// </summary>
	public virtual void OnGUIDownload()
	{	
		if (download == null)
			StartCoroutine(StartDownload());
		else
		{
			// WWW progress runs from 0 to 1, so this is a percentage.
			int progress = (int)(download.progress*100);
			
			if (download.error == null)
				if (!isAssetCached)
					if (progress<100)
						showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Downloading "+progress+"%");
					else
						showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Done! Wait a moment please...");						
				else
					showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Loading. Wait a moment please...");
			else
				showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Some error occurred while downloading.");
		}
	}
	
	
	/// <summary>
	/// Text typed on the unlock screen and the message shown below it; the message stays until it
	/// is replaced.
	/// </summary>
	public string promo_code="";
	public string promo_code_error="";
	
	/// <summary>
	/// Current era download, shared by StartDownload and OnGUIDownload.
	/// </summary>
	private WWW download;
	
	
	public virtual void Main()
	{
	}
}
