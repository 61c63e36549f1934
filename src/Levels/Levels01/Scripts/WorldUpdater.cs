/*
 * Runs one puzzle level as a Unity component. Start freezes game time, lays out screen rectangles
 * from the current resolution, loads clips and textures, and resets the public static counters, so
 * it must run before OnGUI draws anything. OnGUI then drives a small state machine: state 0 shows
 * tutorial text or the ready panel, 1 is play, and 2 is pause. During play it polls checkFinal
 * over the objects tagged "Player" until a result latches, then draws the win or retry panel with
 * star ratings and saves progress in PlayerPrefs. The static tutorial helpers let any caller queue
 * a timed hint that showTutorialText draws during play.
 */
using UnityEngine;

[System.Serializable]
public class WorldUpdater : MonoBehaviour
{

	/// <summary>
	/// Localization key for the intro text. Start turns an empty value into null, meaning no
	/// tutorial; otherwise it stores the localized string, which OnGUI clears once play is pressed.
	/// </summary>
	public string tutorial; 
    public Texture tutorial_image;
    /// <summary>
    /// Click count that still earns three stars; each click above it costs one star, both in the
    /// HUD and on the end screen.
    /// </summary>
    public int minClicks;                                                //minimum clicks
	public int numTNT;                                                  //number of TNTs available
	[System.NonSerialized]
	public  static bool is_tutorial;                                  //tutorial or normal level?
    /// <summary>
    /// Gold needed to win; zero also hides the gold counter in showHUD.
    /// </summary>
    public int targetMoney;
	/// <summary>
	/// Required count for each of the four passenger types; a zero entry means no requirement and
	/// no HUD slot for that type.
	/// </summary>
	public int[] targetPassengers = new int[4];


 
 
	[System.NonSerialized]
	[HideInInspector]
  public static int num_clicks;
	[System.NonSerialized]
	[HideInInspector]
  public static int num_tnt_restantes;
	[System.NonSerialized]
	public static float time_last_bomb;
	[System.NonSerialized]
	[HideInInspector]
  public static float gold_earned;
  private Rect tutorial_img_rect;
  
  private float moveSpeed = 3;

  private bool has_tnt;
  [System.NonSerialized]
  [HideInInspector]
  public static int[] passengers_earned = new int[4];

	[HideInInspector]
	public bool finish; 
  [HideInInspector]
  public int finish_result;
	
	/// <summary>
	/// Gathered once in Start; checkFinal expects each of these objects to carry a TrainMovement
	/// component.
	/// </summary>
	private GameObject[] respawns;
	private GameObject txt;

	private GUIStyle textstyle;
	private GUIStyle butstyle;
    public GUIStyle tutstyle;

    [System.NonSerialized]
    public static bool finished;

	/// <summary>
	/// Last checkFinal result: 0 still running, 1 lost, 2 won. It is kept after finished latches so
	/// the end panels keep drawing.
	/// </summary>
	private int end;

	private float time_to_start = 5;

	private Rect rect_title;
	private Rect rect_tut;
	private Rect rect_tutplay;
	private Rect rect_button_levels;
	private Rect rect_button_restart;
	private Rect rect_button_next;
	private Rect rect_button_pause; 
	private Rect rect_button_lupa;
	private Texture tex_levels;
	private Texture tex_restart;
	private Texture tex_next;
	private Texture tex_play;
	private Texture tex_pause;
	private Texture tex_star;
	private Texture tex_bomb;
	private Texture tex_gold;
	private Texture tex_bg;
	private Texture tex_ready;
    private Texture tex_ready3;
    private Texture[] tex_passengers; 
	[System.NonSerialized]
	public static float start_time;

	[System.NonSerialized]
	public static int state;

	private AudioClip click_clip;
    private AudioClip ding_clip;
    private AudioClip yahoo_clip;
    private AudioClip try_again_clip;
	/// <summary>
	/// Makes the win or try-again clip play once, even though OnGUI runs several times per frame
	/// after the level ends.
	/// </summary>
	private bool is_yahoo = false;

	private GUIStyle buttonstyle;
	private float time_finish;
	private Rect rect_bg;
	private Rect rect_bg2;
    private Rect rect_bg3;
    private Rect rect_play2;
	/// <summary>
	/// Makes the end-of-level side effects (ad, PlayerPrefs writes, score upload) happen once per
	/// level load.
	/// </summary>
	private bool finish_done = false;

	private bool bannerHidden = false;

	/// <summary>
	/// Frame counter that Update folds into fps once per updateInterval of real time.
	/// </summary>
	private int frames = 0;
	private int fps = 0;
	
	private float updateInterval = 1.0f;
	private double lastInterval;

	/// <summary>
	/// Remaining level skips, read from PlayerPrefs with a default of 3; a skip lets a failed level
	/// be passed.
	/// </summary>
	private int skips_left;
    [System.NonSerialized]
    public static string tutorial_text;
    [System.NonSerialized]
    public static Rect tutorial_rect;
    [System.NonSerialized]
    public static Texture tutorial_tex;
    /// <summary>
    /// Real time at which the current hint was created; it drives the fade-in and the 5 second
    /// lifetime.
    /// </summary>
    [System.NonSerialized]
    public static float tutorial_time;
    [System.NonSerialized]
    public static bool tutorial_on;
	//Start

	public virtual void Start ()
	{

        // Statics keep their values across scene loads, so every level start resets them here.
        tutorial_on = false;
        finished = false;
        state = 0;
		Application.targetFrameRate=30;
        
        bannerHidden = false;
        float aspectReference = 1.7777f;
        // Aspect ratio of the screen, used to widen the field of view on narrower screens.
        float aspect = (1.0f * Screen.width) / (1.0f * Screen.height);

        // 16:9 gives diff 0, so the FOV is 14. 4:3 (1.333) gives about 1.0, so the FOV is about
        // 18. Lerp clamps, so screens wider than 16:9 stay at 14.
        float diff = -2.25f * ((aspect) - aspectReference);

        camera.fieldOfView = Mathf.Lerp(14.0f, 18.0f, diff);


        // The panel background leaves a 5% margin on each side of the screen.
        float bg_border = 0.05f;
		float bg_width = Screen.width * (1-2*bg_border);
		float bg_height = Screen.height * (1-2*bg_border);
		
		rect_bg = new Rect(Screen.width * bg_border, Screen.height * bg_border, bg_width,bg_height);

		float aux_width;
		float aux_height;
        if (tutorial_image != null)
        {
            aux_width = (float)Screen.width / 4;
            // Image width is a quarter of the screen and its height keeps the texture aspect; the
            // image is centred vertically in the left part of the panel.
            aux_height = aux_width * tutorial_image.height / tutorial_image.width;

            tutorial_img_rect = new Rect(rect_bg.x + rect_bg.width * 0.1f, rect_bg.y + rect_bg.height / 2 - aux_height / 2, aux_width, aux_height);
        }
		num_clicks=0;
		num_tnt_restantes=numTNT;
		gold_earned = 0;

		passengers_earned[0]=0;
		passengers_earned[1]=0;
		passengers_earned[2]=0;
		passengers_earned[3]=0;




		click_clip=(AudioClip) Resources.Load("Audio/click",typeof(AudioClip));
        ding_clip = (AudioClip)Resources.Load("Audio/Rails/Start", typeof(AudioClip));
		yahoo_clip=(AudioClip) Resources.Load("Audio/WinLoose/Level complete con yahoo",typeof(AudioClip));
        // Alternates the try-again clip by scene index parity: even indices load the clip ending
        // in 1, odd ones the clip ending in 2.
        try_again_clip = (AudioClip)Resources.Load("Audio/WinLoose/Try again" + (Application.loadedLevel % 2 + 1), typeof(AudioClip));

        //control de audio
		int game_audio_opt=PlayerPrefs.GetInt("GameAudio",1);

		// A stored GameAudio of 0 mutes and pauses all audio; any other value restores it.
		if(game_audio_opt==0)
		{
			AudioListener.volume=0.0f;
			AudioListener.pause=true;
		}
		else
		{
			AudioListener.volume=1.0f;
			AudioListener.pause=false;
		}

		// Real time is used because timeScale is 0 until play starts, so Time.time would not
		// advance.
		start_time=Time.realtimeSinceStartup;
		
		// Game time stays frozen until showReadyButton sets timeScale back to 1.
		Time.timeScale=0.0f;

		rect_title=new Rect(Screen.width*0.1f,Screen.height*0.2f,Screen.width*0.8f,Screen.height*0.4f);

		rect_button_levels=new Rect(Screen.width*0.25f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_restart=new Rect(Screen.width*0.45f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_next=new Rect(Screen.width*0.65f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_pause=new Rect(Screen.height*0.05f,Screen.height*0.05f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_lupa=new Rect(Screen.width*0.65f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);

		rect_tutplay=new Rect(Screen.width*0.45f,Screen.height*0.7f,Screen.width*0.1f,Screen.width*0.1f);
		rect_tut=new Rect(Screen.width*0.1f,Screen.height*0.1f,Screen.width*0.8f,Screen.height*0.8f);

		tex_levels=(Texture)Resources.Load("Buttons/backlevels");
		tex_restart=(Texture)Resources.Load("Buttons/reload");
		tex_next=(Texture)Resources.Load("Buttons/next");
		tex_play=(Texture)Resources.Load("Buttons/play");
		tex_pause=(Texture)Resources.Load("Buttons/pause");
		tex_star=(Texture)Resources.Load("Buttons/star");
		tex_bomb=(Texture)Resources.Load("Buttons/bomb");
		tex_gold=(Texture)Resources.Load("Buttons/present");
		tex_bg=(Texture)Resources.Load("Textures/pause_bg");
		tex_ready=(Texture)Resources.Load("Textures/ready_bg");
        tex_ready3 = (Texture)Resources.Load("Textures/ready_bg3");
        tex_passengers=new Texture[4];
		tex_passengers[0]=(Texture)Resources.Load("Textures/passenger0");
		tex_passengers[1]=(Texture)Resources.Load("Textures/passenger1");
		tex_passengers[2]=(Texture)Resources.Load("Textures/passenger2");
		tex_passengers[3]=(Texture)Resources.Load("Textures/passenger3");


        // Ready panel at the top-left, half the screen wide, with its height keeping the ready_bg
        // aspect.
        rect_bg2 = new Rect(0, 0, Screen.width * 0.5f, Screen.width * 0.5f * tex_ready.height / tex_ready.width);
        rect_play2 = new Rect(rect_bg2.width-Screen.width * 0.13f, Screen.height * 0.017f, Screen.width * 0.1f, Screen.width * 0.1f);

        float aux_height3=Screen.width * 0.38f * tex_ready3.height / tex_ready3.width;
        // HUD strip aligned to the right edge and shifted up by 40% of its height, so only its
        // lower part shows.
        rect_bg3 = new Rect(Screen.width - Screen.width * 0.38f, -aux_height3*0.4f, Screen.width * 0.38f, aux_height3);

        respawns = GameObject.FindGameObjectsWithTag("Player");
		txt = GameObject.Find("wintext");
		if (txt != null)
			txt.active = false;

		textstyle=new GUIStyle();
		textstyle.font = (Font) Resources.Load("Fonts/GLAWB");
		textstyle.normal.textColor = Color.white;
		textstyle.alignment = TextAnchor.MiddleCenter;

		butstyle=new GUIStyle();

		buttonstyle=new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;

        // OnGUI treats a null tutorial as "go straight to the ready panel".
        if (tutorial == "")tutorial = null;
        else { tutorial = LocaleManager.getLiteral(tutorial); is_tutorial = true; }
		if(numTNT>0)
			has_tnt=true;
		else
			has_tnt=false;

		mobileIntegration.trackPageView(Application.loadedLevelName);

		// Lite builds show an ad while the world is locked; OnGUI hides it 10 seconds into play.
		if(GlobalData.isLite && !MainMenu.world_unlocked)
			mobileIntegration.showAd ();

        skips_left = PlayerPrefs.GetInt("NumberSkipsLeft", 3);
        // Guarantees indices 0 to 3 exist for checkFinal and showHUD, which always loop over four
        // entries.
        if (targetPassengers.Length < 4) targetPassengers = new int[4];
    
  }



  //Update

	public virtual void Update ()
	{
    frames++;
    float timeNow = Time.realtimeSinceStartup;
    // Counts frames over each one-second window of real time, so fps holds the frame count of the
    // last full window.
    if (timeNow >= lastInterval + updateInterval)
    {
      fps = frames;
      frames = 0;
      lastInterval = timeNow;
    }

    // On Android the back, menu and home keys leave to scene 0 from the ready or pause states.
    // During play they pause the game unless the level is already finished, in which case they
    // also leave.
    if (Application.platform == RuntimePlatform.Android)
			if (Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.Menu)||Input.GetKeyDown(KeyCode.Home))
				if(state==0){
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					Application.LoadLevel(0);			
				}else if(state==2){
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					Application.LoadLevel(0);			
				}else{
					if(!finished){
						 Time.timeScale=0.0f;
						
						state=2;
					}else{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Application.LoadLevel(0);				
					}
				}


    }


  //checkFinal
  public virtual int checkFinal()
  {
    // all stays true only if every coloured train that is not a wagon has finished; fail records a
    // bad finish or a long derailment.
    bool all = true;
    bool fail = false;
    bool passengers_ok = true;

    TrainMovement t0;
    for (int i = 0; i < respawns.Length; i++)
    {
      t0 = respawns[i].GetComponent<TrainMovement>();
      // Objects with color 0 and wagons never hold the level open.
      if (t0.color > 0 && !t0.is_wagon && !t0.finalizado)
        all = false;
			if (!t0.is_wagon && t0.finalizado && !t0.finalizado_ok)
				fail = true;
			// A derailed train fails the level only once its tiempo_descarrilado reaches 3.
			if (t0.descarrilado == 1 && t0.tiempo_descarrilado >=3)
        fail = true;


    }
    // Only types with a positive target are checked, so an all-zero target array always passes.
    for (int i = 0; i < 4; i++)
      if (targetPassengers[i] > 0 && passengers_earned[i] < targetPassengers[i])
        passengers_ok = false;

    // Failure wins over everything else. If all trains are done, the level is won only when both
    // the gold and passenger targets are met. Example: all done, gold 40 of 50, gives 1.
    if (fail)
      return 1;
    else if (all)
    {
      if (gold_earned >= targetMoney)
      {
        if (passengers_ok)
          return 2;
        else return 1;
      }
      else return 1;
    }
    else return 0;



  }
  //OnGui
  public virtual void OnGUI()
	{
        if (state == 0)//ready
        {
            
            
            // Without tutorial text the ready panel is live, so a click sets state 1 and starts
            // the level.
            if (tutorial == null)
            {
                is_tutorial = false;
                showReadyButton(true,1);
                showHUD();
            }
            else
            {
                showBG();
                if (tutorial_image != null)
                {
                    GUI.DrawTexture(tutorial_img_rect, tutorial_image);
                    MainMenu.default_anchor = TextAnchor.MiddleLeft;
                    MainMenu.showLabel(rect_tut.left +rect_tut.width*0.4f ,rect_tut.top , rect_tut.width * 0.5f, rect_tut.height * 0.8f, 30, tutorial);
                }
                else
                    MainMenu.showLabel(rect_tut.left + rect_tut.width * 0.1f, rect_tut.top, rect_tut.width * 0.8f, rect_tut.height * 0.8f, 30, tutorial);
                // Clearing the text makes the next OnGUI call show the ready panel instead of the
                // tutorial.
                if (GUI.Button(rect_tutplay, tex_play, butstyle))
                {
                    AudioSource.PlayClipAtPoint(click_clip, transform.position);
                    tutorial = null;

                }
            }
        }
		else if (state == 2) {//pause
			
			showBG();
			MainMenu.showLabel(0, 0, Screen.width, Screen.height * 0.7f, 100, "PAUSED");

			// Resuming restores timeScale, which the pause path set to 0.
			if(GUI.Button(rect_button_next,tex_play,butstyle)){
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				Time.timeScale=1.0f;
				state=1;
			}

			if(GUI.Button(rect_button_levels,tex_levels,butstyle)){
				
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				Application.LoadLevel(0);	
			}
			
			if(GUI.Button(rect_button_restart,tex_restart,butstyle)){
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				MainMenu.loadLevel();
			}
			
			
		}
        else   // playing state
        {
			// start_time is reset when play begins, so t counts real seconds of play. The ready
			// panel fades out over the first 0.5 s (t = 0.25 gives alpha 0.5), and click is false
			// so it cannot restart the level.
			float t=Time.realtimeSinceStartup-start_time;
			if(t<0.5f){
                GUI.color = new Color(1, 1, 1, 1 - t * 2);
				showReadyButton(false,1-t*2);
                GUI.color = new Color(1, 1, 1, 1);
            }

			#region showBanner_ifNeeded
			 
			// Hides the Lite banner once, 10 seconds after play began.
			if(GlobalData.isLite && !MainMenu.world_unlocked && t>10 && !bannerHidden){
				bannerHidden=true;
				mobileIntegration.hideAd ();
			}
			#endregion
			#region playing
			// checkFinal is polled on each OnGUI call until a non-zero result latches finished,
			// after which end is no longer recomputed.
			if(!finished){
				end=checkFinal();


                if (end > 0)
                    finished = true;

				if(end==2){
					if (!is_yahoo){
						AudioSource.PlayClipAtPoint(yahoo_clip, transform.position);
						is_yahoo=true;
						time_finish=Time.realtimeSinceStartup;
					}
				}else if(end>0 && !is_yahoo){
						AudioSource.PlayClipAtPoint(try_again_clip, transform.position);
						is_yahoo=true;
				}
				
				// The pause button appears only after the ready fade has ended.
				if(t>0.5f)
                if (GUI.Button(rect_button_pause, tex_pause, butstyle)) {
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					Time.timeScale=0.0f;
					state=2;
				}
			}
			#endregion

			showHUD();
			
			// Once finished, the panel, result text and buttons are drawn on top of the HUD;
			// otherwise the hint text is drawn.
			if(finished){
				
				
				showBG();
				
				if(end==2){//se pasó

					MainMenu.showLabel(0, 0, Screen.width, Screen.height*0.55f, 90, LocaleManager.getLiteral("LEVEL_COMPLETE"));
					
					if(GUI.Button(rect_button_next,tex_next,butstyle)){
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						// On the world's last level, or past the unlocked count in a locked Lite
						// world, the full game loads the world's "final" scene for worlds up to 3.
						// Every other case advances with loadNextLevel.
						if(MainMenu.currentLevel>= LevelSelection.LevelCount[MainMenu.currentWorld] ||  
						   ((GlobalData.isLite && !MainMenu.world_unlocked) && MainMenu.currentLevel>=LevelSelection.LevelsUnlocked[MainMenu.currentWorld])){
							if((!GlobalData.isLite || MainMenu.world_unlocked) && MainMenu.currentWorld<=3)
								Application.LoadLevel(LevelSelection.LevelPath[MainMenu.currentWorld] +  "final");
							else
								MainMenu.loadNextLevel();
						}else 
							MainMenu.loadNextLevel();
					}


					// Example: minClicks 4 and 5 clicks give 2 stars; fewer clicks than minClicks
					// still clamp to 3, and many extra clicks clamp to 0.
					int stars_earned = 3 - (num_clicks - minClicks);
					if(stars_earned<0) stars_earned=0;
					if(stars_earned>3) stars_earned=3;

					int i;


					float width=Screen.width*0.1f;

					buttonstyle.normal.background = (Texture2D)tex_star;

					float star_time= 0.5f;

					Rect star_rect;

          float alpha = 0;
					// Star i appears 0.5 s times i after the win and grows over 0.5 s. The (1 -
					// alpha) / 2 offsets keep it centred while it scales, so alpha 0.5 gives a
					// half-size star around the same centre.
					for(i=0; i<stars_earned;i++){
						if(Time.realtimeSinceStartup-time_finish < star_time*i)
							continue;
						alpha=(Time.realtimeSinceStartup-time_finish-star_time*i)/star_time;

						if(alpha>1) alpha=1;


						star_rect=new Rect((Screen.width-4*width)/2+i*(width*1.5f)+width*(1-alpha)/2,Screen.height*0.4f+width*(1-alpha)/2,width*alpha,width*alpha);

            GUI.Button(star_rect, "", buttonstyle);



					}

					if(!finish_done){
						if(GlobalData.isLite) mobileIntegration.showAd();

						// The saved value is 1 plus the stars, so 0 means never completed and 1
						// means completed or skipped with no stars. It is rewritten only when not
						// lower: a stored 3 is kept when the new result is 1 star, which would
						// store 2.
						int old_stars=PlayerPrefs.GetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel,0);
						if(old_stars<=1+stars_earned){
							PlayerPrefs.SetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel,1+stars_earned);
							PlayerPrefs.Save();
							Gamecenter.uploadScore(MainMenu.countEarnedStars(),"YOUR_LEADERBOARD_ID",false); 
						}
						finish_done=true;
					}

				}else if(end==1){//perdió
					MainMenu.showLabel(0, 0, Screen.width, Screen.height*0.65f, 90, LocaleManager.getLiteral("TRY_AGAIN"));

					// The skip offer appears only while skips remain; its label shows the count.
					if(skips_left>0){
						MainMenu.showLabel(rect_button_next.x-Screen.width*0.1f, rect_button_next.yMax+Screen.height*0.01f,rect_button_next.width+Screen.width*0.2f, Screen.height*0.05f, 22, LocaleManager.getLiteral("SKIP_LEVEL","skips_left",string.Empty+skips_left));

						if(GUI.Button(rect_button_next,tex_next,butstyle)){

							AudioSource.PlayClipAtPoint(click_clip, transform.position);

							if(!finish_done){
								int old_stars=PlayerPrefs.GetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel,0);
								// A skip is spent only on a level never completed before, and it
								// records the level as completed with zero stars.
								if(old_stars==0){
									PlayerPrefs.SetInt("NumberSkipsLeft",skips_left-1);//decrease number of skips available
									PlayerPrefs.SetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel,1);
									PlayerPrefs.Save();
								}
								finish_done=true;
							}

							if(MainMenu.currentLevel>= LevelSelection.LevelCount[MainMenu.currentWorld] || 
							   ((GlobalData.isLite && !MainMenu.world_unlocked) && MainMenu.currentLevel>=LevelSelection.LevelsUnlocked[MainMenu.currentWorld])){
								// Same routing as on a win, except there is no limit on the world
								// number for loading the "final" scene.
								if(!GlobalData.isLite || MainMenu.world_unlocked)
									Application.LoadLevel(LevelSelection.LevelPath[MainMenu.currentWorld] +  "final");
								else 
									MainMenu.loadNextLevel();
							}else 
								MainMenu.loadNextLevel();
						}
					}

				}

				// Level select and restart are offered on both the win and the loss panels.
				if(GUI.Button(rect_button_levels,tex_levels,butstyle)){
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					Application.LoadLevel(0);			
				}
				
				if(GUI.Button(rect_button_restart,tex_restart,butstyle)){
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					MainMenu.loadLevel();
				}
				
				
			}else showTutorialText();
    } 
	}

	/// <summary>
	/// Lays out counters from the right edge leftwards. offset is a fraction of screen width, and
	/// each shown item moves it left by its own width. Example with gold, TNT and stars shown: gold
	/// at 0.85, TNT at 0.76 and stars at 0.65; with only stars shown they sit at 0.89.
	/// </summary>
	public virtual void showHUD(){

		Rect aux;

		bool first=true;

		float offset=1;//offset from right border

		showBG3(1);

        
		//showed only if in the level dictates so
		if(targetMoney>0){
			
			if (first){
				offset-=0.15f;
				first=false;
			}

			MainMenu.default_anchor=TextAnchor.MiddleLeft;

			MainMenu.showLabel(Screen.width*offset ,0,Screen.width*0.19f,Screen.height*0.2f,30,""+gold_earned +"/"+targetMoney);
			aux=new Rect(Screen.width*(offset-0.055f),Screen.width*0,Screen.width*0.05f,Screen.width*0.05f);
			
			buttonstyle.normal.background = (Texture2D)tex_gold;
			
			GUI.Button(aux,"",buttonstyle);
			
			
			

			first=true;
		}

		//showed only if in the level dictates so
		if(has_tnt){
			
			if(first){
				offset-=0.09f;
				first=false;
			}
			
			MainMenu.default_anchor=TextAnchor.MiddleLeft;
			MainMenu.showLabel(Screen.width*offset ,0,Screen.width*0.1f,Screen.height*0.2f,30,""+num_tnt_restantes);
			aux=new Rect(Screen.width*(offset-0.065f),-Screen.width*0.01f,Screen.width*0.06f,Screen.width*0.06f);
			
			buttonstyle.normal.background = (Texture2D)tex_bomb;
			
			GUI.Button(aux,"",buttonstyle);


			first=true;
		}
	
	  //strip of passengers earned
		for (int i=0; i<4; i++) {
					
			if (targetPassengers[i] > 0) {

				if (first) {
					offset -= 0.11f;
					first = false;
				}
				//set aligment
            
				MainMenu.default_anchor = TextAnchor.MiddleLeft;


				MainMenu.showLabel(Screen.width * offset, 0, Screen.width * 0.1f, Screen.height * 0.2f, 30, 
				           "" + passengers_earned [i] + "/" + targetPassengers [i]);


              
				// Icon height is 4.5% of screen width and its width is scaled by 150/230 to keep
				// the passenger texture aspect.
				aux = new Rect (Screen.width * (offset - 0.040f), Screen.width * 0.002f, Screen.width * 0.045f * 150 / 230, Screen.width * 0.045f); //height is based on width so that the aspect ratio is maintained
                
               
				buttonstyle.normal.background = (Texture2D)tex_passengers [i];

				GUI.Button (aux, "", buttonstyle);
				

				first = true;
		}
		}


		
		if (first) {
			offset -= 0.11f;
			first = false;
		}
		
		// Same star formula as the end screen, so the HUD previews the rating the current click
		// count would earn.
		int stars = 3 + (minClicks - num_clicks);
		if (stars < 0)
			stars = 0;
		if (stars > 3)
			stars = 3;
		
		
		MainMenu.default_anchor = TextAnchor.MiddleLeft;
		
		MainMenu.showLabel (Screen.width * offset, 0, Screen.width * 0.1f, Screen.height * 0.2f, 30, "" + stars);
		aux = new Rect (Screen.width * (offset - 0.045f), Screen.width * 0.004f, Screen.width * 0.04f, Screen.width * 0.04f);
		
		buttonstyle.normal.background = (Texture2D)tex_star;
		
		GUI.Button (aux, "", buttonstyle);

	}



	public virtual void showBG(){
		buttonstyle.normal.background = (Texture2D)tex_bg;
		GUI.Box(rect_bg,"",buttonstyle);
		
	}

	/// <summary>
	/// Tints the ready panel black at 0.75 × alpha, then leaves GUI.color white at alpha so the
	/// labels drawn after it fade together; the caller restores full colour.
	/// </summary>
	public virtual void showBG2(float alpha){

        GUI.color = new Color(0, 0, 0, 0.75f * alpha);
        buttonstyle.normal.background = (Texture2D)tex_ready;
		GUI.Box(rect_bg2,"",buttonstyle);
        GUI.color = new Color(1, 1, 1, alpha);
    }


    public virtual void showBG3(float alpha)
    {

        GUI.color = new Color(0, 0, 0, 0.55f * alpha);
        buttonstyle.normal.background = (Texture2D)tex_ready3;
        GUI.Box(rect_bg3, "", buttonstyle);
        GUI.color = new Color(1, 1, 1, alpha);
    }



    /// <summary>
    /// Any held mouse button or touch, not only the play button, starts the level. click false lets
    /// the fade-out draw the panel without reacting.
    /// </summary>
    public virtual void showReadyButton(bool click,float alpha)
    {
        showBG2(alpha);
        if (GUI.Button(rect_play2, tex_play, butstyle) || Input.GetMouseButton(0)){
        if (click)
        {
            AudioSource.PlayClipAtPoint(ding_clip, transform.position);
            Time.timeScale = 1.0f;
            state = 1;
            start_time = Time.realtimeSinceStartup;
        }
        }
        MainMenu.default_anchor = TextAnchor.LowerLeft;
        MainMenu.showLabel(Screen.width * 0.02f, 0, rect_bg2.width * 0.65f, rect_bg2.height * 0.8f, 50, LocaleManager.getLiteral("READY"));
        MainMenu.default_anchor = TextAnchor.UpperLeft;
        MainMenu.showLabel(Screen.width * 0.02f, 0, rect_bg2.width * 0.65f, rect_bg2.height * 0.8f,30 , LocaleManager.getLiteral("NIVEL_NUMBER","nivel","" + MainMenu.currentLevel));

    }






    /// <summary>
    /// Loads the hint background on the first call only and sizes it to 80% of screen width,
    /// keeping its aspect, with the bottom at 96% of screen height. Because the texture is static,
    /// later calls and later levels reuse the rect computed that first time.
    /// </summary>
    public static void createTutorialText(string t)
    {
        if (tutorial_tex == null)
        {
            tutorial_tex = (Texture)Resources.Load("Textures/tutorial_bg");
            float tuto_y = tutorial_tex.height * Screen.width * 0.8f / tutorial_tex.width;
            tutorial_rect = new Rect(Screen.width * 0.1f, Screen.height * 0.96f - tuto_y, Screen.width * 0.8f, tuto_y);
        }
        tutorial_text = t;
        tutorial_time =Time.realtimeSinceStartup;
        tutorial_on = true;
    }

    public static void destroyTutorial()
    {
        tutorial_on = false;
    }
    /// <summary>
    /// The hint fades in over its first second by using the elapsed time as the GUI alpha. After 5
    /// seconds it switches itself off, but it is still drawn on that final call.
    /// </summary>
    public static void showTutorialText()
    {
        if (tutorial_on)
        {
            float time_elapsed = Time.realtimeSinceStartup - tutorial_time;
            if (time_elapsed < 1)
            {
                Color aux = GUI.color;
                aux.a = time_elapsed;
                GUI.color = aux;
            }
            if (time_elapsed > 5)
                tutorial_on = false;


            GUI.DrawTexture(tutorial_rect, tutorial_tex);
            MainMenu.showLabel(tutorial_rect.x, tutorial_rect.y, tutorial_rect.width,tutorial_rect.height,34, tutorial_text);
        }

    }
}
