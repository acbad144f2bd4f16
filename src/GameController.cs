/*
 * Runs one level of a hex-grid chain-matching game. It builds the board and turns touches into
 * either chains of same-coloured hexes or powerup taps, then resolves each move. A move goes from
 * the input handlers into MakeRemoval, which gathers every affected hex into toRemove.
 * RemoveSelectedHexes animates those hexes, afterRemoveColorAnimation drops and refills colours,
 * and AfterHexesMoved either ends the level or runs PreparingToContinue for spinners, timers and
 * the move limit. The levelStatus field is the shared gate: input is read only in non-animating
 * states, and each powerup mode has its own status so the next tap knows what to apply. Moves are
 * recorded in HistoryManager and can be replayed or restored from a backend through the send and
 * ask handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics.Experimental;
using UnityEngine.Purchasing;
using DG.Tweening;
using Assets.Code.BackendManagers;

/// <summary>
/// Implements IRestInterfaceListener so that backend replies to the state and history requests made
/// here come back to onResult or onError.
/// </summary>
public class GameController : MonoBehaviour, IRestInterfaceListener {
	/// <summary>
	/// Values of the controller's state machine. In Active the player drags chains, while
	/// Animating, FailMovements and Success block input in HandleInput. The remaining values are
	/// powerup targeting modes, in which the next tap on a playable hex applies that powerup
	/// instead of starting a chain.
	/// </summary>
	public enum LevelStatus {levelStatusActive, levelStatusAnimating, levelStatusFailMovements, levelStatusSuccess, levelStatusBrooming, levelStatusColorizing,levelStatusChoozingColorizer,levelStatusDragonBomb,levelStatusDragonX,levelStatusDragonGem, levelStatusDragonLine,levelStatusDragonPeak};

	public Text lbl_moves_title;
	public Text lbl_clear_title;
	public Text lbl_score_title;
	public Text lbl_lvl_title;
	public Text lbl_delta;
	public GameObject tx_stars;
	public Text lbl_pickandtap;
	public Text lbl_tap5;

	public Button btn_send_history;
	public Button btn_send_state;
	public InputField tf_state;
	public InputField tf_history;

	public GameObject hexPrefab;
	public GameObject buddyPrefab;
	public GameObject dynaPrefab;
	public GameObject juelPrefab;
	public GameObject junkPrefab;
	public GameObject rockPrefab;
	public GameObject kingPrefab;
	public GameObject broomPrefab;
	public GameObject broomAppliedPrefab;
	public GameObject simpleTntPrefab;
	public GameObject aquireBroomPrefab;
	public GameObject colorizerPrefab;
	public GameObject aquireColorizerPrefab;
	public GameObject simpleColorizerPrefab;
	public GameObject colorizerAppliedPrefab;
	public GameObject junkRemovePrefab;
	public GameObject rockRemovePrefab;
	public GameObject timerRemovePrefab;
	public GameObject diamondRemovePrefab;
	public GameObject diamondGlowOnlyPrefab;
	public GameObject dynamiteRemovePrefab;
	public GameObject shapeSelectedPrefab;
	public GameObject powerupsEntryPrefab;
	public GameObject netRemovePrefab;
	public GameObject timerPrefab;
	public GameObject frozenPrefab;
	public GameObject wallUnderPrefab;
	public GameObject wallOverPrefab;
	public GameObject spinnerPrefab;
	public GameObject hexesRoot;
	public GameObject coinsShopPrefab;
	public Canvas mainCanvas;

	public Canvas popupCanvas;
	public GameObject levelCompletePrefab;
	public GameObject gameOverPrefab;
	public GameObject pausePrefab;
	public GameObject DragonLineParticles;
	public GameObject DragonXParticles;
	public GameObject DragonBombParticles;
	public GameObject CloudsOutPrefab;
	public GameObject DragonPowerupPopup;
	public GameObject SimplePowerPopup;
    public Canvas CloudsCanvas;

    /// <summary>
    /// Line colours for chain links, indexed by the hex colour's integer value. Colours are rolled
    /// as 1 to nColors, and wildcard (All) hexes are mapped to index 0.
    /// </summary>
    private Color[] colors = new Color [] {new Color(1,1,1),new Color(54f/255,238f/255,250f/255),new Color(135f/255,219f/255,76f/255),new Color(245f/255,170f/255,18f/255),new Color(1,118f/255,243f/255),new Color(1,229f/255,0)};
	public Text lbl_level;
	public Text lbl_movements;
	public Text lbl_score;
	public Text lbl_toClear;
	public Button btn_brooms;
	public Button btn_buckets;

	public Button btn_col1;
	public Button btn_col2;
	public Button btn_col3;
	public Button btn_col4;
	public Button btn_col5;
	public Button btn_dragon1;
	public Button btn_dragon2;
	public Button btn_dragon3;
	public Button btn_dragon4;
	public Button btn_dragon5;
	public Image colorizers_holder;

	public Image x5_holder;
	public Text x5_label;
	public GameObject xarti;
	public GameObject levelCompleteAnimator;
	public ParticleSystem explosionsPS;
	public ParticleSystem deltaPS;
	public GameObject nomovesAnimator;
	public GameObject zong;
	public GameObject moves_widget;
	public GameObject connectionsWidget;
	public GameObject tutorialPop;
	public GameObject pregamePop;
	public GameObject movesleftcomponent;
	/// <summary>
	/// Board rows; Start sets it to 9 and nw to 7, and both bound the row and column scans in the
	/// gravity pass.
	/// </summary>
	private int nh;
	private int nw;
	public crashMap map;
	public LevelMetrics levelMetrics;
	public LevelInfo levelInfo;
	/// <summary>
	/// Colour picked on the colorizer palette; the next tap in Colorizing status repaints a hex
	/// with it.
	/// </summary>
	private crashHex.crashHexColor colorizerColor;
	private bool reshuffling ;
	/// <summary>
	/// Dragon power buttons in power index order 0 to 4, so dragon_buttons[i] shows the count of
	/// DragonPowersManager power i.
	/// </summary>
	private Button [] dragon_buttons;

	/// <summary>
	/// Lets other scripts read or set the state machine directly; setting it has no side effects.
	/// </summary>
	public LevelStatus Status{
		get{ 
			return levelStatus;
		} 
		set {
			levelStatus = value;			
		}
	}


	/// <summary>
	/// The chain being built, in drag order. Index 0 is where the chain started, and
	/// PreparingToContinue places a new gem or dynamite there.
	/// </summary>
	private List<crashHex> selectedHexes;
	/// <summary>
	/// Every hex the current move will remove, including hexes pulled in by junk, rocks, frozen
	/// tiles, gems, dynamite and dragon powers. Contains checks on this list keep a hex from being
	/// processed twice.
	/// </summary>
	private List<crashHex> toRemove;
	/// <summary>
	/// Head of the chain, or the target of a powerup tap. It is null when no gesture is active, and
	/// then onTouchMove and onTouchUp do nothing.
	/// </summary>
	private crashHex currentHex;
	/// <summary>
	/// The last hex under the finger during a drag, updated whether or not a link was made.
	/// </summary>
	private crashHex lastHex;
	private LevelStatus levelStatus;
	/// <summary>
	/// Colour of the chain being dragged. It is Undefined between moves and All while every linked
	/// hex so far is a wildcard.
	/// </summary>
	private crashHex.crashHexColor theColor;
	/// <summary>
	/// The first gem that fires in a move sets this, so only one colour sweep runs per move however
	/// many gems are hit.
	/// </summary>
	private bool juelActivated;
	private List<AudioClip> selectClips;
	private List<AudioClip> popClips;
	public List<AudioClip> effectsClips;
	private List<AudioSource> audios;
	private int totalToClear;
	/// <summary>
	/// FIFO queue of tutorial names; ShowTutorial shows and removes one entry per call.
	/// </summary>
	private List<string> tuttorials2Show;
	private Button [] colorizerpopupbtns;

	void OnApplicationPause(bool isPaused)
	{
		IronSource.Agent.onApplicationPause(isPaused);  // Let IronSource know app pause status
	}

	/// <summary>
	/// Runs before Start, so the lists and the dragon button array exist before any code reads
	/// them. Multi-touch is turned off so that a single pointer drives the chain.
	/// </summary>
	public void Awake(){
        Input.multiTouchEnabled = false;
		selectedHexes = new List<crashHex> ();
		toRemove = new List<crashHex> ();
		theColor = crashHex.crashHexColor.crashHexColorUndefined;
		dragon_buttons = new Button []{btn_dragon1,btn_dragon2,btn_dragon3,btn_dragon4,btn_dragon5};
		tuttorials2Show = new List<string>();
    }

	/// <summary>
	/// Setup order matters here. The map must exist before LoadLevel writes tile data into it. The
	/// six music layers must be created before LoadLevel, because it ends in UpdateVolumes, which
	/// indexes audios. RandomManager is reset before RandomizeLevel so the board is built from a
	/// fresh random state, and DoStartMain runs last because it needs the coloured board to test
	/// for moves.
	/// </summary>
	public void Start () {
        tx_stars.gameObject.SetActive(false);
        lbl_moves_title.text = LocalizationManager.GetString("moves");
        lbl_score_title.text = LocalizationManager.GetString("score");
        lbl_clear_title.text = LocalizationManager.GetString("clear");
        lbl_lvl_title.text = LocalizationManager.GetString("levelsmall");
        lbl_pickandtap.text = LocalizationManager.GetString("pickandtap");
        lbl_tap5.text = LocalizationManager.GetString("tap5");

        RewardedVideoManager.Instance.gamecontroller = this;

        colorizerpopupbtns = colorizers_holder.GetComponentsInChildren<Button>();
        RandomManager.Instance.Reset();
		HistoryManager.Instance.Reset ();
        AnalyticsEvent.LevelStart(GameManager.Instance.CurrentLevelIndex+1);
        FacebookAnalyticsManager.LogLevelStartEvent( (GameManager.Instance.CurrentLevelIndex+1).ToString());
        GameObject cpn = Instantiate(CloudsOutPrefab, CloudsCanvas.transform);
        cpn.transform.localScale =new Vector3(300,300,300);
        MusicManager.Instance.Stop ();

		nw = 7;
		nh = 9;
		reshuffling = false;
		for (int i = 0; i < dragon_buttons.Length; i++) {
			dragon_buttons [i].GetComponent<powerupsButton> ().setCount (DragonPowersManager.Instance.CurrentPower(i));			
		}
		btn_brooms.GetComponent<powerupsButton> ().setCount (0);
		btn_buckets.GetComponent<powerupsButton> ().setCount (0);
		float mapsize = 20;
		// Visible width in world units, taken from the camera aspect; an aspect of 0.5625 gives
		// 0.5625 * 25.8 - 2 = 12.51.
		float viewsize = Camera.main.aspect * 12.9f*2-2;
		map = new crashMap (nw, nh, Orientation.Flat,hexesRoot);
        
		map.setViewSize (viewsize, mapsize);
		map.CreateSprites (this);
		audios = new List<AudioSource> ();
		// The six looping music layers start together so they stay in sync; UpdateVolumes later
		// unmutes them one by one as the board is cleared.
		string[] nms = {"a","b","c","d","e","f"};
		for (int i = 0; i < 6; i++) {
			AudioSource aus = this.gameObject.AddComponent<AudioSource> ();
			aus.clip = Resources.Load<AudioClip> ("sounds/ColorBuddies/main/ColorBuddiesMix1" + nms[i]);
			aus.loop = true;
			aus.playOnAwake = true;
			aus.Play ();
			audios.Add (aus);
		}

		LoadLevel ();
		RandomizeLevel ();
		// One selection sound per chain length; onTouchMove plays index count-1, capped at 19.
		selectClips = new List<AudioClip>(20);
		for (int i = 1; i <= 20; i++) {
			AudioClip ac = Resources.Load<AudioClip> ("sounds/frogSelected" + i);
			selectClips.Add (ac);
		}
		popClips = new List<AudioClip>(15);
		for (int i = 1; i <= 15; i++) {
			AudioClip ac = Resources.Load<AudioClip> ("sounds/"+i);
			popClips.Add (ac);
		}

		// Index 6 is the spinner sound played in PreparingToContinue.
		string[] effectclps = {"BUDDY-POP-zapsplat_foley_drink_can_cola_impact_liquid_inside_001_11862","POWER-UP-EARNED-zapsplat_cartoon_pop_small_lid","BUDDIES-WHOOSH1","BUDDIES-WHOOSH2","BUDDIES-WHOOSH3","BUDDIES-WHOOSH4","Spinner-NFF-moving-block"};
		effectsClips = new List<AudioClip>(effectclps.Length );
		foreach (string s in effectclps) {
			AudioClip ac = Resources.Load<AudioClip> ("sounds/ColorBuddies/"+s);
			effectsClips.Add (ac);
		}
		DoStartMain ();

	
	}
		

	/// <summary>
	/// Layer 0 always plays at the saved music volume. Layers 1 to 5 switch on once the cleared
	/// fraction passes 0.2, 0.3, 0.6, 0.78 and 0.9. For example, totalToClear 100 and toClear 65
	/// give 0.35, so layers 0, 1 and 2 play and the rest stay at 0.
	/// </summary>
	public void UpdateVolumes(int toClear){
		float gvolume = PlayerPrefs.GetFloat ("musicVol", 0.5f);
		float percent = ((float)(totalToClear - toClear)) / (float)totalToClear;
		audios[0].volume = gvolume ;
		audios[1].volume = (percent > 0.2 ? gvolume : 0);
		audios[2].volume = (percent > 0.3 ? gvolume : 0);
		audios[3].volume = (percent > 0.6 ? gvolume : 0);
		audios[4].volume = (percent > 0.78 ? gvolume : 0);
		audios[5].volume = (percent > 0.90 ? gvolume : 0);
	}

	/// <summary>
	/// Snapshot and restore of the six layer volumes. SetVolumes reads exactly six entries from f,
	/// so a shorter array throws.
	/// </summary>
	public float[] GetVolumes(){
		float[] vols = new float[6];
		for (int i = 0; i < 6; i++) {
			vols [i] = audios [i].volume;
		}
		return vols;
	}

	public void SetVolumes(float[] f){
		for (int i = 0; i < 6; i++) {
			audios [i].volume = f [i];
		}
	}

	/// <summary>
	/// If the fresh board has no chain, it is reshuffled straight away with input blocked. On the
	/// first level the tutorial2 flag is cleared so the floors tutorial can be queued in
	/// MakeRemoval, and the mission tutorial opens after half a second.
	/// </summary>
	public void DoStartMain(){
		if (!checkHasMoves ()) {
			levelStatus = LevelStatus.levelStatusAnimating;
			DoResuffle ();
		} else if (GameManager.Instance.CurrentLevelIndex == 0) {
			PlayerPrefs.SetInt ("tutorial2", 0);
			tuttorials2Show.Add ("mission");
			Invoke ("ShowTutorial",0.5f);
		}

	}


	/// <summary>
	/// Shows at most one queued tutorial per call. PreparingToContinue calls this after each move,
	/// so several queued tutorials appear over successive moves.
	/// </summary>
	public void ShowTutorial(){
		if (tuttorials2Show.Count > 0) {
			string pname = tuttorials2Show [0];
			tuttorials2Show.RemoveAt (0);
			NavigationController nc = popupCanvas.GetComponent<NavigationController> ();
			GameObject pn = Instantiate (tutorialPop);
			tutorialPopupController c = pn.GetComponent<tutorialPopupController> ();
			c.popername = pname;
			c.gameController = this;
			nc.Push (pn);
		}
	}

	/// <summary>
	/// Builds the level state from GameManager. It applies extra moves, records purchases in the
	/// metrics, resets every hex to a default tile and then overwrites the hexes listed in the
	/// level's tileinfo. onResult also calls it when a saved state or history is loaded.
	/// </summary>
	void LoadLevel(){
        
        // The level file is read again, so that bought moves of an earlier attempt do not stay.
        GameManager.Instance.CurrentLevelIndex = GameManager.Instance.CurrentLevelIndex;
        levelInfo = GameManager.Instance.CurrentLevelInfo;
        levelInfo.movements += GameManager.Instance.levelExtraMoves;

        levelMetrics = new LevelMetrics ();
        // ExtraPurchasesBitfield uses 1 for extra moves, 2 for extra tnts and 4 for extra
        // colorizers, so all three together give 7.
        if (GameManager.Instance.levelExtraMoves > 0) {
            ++levelMetrics.ExtraPurchasesBitfield;
        }
        if (GameManager.Instance.levelExtraTnts > 0) {
            levelMetrics.ExtraPurchasesBitfield += 2;
        }
        if (GameManager.Instance.levelExtraColorizers > 0) {
            levelMetrics.ExtraPurchasesBitfield += 4;
        }
        // Extra tnts and colorizers count as both created and collected, so CurrentPowerUps shows
        // them as ready to use from the first move.
        levelMetrics.PowerupsCreated [0] = GameManager.Instance.levelExtraTnts;
        levelMetrics.PowerupsCollected [0] = GameManager.Instance.levelExtraTnts;
        levelMetrics.PowerupsCreated [1] = GameManager.Instance.levelExtraColorizers;
        levelMetrics.PowerupsCollected [1] = GameManager.Instance.levelExtraColorizers;


		// Defaults for hexes that tileinfo does not list: enabled, depth 1 and a minimum chain
		// length of 3.
		foreach (crashHex h in map.Hexes.Values) {
			h.controller = this;
			h.Enabled = true;
			h.State = crashHex.crashHexState.crashHexStateNormal;
			h.Depth = 1;
			h.Required = 3;
			h.Walls = crashHex.crashHexWall.crashHexWallNo;
			h.Color = crashHex.crashHexColor.crashHexColorUndefined;
		}
		foreach (string s in levelInfo.tileinfo.Keys) {
			TileRecord tr = levelInfo.tileinfo [s];
			crashHex h = (crashHex)map.Hexes [s];
			h.Enabled = tr.Enabled;
			h.Depth = tr.Depth;
			h.Rock = tr.Rock;
			h.Frozen = tr.Frozen;
			h.Required = tr.Required;
			h.Walls = tr.Walls;
		}
			
		foreach (List<string> ln in levelInfo.Spinners) {
			foreach (string lns in ln) {	
				crashHex h = (crashHex)map.Hexes [lns];
				h.InSpinner = true;
			}
		}


		// A hex without a rock that sits under a rock is made inactive. RandomizeLevel only gives
		// such hexes a colour, and RockDestroyed reactivates them.
		foreach (crashHex h in map.Hexes.Values) {
			if (h.Rock == 0 && HasRockOnTop (h)) {
				h.Active = false;
			}
		}

		lbl_level.text= (GameManager.Instance.CurrentLevelIndex+1).ToString();
		lbl_score.text=levelMetrics.CurrentScore.ToString();
		lbl_movements.text=(levelInfo.movements).ToString();
		lbl_toClear.text=(toClearLeft ()).ToString();
		btn_brooms.GetComponent<powerupsButton> ().setCount (levelMetrics.CurrentPowerUps (0));
		btn_buckets.GetComponent<powerupsButton> ().setCount (levelMetrics.CurrentPowerUps (1));
		RectTransform rct = colorizers_holder.GetComponent<RectTransform> ();
		// The palette grows 150 wide per colour above three: 3 colours give 540 and 5 give 840.
		// Buttons past nColors are hidden.
		rct.sizeDelta = new Vector2 (540+(levelInfo.nColors-3)*150, rct.sizeDelta.y);
		for (int i = 0; i < 5; i++) {
			colorizerpopupbtns [i].gameObject.SetActive (i < levelInfo.nColors);
		}
		levelInfo.InitProbabilityManagers ();
		// Captured once per load as the base for the cleared fraction in UpdateVolumes.
		totalToClear = toClearLeft ();
		UpdateVolumes (totalToClear);

	}

	/// <summary>
	/// Fills the board with random content. Keys come in random order, so the per-level caps on
	/// junk, timers, brooms and colorizers fall on random hexes. Each eligible hex rolls in turn:
	/// junk first; otherwise it gets a colour and rolls for a timer, then a broom, then a
	/// colorizer. Each roll is compared with the level's probability, and a kind stops being placed
	/// once its cap is reached.
	/// </summary>
	void RandomizeLevel(){
		int jc = 0; int tc = 0; int bc = 0; int cc = 0;
		List<string> keys = map.RandomizeKeys ();
		for (int i = 0; i < keys.Count; i++) {
			crashHex h = (crashHex)map.Hexes [keys [i]];
			if (h.Color == crashHex.crashHexColor.crashHexColorUndefined && h.canTakePowerUp) {
				int junkRoll  = RandomManager.Instance.Range(0,100);
				if (junkRoll < levelInfo.initialJunkProbability && jc < levelInfo.maxInitialJunks) {
					h.Junk = true;
					jc++;
				} else {
					// Colour values run from 1 to nColors because the upper bound passed to Range
					// is nColors+1; DoResuffle uses the same range.
					int col  = RandomManager.Instance.Range(1,levelInfo.nColors+1);
					h.Color = (crashHex.crashHexColor)col;
					int timerRoll  = RandomManager.Instance.Range(0,100);
					if (timerRoll < levelInfo.initialTimerProbability && tc < levelInfo.maxInitialTimers) {
						// The timer's start value is one more than the roll, so it is at least 1.
						h.Timer = RandomManager.Instance.Range(0,levelInfo.maxTimerCount)+1;
						tc++;
					} else {
						int broomRoll = RandomManager.Instance.Range(0,100);
						if (broomRoll < levelInfo.initialBroomsProbability && bc < levelInfo.maxInitialBrooms) {
							h.Broomed = 5;
							++levelMetrics.PowerupsCreated[0];
							bc++;
						} else {
							int colorizerRoll  = RandomManager.Instance.Range(0,100);
							if (colorizerRoll < levelInfo.initialColorizersProbability && cc < levelInfo.maxInitialColorizers) {
								h.Colorized = 5 ;
								++levelMetrics.PowerupsCreated[1];
								cc++;
							}
						}
					}
				}
			} else if (!h.Active) {
				int col  = RandomManager.Instance.Range(1,levelInfo.nColors+1);
				h.Color = (crashHex.crashHexColor)col;
			}
		}

	}


	public void Update () {
		HandleInput ();
	}


	/// <summary>
	/// True from a press accepted in an input state until its release, so move and up events
	/// without an accepted press are ignored.
	/// </summary>
	private bool isDown;
	/// <summary>
	/// Handles the input.
	/// </summary>
	private void HandleInput(){
		// Input is read only outside the Animating, FailMovements and Success states. Mouse
		// positions are converted from screen to world space before the hex lookup.
		if (levelStatus != LevelStatus.levelStatusAnimating && levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (Input.GetMouseButtonDown (0)&&!isDown) {
				isDown = true;
				onTouchDown (Camera.main.ScreenToWorldPoint(Input.mousePosition),Input.mousePosition);
			}
			if(Input.GetMouseButton(0) && isDown){
				onTouchMove(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			}
			if (Input.GetMouseButtonUp (0) && isDown) {
				onTouchUp (Camera.main.ScreenToWorldPoint(Input.mousePosition));
				isDown = false;
			}

		}
	}


	/// <summary>
	/// Starts a gesture; with a popup open the tap is ignored. A new hex is looked up only if no
	/// chain is in progress, or in DragonPeak mode, where taps accumulate. The world point goes
	/// through Pixel2Hex, rounding and offset coordinates to find the hex, and a disabled hex
	/// counts as a miss. A playable hex either starts a chain or receives the active powerup; a
	/// non-playable one gets the zong effect.
	/// </summary>
	private void onTouchDown(Vector3 touch,Vector3 originalMouse){
		if (levelStatus != LevelStatus.levelStatusAnimating && levelStatus != LevelStatus.levelStatusSuccess && levelStatus != LevelStatus.levelStatusFailMovements) {
			NavigationController nc = popupCanvas.GetComponent<NavigationController>();
			if (!nc.isEmpty ()) {
				return;
			}
			Vector2 touchPos = new Vector2 (touch.x, touch.y);

				if ( selectedHexes.Count == 0 || levelStatus == LevelStatus.levelStatusDragonPeak) {
					FractionalHex p = map.Layout.Pixel2Hex (touchPos);
					Hex hh = p.round ();
					OffsetCoordinates pc = hh.offsetCoordinates ();
					Debug.Log ("Q:" + hh.q + "  R:" + hh.r + "  S:" + hh.s + "   Col:" + pc.col + "  Row:" + pc.row);
					currentHex = (crashHex)map.hexFromOffset (pc.col, pc.row);
                    lastHex = currentHex;
					if (currentHex != null && !currentHex.Enabled) {
						Debug.Log ("Color: " + currentHex.Color + "   State: " + currentHex.State + "  Enabled: " + currentHex.Enabled + "   Junk: " + currentHex.Junk + "   Rock: " + currentHex.Rock + "   Timer: " + currentHex.Timer + "    Frozen: " + currentHex.Frozen +"     Broomed: "+currentHex.Broomed+"   Active: "+currentHex.Active);
						currentHex = null;
					}
					if (currentHex != null) {
						Debug.Log ("Color: " + currentHex.Color + "   State: " + currentHex.State + "  Enabled: " + currentHex.Enabled + "   Junk: " + currentHex.Junk + "   Rock: " + currentHex.Rock + "   Timer: " + currentHex.Timer + "    Frozen: " + currentHex.Frozen +"     Broomed: "+currentHex.Broomed+"   Active: "+currentHex.Active);
						if (currentHex.isPlayable) {


							switch (levelStatus) {
							case LevelStatus.levelStatusBrooming:
								{
									selectedHexes.Add (currentHex);
									HistoryManager.Instance.AddTntMove (currentHex);
									GameObject ba = Instantiate (broomAppliedPrefab);
									ba.transform.SetParent (currentHex.colorContainerNode.transform, false);
									MakeRemoval ();
									UserManager.Instance.IncreaseCounter ("cntr_tnts",false);
                                    ++levelMetrics.PowerupsUsed [0];
									btn_brooms.GetComponent<powerupsButton> ().setCount (levelMetrics.CurrentPowerUps (0));
									// MakeRemoval ran while the status was still Brooming and
									// has set it to Animating; false keeps that instead of
									// going back to Active.
									StopBrooming (false);
								}
								break;
							// The tap is ignored when the screen position lies inside the
							// palette's rectangle, so picking a colour does not also paint the hex
							// underneath. GetWorldCorners puts bottom-left at index 0 and
							// top-right at 2. Otherwise the hex takes colorizerColor and the mode
							// ends without any removal.
							case LevelStatus.levelStatusColorizing:
								{
									Vector3[] worldCorners = new Vector3[4];
									colorizers_holder.rectTransform.GetWorldCorners(worldCorners );
									if (Input.mousePosition.x >= worldCorners [0].x && Input.mousePosition.x <= worldCorners [2].x && Input.mousePosition.y >= worldCorners [0].y && Input.mousePosition.y <= worldCorners [2].y) {

									} else {
										GameObject ba = Instantiate (colorizerAppliedPrefab);
										ba.transform.SetParent (currentHex.colorContainerNode.transform, false);

										currentHex.Color = colorizerColor;
										HistoryManager.Instance.AddColorizerMove (currentHex, colorizerColor);
										UserManager.Instance.IncreaseCounter ("cntr_colorizers",false);
                                        ++levelMetrics.PowerupsUsed [1];
										btn_buckets.GetComponent<powerupsButton> ().setCount (levelMetrics.CurrentPowerUps (1));
										StopColorizer ();
									}
								}
								break;
							case LevelStatus.levelStatusChoozingColorizer:
								break;
							// The dragon power taps share a pattern: the tapped hex is selected,
							// MakeRemoval runs under the current status so its matching branch
							// sweeps the area, and one power of that index is removed. Bomb is
							// power 0, X is 1, Gem is 2, Line is 3 and Peak is 4.
							case LevelStatus.levelStatusDragonBomb:
								{
									selectedHexes.Add (currentHex);
									currentHex.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
									MakeRemoval ();
									UserManager.Instance.IncreaseCounter ("cntr_dp",false);
									DragonPowersManager.Instance.RemovePower (0);
                                    AnalyticsEvent.ItemSpent(AcquisitionType.Soft, "ingame", 1, "DP0", "DP", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
                                    FacebookAnalyticsManager.LogDPSpent("DP0", (GameManager.Instance.CurrentLevelIndex + 1).ToString(), 1);
									HistoryManager.Instance.AddDragonBombMove (currentHex);
                                    ++levelMetrics.DragonPowersUsed [0];
									btn_dragon1.GetComponent<powerupsButton> ().setCount (DragonPowersManager.Instance.CurrentPower(0));
									StopBombing (false);
									Instantiate (DragonBombParticles, currentHex.colorContainerNode.transform);
									GameObject ba = Instantiate (broomAppliedPrefab);
									ba.transform.SetParent (currentHex.colorContainerNode.transform, false);
								}
								break;
							case LevelStatus.levelStatusDragonX:
								{
									selectedHexes.Add (currentHex);
									currentHex.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
									HistoryManager.Instance.AddDragonXMove (currentHex);
                                    ++levelMetrics.DragonPowersUsed [1];
									UserManager.Instance.IncreaseCounter ("cntr_dp",false);
									MakeRemoval ();
                                    AnalyticsEvent.ItemSpent(AcquisitionType.Soft, "ingame", 1, "DP1", "DP", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
                                    FacebookAnalyticsManager.LogDPSpent("DP1", (GameManager.Instance.CurrentLevelIndex + 1).ToString(), 1);
                                    DragonPowersManager.Instance.RemovePower (1);
									btn_dragon2.GetComponent<powerupsButton> ().setCount (DragonPowersManager.Instance.CurrentPower(1));
									StopDragonX (false);
									Instantiate (DragonXParticles, currentHex.colorContainerNode.transform);
									GameObject ba = Instantiate (broomAppliedPrefab);
									ba.transform.SetParent (currentHex.colorContainerNode.transform, false);
								}
								break;
							case LevelStatus.levelStatusDragonLine:
								{
									selectedHexes.Add (currentHex);
									currentHex.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
									HistoryManager.Instance.AddDragonLineMove (currentHex);
                                    ++levelMetrics.DragonPowersUsed [3];
									UserManager.Instance.IncreaseCounter ("cntr_dp",false);
									MakeRemoval ();
                                    AnalyticsEvent.ItemSpent(AcquisitionType.Soft, "ingame", 1, "DP3", "DP", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
                                    FacebookAnalyticsManager.LogDPSpent("DP3", (GameManager.Instance.CurrentLevelIndex + 1).ToString(), 1);
                                    DragonPowersManager.Instance.RemovePower (3);
									btn_dragon4.GetComponent<powerupsButton> ().setCount (DragonPowersManager.Instance.CurrentPower(3));
									StopDragonLine (false);
									Instantiate (DragonLineParticles, currentHex.colorContainerNode.transform);
									GameObject ba = Instantiate (broomAppliedPrefab);
									ba.transform.SetParent (currentHex.colorContainerNode.transform, false);
								}
								break;
							case LevelStatus.levelStatusDragonGem:
								{
									selectedHexes.Add (currentHex);
								
									HistoryManager.Instance.AddDragonGemMove (currentHex);
									currentHex.removeReason = crashHex.removeHexReason.removeReasonDragonDiamond;
                                    ++levelMetrics.DragonPowersUsed [2];
									UserManager.Instance.IncreaseCounter ("cntr_dp",false);
									MakeRemoval ();
									DragonPowersManager.Instance.RemovePower (2);
                                    AnalyticsEvent.ItemSpent(AcquisitionType.Soft, "ingame", 1, "DP2", "DP", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
                                    FacebookAnalyticsManager.LogDPSpent("DP2", (GameManager.Instance.CurrentLevelIndex + 1).ToString(), 1);
                                    btn_dragon3.GetComponent<powerupsButton> ().setCount (DragonPowersManager.Instance.CurrentPower(2));
									StopDragonDiamond (false);
									GameObject ba = Instantiate (broomAppliedPrefab);
									ba.transform.SetParent (currentHex.colorContainerNode.transform, false);
								}
								break;
							// Each tap toggles a hex in or out of the selection, and the fifth
							// selected hex fires the removal of all five. Tapping A, then B, then
							// A again leaves 1/5.
							case LevelStatus.levelStatusDragonPeak:
								{
									if (!selectedHexes.Contains (currentHex)) {
										currentHex.Selected = true ;
										selectedHexes.Add (currentHex);
									} else {
										selectedHexes.Remove (currentHex);
										currentHex.Selected = false;
									}
									x5_label.text = selectedHexes.Count + "/5";
									if (selectedHexes.Count == 5) {
                                        AnalyticsEvent.ItemSpent(AcquisitionType.Soft, "ingame", 1, "DP4", "DP", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
                                        FacebookAnalyticsManager.LogDPSpent("DP4", (GameManager.Instance.CurrentLevelIndex + 1).ToString(), 1);
                                        ++levelMetrics.DragonPowersUsed [4];
										UserManager.Instance.IncreaseCounter ("cntr_dp",false);	
										HistoryManager.Instance.AddDragonPickMove (selectedHexes);
										MakeRemoval ();
										DragonPowersManager.Instance.RemovePower (4);
										btn_dragon5.GetComponent<powerupsButton> ().setCount (DragonPowersManager.Instance.CurrentPower(4));
										StopDragonPeak (false);
									}
								}
								break;
							// In Active status the tapped hex starts a new chain, and its colour
							// becomes the chain colour.
							default:
								{
									SoundEffectsManager.Instance.PlayEffect (selectClips [0]);
									currentHex.Selected = true ;
									theColor = currentHex.Color;
									selectedHexes.Add (currentHex);

								}
								break;
							}
						} else {
							GameObject zg = Instantiate (zong);
							zg.transform.SetParent(currentHex.ShapeNode.transform,false);
						}
					}

					// The connections widget shows the current chain length.
					if (selectedHexes.Count > 0) {
						connectionsWidget.GetComponent<connectionsWidgetController> ().setProgress (selectedHexes.Count);
					}

				}
		}
	}


	/// <summary>
	/// Extends or shortens the chain while dragging in Active status. A link needs a wall check in
	/// both directions and a matching colour, where All on either side counts as a match. Dragging
	/// back onto the second-to-last hex pops the last one, and dragging onto an unselected
	/// neighbour at distance 1 appends it.
	/// </summary>
	private void onTouchMove(Vector3 touch){
		Vector2 touchPos = new Vector2 (touch.x, touch.y);
		if (currentHex != null && levelStatus == LevelStatus.levelStatusActive) {
			FractionalHex p = map.Layout.Pixel2Hex (touchPos);
			Hex hh = p.round ();
			OffsetCoordinates pc = hh.offsetCoordinates ();

			crashHex target = (crashHex)map.hexFromOffset (pc.col, pc.row);
			if (target != null) {
				if (target == currentHex) {
					return;
				}
				if (target.isPlayable) {
					
					bool canMakeLink = map.WallCheck (currentHex, target) && map.WallCheck (target, currentHex);
					if (canMakeLink) {
						if (target.Color == theColor || target.Color == crashHex.crashHexColor.crashHexColorAll || theColor == crashHex.crashHexColor.crashHexColorAll) {
							if (target.Selected) {
								int lindex = selectedHexes.IndexOf (target);
								// Only a one-step backtrack is allowed; touching an older chain
								// hex does nothing. The loop pops down to lindex+1 entries,
								// clearing each popped hex's link line and killing its tween.
								if (lindex == selectedHexes.Count - 2) {
									while (selectedHexes.Count > lindex+1) {
										crashHex sh = selectedHexes [selectedHexes.Count-1];
										sh.Selected = false;
										LineRenderer lr = sh.JoinNode.GetComponent<LineRenderer> ();
										lr.SetPosition (0, new Vector3 (0, 0, 0));
										lr.SetPosition (1, new Vector3 (0, 0, 0));
										Transform t  = lr.gameObject.transform.GetChild (0);
										DG.Tweening.ShortcutExtensions.DOKill (t);
										t.localScale = new Vector3 (0, 0, 0);
										selectedHexes.RemoveAt (selectedHexes.Count-1);
									}
									currentHex = target;
									theColor = target.Color;
									// After backing up onto a wildcard, the chain colour comes
									// from the first non-wildcard hex still in the chain, or stays
									// All if there is none.
									if (theColor == crashHex.crashHexColor.crashHexColorAll) {
										foreach (crashHex h in selectedHexes) {
											if (h.Color != crashHex.crashHexColor.crashHexColorAll) {
												theColor = h.Color;
												break;
											}
										}
									}
									int ic = (selectedHexes.Count >= 20 ? 19 : selectedHexes.Count - 1);
									SoundEffectsManager.Instance.PlayEffect (selectClips [ic]);
								}
							} else {
								int d = target.distance (currentHex);
								if (d == 1) {
									target.Selected = true ;
									selectedHexes.Add (target);
									currentHex = target;
									// A chain that began on wildcards takes the colour of the
									// first real-coloured hex added.
									if (theColor == crashHex.crashHexColor.crashHexColorAll) {
										theColor = target.Color;
									}
									// The link line is drawn on the new head's JoinNode from the
									// head back to the previous hex, and its child marker loops
									// from the previous hex to the head.
									crashHex prev = selectedHexes [selectedHexes.Count - 2];
									LineRenderer lr = currentHex.JoinNode.GetComponent<LineRenderer> ();
									lr.SetPosition (0, currentHex.ShapeNode.transform.position);
									lr.SetPosition (1, prev.ShapeNode.transform.position);
									int currentColorIndex = currentHex.Color != crashHex.crashHexColor.crashHexColorAll ? (int)currentHex.Color : 0;
									int prevColorIndex = (prev.Color != crashHex.crashHexColor.crashHexColorAll ? (int)prev.Color : 0);
									lr.startColor = colors [currentColorIndex];
									lr.endColor = colors [prevColorIndex];
									Transform t = lr.gameObject.transform.GetChild (0);
									t.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
									t.position = prev.ShapeNode.transform.position;
									DG.Tweening.ShortcutExtensions.DOMove (t, currentHex.ShapeNode.transform.position, 0.5f).SetLoops(-1,LoopType.Restart);
									DG.Tweening.ShortcutExtensions.DOScale (t,  0.5f,0.25f).SetLoops(-1,LoopType.Yoyo);
									// The sound index is count-1, capped at 19: a 3-hex chain
									// plays clip 2 and a 25-hex chain plays clip 19.
									int ic = (selectedHexes.Count >= 20 ? 19 : selectedHexes.Count - 1);
									SoundEffectsManager.Instance.PlayEffect (selectClips [ic]);
								} else if (target != lastHex) {
									lastHex = target;
								}
							}
							lastHex = target;
						} else if (target != lastHex) {
							lastHex = target;
						}

					} else {
						if (target != lastHex) {
							lastHex = target;
						}
					}
					if (selectedHexes.Count > 0) {
						connectionsWidget.GetComponent<connectionsWidgetController> ().setProgress (selectedHexes.Count);
					}

					} else {
					if (target != lastHex) {
						lastHex = target;
					}
				}
			}
		}

	}

	/// <summary>
	/// Ends a drag. It clears all link visuals, then in Active status commits the chain if it is
	/// long enough, or deselects it otherwise. The minimum length is 3 or the largest Required of
	/// any chain hex, so a 4-hex chain containing a hex with Required 5 fails.
	/// </summary>
	private void onTouchUp(Vector3 touch){
        connectionsWidget.GetComponent<connectionsWidgetController>().setProgress(0);

        foreach (crashHex sh in selectedHexes) {
			LineRenderer lr = sh.JoinNode.GetComponent<LineRenderer> ();
			lr.SetPosition (0, new Vector3 (0, 0, 0));
			lr.SetPosition (1, new Vector3 (0, 0, 0));
			Transform t  = lr.gameObject.transform.GetChild (0);
			DG.Tweening.ShortcutExtensions.DOKill (t);
			t.localScale = new Vector3 (0, 0, 0);
		}
		if (currentHex != null && levelStatus == LevelStatus.levelStatusActive) {
			int required = 3;
			foreach (crashHex h in selectedHexes) {
				if (h.Required > required) {
					required = h.Required;
				}
			}
			if (selectedHexes.Count >= required ) {
				HistoryManager.Instance.AddNormalMove (selectedHexes);
				foreach (crashHex h in selectedHexes) {
					h.removeReason = crashHex.removeHexReason.removeReasonMain;
				}
				// Metrics are indexed by colour value minus one, so colour 1 goes to slot 0.
				levelMetrics.BuddiesCollected [(int)theColor - 1] += selectedHexes.Count;
				levelMetrics.ChainsNumber [(int)theColor - 1] += 1;
				levelMetrics.AddChainOfLength (selectedHexes.Count);
				MakeRemoval ();

			} else {
				foreach (crashHex h in selectedHexes) {
					h.Selected = false;
				}
				selectedHexes.Clear ();
				currentHex = null;
			}
			// Reset only after MakeRemoval, which reads theColor when a gem in the chain fires its
			// colour sweep.
			theColor = crashHex.crashHexColor.crashHexColorUndefined;
		}
	}



	/// <summary>
	/// Scores the move, collects every affected hex into toRemove and hands off to AfterMovement.
	/// levelStatus decides how hard hexes are hit: one layer in Active and Brooming, all layers
	/// otherwise. It also decides which powerup sweep is added, while selectedHexes and currentHex
	/// decide where. The method ends by setting Animating.
	/// </summary>
	private void MakeRemoval(){
		toRemove.Clear ();
		// Chain hexes that still have depth score a growing series of 200, 500, 900, 1400, because
		// the step starts at 300 and grows by 100 each time. Hexes without depth score 200 if any
		// chain hex had depth, else 100. For example, three deep hexes and one bare one give
		// 200+500+900+200 = 1800.
		int score = 200;
		int inscore = 0;
		int inc = 300;
		int inc1 = 100;
		bool hasDepth = false;
		// hasDepth becomes true when any chain hex has depth left; the loop stops at the first
		// such hex.
		foreach (crashHex h in selectedHexes) {
			h.DepthDecreasal = 0;
			if (h.Depth > 0) {
				hasDepth = true;
				break;
			}
		}
		if (PlayerPrefs.GetInt ("tutorial2") == 0) {
			if (hasDepth && GameManager.Instance.CurrentLevelIndex==0) {
				PlayerPrefs.SetInt ("tutorial2", 1);
				tuttorials2Show.Add ("floors");
			}
		}


		foreach (crashHex h in selectedHexes) {			
			if (h.Depth > 0) {
				h.PointsValue = score;
				score += inc;
				inc += inc1;
			}else{
				h.PointsValue = hasDepth ? 200 : 100;
			}
			inscore += h.PointsValue;
			// PointsValue was set from depth before DecreaseDepth runs, so the score reflects the
			// hex as it was when it was linked.
			if (levelStatus == LevelStatus.levelStatusActive || levelStatus == LevelStatus.levelStatusBrooming) { 
				h.DecreaseDepth ();
			} else {
				h.DecreaseDepthCompletelly ();
			}
            
        }
		if (levelStatus == LevelStatus.levelStatusDragonPeak) {
			foreach (crashHex h in selectedHexes) {
				h.removeReason = crashHex.removeHexReason.removeReasonPeak5;
			}
		}
		// Each removed chain hex damages its six neighbours: adjacent junk loses a layer and
		// scores 100, and adjacent rocks and frozen hexes are added for removal. Neighbours
		// already in toRemove are skipped.
		foreach (crashHex h in selectedHexes) {
            
            toRemove.Add (h);
            for (int i = 0; i < 6; i++) {
				Hex nh = h.neighbor (i);
				crashHex nnh = (crashHex)map.hexFromQandR (nh.q, nh.r);
				if(nnh != null && !toRemove.Contains(nnh)){
					if (nnh.Junk ) {
						nnh.DecreaseDepth ();
						nnh.removeReason = crashHex.removeHexReason.removeReasonJunk;
						nnh.PointsValue = 100;
						inscore += nnh.PointsValue;
						toRemove.Add (nnh);
					}
					if ( nnh.Rock > 0 ) {
						toRemove.Add (nnh);
						nnh.removeReason = crashHex.removeHexReason.removeReasonRock;
					}
					if (nnh.Frozen) {
						toRemove.Add (nnh);
						nnh.removeReason = crashHex.removeHexReason.removeReasonFrozen;
					}
				}
			}
		}
		if (selectedHexes.Count >= 8) {
			UserManager.Instance.IncreaseCounter ("cntr_long_chain",false);
		}
		// Powerup sweeps. The bomb takes the tapped hex's neighbours. DragonX walks outward from
		// currentHex in directions 0, 1, 3 and 4, and DragonLine in 2 and 5, until RealNeighbor
		// returns null. DragonGem takes every playable hex of the tapped hex's colour. Only
		// enabled, active hexes are hit in the directional sweeps, and hit hexes also fire any
		// dynamite they carry.
		switch (levelStatus) {
		case LevelStatus.levelStatusDragonBomb:
			{
				List <Hex> ns = map.neighbours (currentHex);
				foreach (Hex hs in ns) {
					crashHex h = (crashHex)hs;
					if (h.Enabled && h.Active) {
						h.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
						toRemove.Add (h);
						h.DecreaseDepthCompletelly ();
						h.PointsValue = h.Depth *200;
						inscore += h.PointsValue;
						ManageDiamond (h);
						ManageDynamite (h);

					}
				}
			}
			break;
		case LevelStatus.levelStatusDragonX:
			{
				int[] dirs = {0, 1, 3, 4};
				for (int j = 0; j < dirs.Length; j++) {
					crashHex h = (crashHex)map.RealNeighbor (currentHex, dirs [j]);
					while (h != null) {
						if (h.Enabled && h.Active) {
							toRemove.Add (h);
							h.DecreaseDepthCompletelly ();
							h.PointsValue = h.Depth *200;
							inscore += h.PointsValue;
							h.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
							ManageDiamond (h);
							ManageDynamite (h);
						}
						h = (crashHex)map.RealNeighbor (h, dirs [j]);
					}
				}
				break;
			}
		case LevelStatus.levelStatusDragonLine:
			{
				int[] dirs = {2, 5};
				for (int j = 0; j < dirs.Length; j++) {
					crashHex h = (crashHex)map.RealNeighbor (currentHex, dirs [j]);
					while (h != null) {
						if (h.Enabled && h.Active) {
							toRemove.Add (h);
							h.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
							h.DecreaseDepthCompletelly ();
							h.PointsValue = h.Depth *200;
							inscore += h.PointsValue;
							ManageDiamond (h);
							ManageDynamite (h);
						}
						h = (crashHex)map.RealNeighbor (h, dirs [j]);
					}
				}
				break;
			}
		case LevelStatus.levelStatusDragonGem:
			{
				foreach (crashHex h in map.Hexes.Values) {
					if (h.isPlayable && h.Color == selectedHexes[0].Color) {
						h.DecreaseDepthCompletelly ();
						if (!toRemove.Contains (h)) {
							toRemove.Add (h);
							h.PointsValue = h.Depth *200;
							inscore += h.PointsValue;
							h.removeReason = crashHex.removeHexReason.removeReasonDragonDiamond;
							ManageDynamite (h);
						}
					}
				}
			}
			break;
        }
        juelActivated = false;
		// Gems and then dynamite on the chain hexes fire after all the other sweeps.
		foreach (crashHex h in selectedHexes) {
			ManageDiamond (h);
		}
		foreach (crashHex h in selectedHexes) {
			ManageDynamite (h);
		}
        
		// Blocks input until AfterHexesMoved or a later step sets a new status.
		levelStatus = LevelStatus.levelStatusAnimating;
		AfterMovement (inscore, hasDepth);

	}

	/// <summary>
	/// A gem hex loses a layer and is marked as a gem removal. The first gem to fire in a move also
	/// takes one layer off every playable hex of theColor. Those it newly adds to toRemove score
	/// 100 if that empties them, or 200 otherwise, and fire their dynamite.
	/// </summary>
	private void ManageDiamond(crashHex h){

		if (h.Juel) {
			++levelMetrics.ExplodersUsed [1];
			UserManager.Instance.IncreaseCounter ("cntr_gems",false);
			h.DecreaseDepth ();

			h.removeReason = crashHex.removeHexReason.removeReasonDiamond;
			if (!juelActivated) {
				juelActivated = true;
				foreach (crashHex ax in map.Hexes.Values) {
					if (ax.isPlayable && ax.Color == theColor) {
						ax.DecreaseDepth ();
						if (!toRemove.Contains (ax)) {
							toRemove.Add (ax);
							ax.PointsValue = ax.Depth <=0 ? 100 : 200;
							ax.removeReason = crashHex.removeHexReason.removeReasonDiamond;
							ManageDynamite (ax);
						} else {
							ax.removeReason = crashHex.removeHexReason.removeReasonDiamond;
						}
					}
				}

			}
		}
	}

	/// <summary>
	/// Dynamite stores a direction plus one, so 0 means none. The hex loses a layer, and every hex
	/// along that direction is hit until hexFromQandR returns null; disabled hexes are skipped, but
	/// the walk carries on past them. Newly reached hexes can fire their own gem or dynamite, and
	/// the toRemove check keeps a hex from firing twice. A hex already marked as a gem removal
	/// keeps that reason.
	/// </summary>
	private void ManageDynamite(crashHex h){
		if (h.Dynamite > 0) {
			++levelMetrics.ExplodersUsed [0];
			UserManager.Instance.IncreaseCounter ("cntr_dynamites",false);
			h.DecreaseDepth ();
			h.removeReason = crashHex.removeHexReason.removeReasonDynamite;
			Hex d = Hex.FromNormalizedDirection (h.Dynamite - 1);
			int q = h.q + d.q;
			int r = h.r + d.r;
			crashHex hex = (crashHex)map.hexFromQandR (q, r);
			while (hex != null) {
				q += d.q;
				r += d.r;
				if (hex.Enabled) {
					if (hex.canDecreaseHeight) {
						hex.DecreaseDepth ();
					}
					if (!toRemove.Contains (hex)) {
						toRemove.Add (hex);
						hex.PointsValue = hex.Depth <=0 ? 100 : 200;
						hex.removeReason = crashHex.removeHexReason.removeReasonDynamite;
						ManageDiamond (hex);
						ManageDynamite (hex);
					} else if(hex.removeReason != crashHex.removeHexReason.removeReasonDiamond){
						hex.removeReason = crashHex.removeHexReason.removeReasonDynamite;
					}
				}
				hex = (crashHex)map.hexFromQandR (q, r);

			}
		}

	}


	/// <summary>
	/// StartCoroutine by name needs the string to match the IEnumerator method name. Score and move
	/// count change now, but the labels update only after the removal animation.
	/// </summary>
	private void AfterMovement(int tscore,bool hasDepth){
        
        foreach (crashHex h in selectedHexes) {
			h.Selected = false;
		}
		StartCoroutine ("RemoveSelectedHexes");
		levelMetrics.CurrentScore += tscore;
		levelMetrics.CurrentMovements++;

	}

	/// <summary>
	/// Sum of the depths of enabled hexes, shown as the number left to clear; three enabled hexes
	/// of depth 2, 1 and 0 give 3.
	/// </summary>
	public int toClearLeft(){
		int ret = 0;
		foreach (crashHex h in map.Hexes.Values) {
			if (h.Enabled) {
				ret += h.Depth;
			}
		}
		return ret;
	}



	/// <summary>
	/// Moves shown are total minus used, floored at 0. The cleared delta is computed from the
	/// number still on the label, so the label must hold the previous toClearLeft. A change shows
	/// the animated delta and stars, and the moves-left widget punches after 0.3 s.
	/// </summary>
	private void UpdateGameLabels(int curentMoves, int totalMoves,int score,int toClear){
		int deltaMoves = totalMoves - curentMoves;
		if (deltaMoves < 0) {
			deltaMoves = 0;
		}
		int dif = System.Convert.ToInt32(lbl_toClear.text) - toClear;
		lbl_movements.text=(deltaMoves).ToString();
		lbl_score.text=score.ToString();
		lbl_toClear.text=(toClear).ToString();
		DG.Tweening.ShortcutExtensions.DOPunchScale (moves_widget.transform, new Vector3 (0.25f, 0.25f, 1), 0.8f,4,1);
        
        this.UpdateVolumes(toClear);

		if (dif != 0) {
			lbl_delta.text = (dif) + "";
			RectTransform rt = lbl_delta.GetComponent<RectTransform> ();
			RectTransform gst = tx_stars.GetComponent<RectTransform> ();
			tx_stars.gameObject.SetActive(true);
			gst.anchoredPosition = new Vector2 (0, 0);
			rt.transform.localScale = Vector3.zero;
			Sequence ins = DG.Tweening.DOTween.Sequence ();
			ins.Append (rt.DOScale (Vector3.one, 0.3f));
			ins.Join (gst.DOLocalMoveY (-200, 0.7f));
			ins.Append (rt.DOScale (Vector3.zero, 0.3f));
			ins.OnComplete (delegate() {
				tx_stars.gameObject.SetActive(false);
            });
            deltaPS.Play();
			Sequence ins1 = DG.Tweening.DOTween.Sequence ();
			ins1.AppendInterval (0.3f);
			ins1.Append (movesleftcomponent.transform.DOPunchScale (new Vector3 (0.25f, 0.25f, 1), 0.8f,4,1));
		}

	}


	/// <summary>
	/// Starts each hex's removal animation 0.1 s apart. It then queues the tnt and colorizer
	/// tutorials, once per PlayerPrefs flag, if a removed hex carried one. Finally it waits until
	/// no hex in toRemove is still animating, or until 1.5 s have passed, before running gravity.
	/// </summary>
	private IEnumerator RemoveSelectedHexes(){
        bool hastnt = false;
        bool hascolorizer = false;
        for(int i = 0 ;i< toRemove.Count;i++){
			crashHex h = toRemove [i];
			if (h.Broomed > 0) {
				hastnt = true;
			}
			if (h.Colorized > 0) {
				hascolorizer = true;
			}
			h.PlayBubleRemoveAnimation ();
			yield return new WaitForSeconds (0.1f);
		}
		if (PlayerPrefs.GetInt ("tntShown") == 0) {
			if (hastnt) {
				tuttorials2Show.Add ("tnt");
				PlayerPrefs.SetInt ("tntShown", 1);
			}
		}
		if (PlayerPrefs.GetInt ("colorizerShown") == 0) {
			if (hascolorizer) {
				tuttorials2Show.Add ("colorizer");
				PlayerPrefs.SetInt ("colorizerShown", 1);
			}
		}
		float t = Time.timeSinceLevelLoad;
		while (!hasRemovalFinished() && Time.timeSinceLevelLoad - t < 1.5f){
			yield return null;
		}
		afterRemoveColorAnimation ();
	}

	private bool hasRemovalFinished(){
		foreach (crashHex h in toRemove) {
			if (h.playsRemoveAnimation) {
				return false;
			}
		}
		return true;
	}


	/// <summary>
	/// Updates the labels and ticks down broom and colorizer states. Then, in Animating status, it
	/// lets colours fall into empty hexes, spawns new colours above them and schedules
	/// AfterHexesMoved for when the longest drop ends.
	/// </summary>
	public void afterRemoveColorAnimation(){
        
        
        UpdateGameLabels( levelMetrics.CurrentMovements,levelInfo.movements,levelMetrics.CurrentScore, toClearLeft());
		foreach (crashHex h in map.Hexes.Values) {
			if (h.Enabled) {
				if (h.State== crashHex.crashHexState.crashHexStateBroomed) {
					h.DecreazeBroom ();
				}
				if (h.State== crashHex.crashHexState.crashHexStateColorized) {
					h.DecreazeColorizer ();
				}

			}
		}
		currentHex = null;
		if (levelStatus == LevelStatus.levelStatusAnimating) {
			foreach (Hex h in map.Hexes.Values) {
				((crashHex)h).MoveRange = 0;
			}
			// First pass: each filled, enabled, rock-free hex slides its colour down through the
			// consecutive empty hexes below it, and MoveRange records the rows dropped. With nw 7
			// the columns run from -3 to 3, because C# integer division truncates -7/2 to -3.
			List<crashHex> toAnimate = new List<crashHex> ();
			// from center bottom to upper and left to right!!!
			int cl = -nw / 2;
			int ce = cl + nw;
			for (int i = -nh / 2; i <= nh / 2; i++) {
				for (int j = cl; j < ce; j++) {
					crashHex h = (crashHex)map.hexFromOffset (j, i);
					if (h != null && h.Rock == 0 && h.State != crashHex.crashHexState.crashHexStateNull && h.Enabled) {
						crashHex h1 = h;
						crashHex newHex = map.HexBelow (h1);
						while (hexIsEmpty (newHex)) {
							h1 = newHex;
							newHex = map.HexBelow (h1);
						}
						if (h1!= h) {
							OffsetCoordinates oc1 = h1.offsetCoordinates ();
							OffsetCoordinates oc = h.offsetCoordinates ();
							h1.MoveRange = oc.row - oc1.row;
							h1.MoveColorFromHex (h);
							toAnimate.Add (h1);
						}

					}

				}
			}
			// Second pass, per column: the first empty hex found ends that column's scan. Unless a
			// rock sits above it, it and every enabled hex above it in the column get a new
			// colour, which starts from a position offset by n+k in r. With nh 9 and an empty hex
			// at row 2, n = 4 - 2 + 1 = 3, so rows 2, 3 and 4 are refilled and fall 3 rows.
			for (int j = cl; j < ce; j++) {
				for (int i = -nh / 2; i <= nh / 2; i++) {
					crashHex h = (crashHex)map.hexFromOffset (j, i);
					if (h != null && h.State == crashHex.crashHexState.crashHexStateNull && h.Enabled) {
						if (!HasRockOnTop (h)) {
							int n = nh / 2 - i + 1;
							for (int k = 0; k < n; k++) {
								crashHex h1 = (crashHex)map.hexFromOffset (j, i + k);
								if (h1 != null) {
									if (h1.Enabled) {
										crashHex h2 = new crashHex (h.q, h.r + (n + k));
										Vector2 pixel = map.Layout.hex2Pixel (h2);
										h1.SetNewColor (pixel);
										h1.MoveRange = n;
										toAnimate.Add (h1);
									}
								}
							}
						}
						break;
					}
				}
			}
			// animate movements
			float maxDelay = 0;
			if (toAnimate.Count > 0) {
				foreach (crashHex h in toAnimate) {
					if (h.MoveRange > 0) {
						if (h.MoveRange > maxDelay) {
							maxDelay = (float)h.MoveRange;
						}
						Sequence ins = DG.Tweening.DOTween.Sequence ();
						// Falls 0.1 s per row to map.Size/2 below the shape, then moves up by
						// map.Size/2 in 0.1 s.
						ins.Append (h.ColorContainerNode.transform.DOMoveY (h.ShapeNode.transform.position.y - map.Size / 2, 0.1f * h.MoveRange)).SetEase (Ease.Linear);
						ins.Append (h.ColorContainerNode.transform.DOMoveY (map.Size / 2, 0.1f).SetRelative ().SetEase (Ease.OutFlash));					
					}
				}
			}
			// Waits for the longest drop: with a maximum MoveRange of 3, the call comes after 0.1
			// * 4 + 0.15 = 0.55 s.
			Invoke ("AfterHexesMoved" , 0.1f* (maxDelay+1f) + 0.15f);
		}
	}

	/// <summary>
	/// A hex counts as empty for falling only if it exists, has no rock and is in the Null state.
	/// </summary>
	private bool hexIsEmpty(crashHex h){
		if (h == null) {
			return false;
		}
		if (h.Rock > 0) {
			return false;
		}
		return h.State == crashHex.crashHexState.crashHexStateNull;

	}

	/// <summary>
	/// Walks upward from h. A rock above returns true, while a disabled hex or the board edge
	/// returns false, so a gap in the board shields the hexes below it from a rock.
	/// </summary>
	public bool HasRockOnTop(crashHex h){
		crashHex hh  = map.HexUp (h);
		while (hh != null) {
			if (!hh.Enabled) {
				return false;
			}
			if (hh.Rock > 0) {
				return true;
			}
			hh = map.HexUp (hh);
		}		
		return false;
	}

	/// <summary>
	/// Runs when the drop animation ends. Unless a reshuffle is pending, the board either goes on
	/// into PreparingToContinue or, with nothing left to clear, moves to Success. On Success it
	/// starts an AudioSource at the saved music volume and spawns the level-complete animation.
	/// PreparingToContinue reads selectedHexes before its first yield, so that part runs before the
	/// lists are cleared below. The send buttons' labels are reset so state and history can be sent
	/// again.
	/// </summary>
	private void AfterHexesMoved(){
		if (reshuffling) {
			reshuffling = false;
			if (!checkHasMoves ()) {
				OnNoMoves ();
			}
			levelStatus = LevelStatus.levelStatusActive;
		} else if (!checkLevelOver ()) {
			StartCoroutine ("PreparingToContinue");
		} else {
			levelStatus = LevelStatus.levelStatusSuccess;
            GameManager.Instance.levelMetrics = levelMetrics;
			StopMainAudio();
			AudioSource src = this.gameObject.GetComponent<AudioSource> ();
			src.volume = PlayerPrefs.GetFloat ("musicVol", 0.5f);
			src.Play ();
			Instantiate(levelCompleteAnimator, this.gameObject.transform);
		}
		selectedHexes.Clear ();
		toRemove.Clear ();
		if (btn_send_state!=null){
			btn_send_state.GetComponentInChildren<Text> ().text = "SEND STATE";
		}
		if (btn_send_history!=null){
			btn_send_history.GetComponentInChildren<Text> ().text = "SEND HISTORY";
		}
	}

	/// <summary>
	/// Called when a rock is destroyed. If no rock remains above h, the hexes below it down to the
	/// next rock become active, empty and uncoloured, so the next gravity pass refills them.
	/// Otherwise h stays inactive.
	/// </summary>
	public void RockDestroyed(crashHex h){
		if (!HasRockOnTop (h)) {
			crashHex hb = map.HexBelow (h);
			while (hb != null) {
				if (hb.Rock > 0) {
					break;
				}
				hb.Active = true;
				hb.State = crashHex.crashHexState.crashHexStateNull;
				hb.Color = crashHex.crashHexColor.crashHexColorUndefined;
				hb = map.HexBelow (hb);
			}
		} else {
			h.Active = false;
		}
	}

	/// <summary>
	/// Steps after a move, in order: a long chain leaves a special on its first hex, spinners
	/// rotate, timers tick or explode, and then the move limit and move availability are checked. A
	/// chain of 8 or more makes a gem, while 6 or 7 makes dynamite pointing from the first hex
	/// towards the second, unless that hex is already a gem. Nothing is created if a rock sits
	/// above the first hex.
	/// </summary>
	private IEnumerator PreparingToContinue(){
		crashHex special = null;
		if (!HasRockOnTop (selectedHexes [0])) {
			if (selectedHexes.Count >= 8) {
				selectedHexes [0].Juel = true;
				special = selectedHexes [0];
                ++levelMetrics.ExplodersCreated [1];
				if (PlayerPrefs.GetInt ("firstdiamondShown") == 0) {
					tuttorials2Show.Add ("firstDiamond");
					PlayerPrefs.SetInt ("firstdiamondShown", 1);
				
				}
			} else if (selectedHexes.Count >= 6) {
				// Dynamite stores the normalized direction plus one, since 0 means no dynamite.
				Hex rd = selectedHexes [1].substract (selectedHexes [0]);
				int t = rd.NormalizedDirection ();
				if (!selectedHexes [0].Juel) {
					selectedHexes [0].Dynamite = t +1;
					special = selectedHexes [0];
                    ++levelMetrics.ExplodersCreated [0];
				}
			}
			if (special != null) {
				special.ClearDropingFeatures ();
				Instantiate (powerupsEntryPrefab, special.colorContainerNode.transform, false);
				yield return new WaitForSeconds (0.6f);
			}

		}
		// Each spinner list rotates its contents one step: every hex takes the characteristics of
		// the one before it, and the first takes those of the last. The last one's characteristics
		// are saved in a spare crashHex before they are overwritten. Colour nodes are first placed
		// at the previous hex's position, then tweened home over 0.2 s so the rotation can be
		// seen.
		foreach (List<string> currlst in levelInfo.Spinners) {
			crashHex lstc = (crashHex)map.Hexes [currlst [0]];//first is destination
			crashHex last = (crashHex)map.Hexes [currlst [currlst.Count - 1]];
			crashHex first = new crashHex (last.q, last.r);
			first.CopyCharacteristics (last);
			Vector3 pos = last.ColorContainerNode.transform.position;
			for (int i = currlst.Count - 1; i > 0; i--) {
				crashHex h = (crashHex)map.Hexes [currlst [i]];
				crashHex h1 = (crashHex)map.Hexes [currlst [i-1]];
				h.CopyCharacteristics (h1);
				h.RecalculateState ();
				h.colorContainerNode.transform.position = new Vector3(h1.ColorContainerNode.transform.position.x,h1.ColorContainerNode.transform.position.y,h1.ColorContainerNode.transform.position.z);

			}
			lstc.CopyCharacteristics (first);
			lstc.RecalculateState ();
			lstc.colorContainerNode.transform.position = pos;
		}
		foreach (List<string> currlst in levelInfo.Spinners) {
			foreach (string s in currlst) {
				crashHex h1 = (crashHex)map.Hexes [s];
				DG.Tweening.ShortcutExtensions.DOMove (h1.ColorContainerNode.transform, h1.ShapeNode.transform.position, 0.2f);
				h1.RotateSpinner ();
			}
		}
		if (levelInfo.Spinners.Count > 0) {
			SoundEffectsManager.Instance.PlayEffect (effectsClips [6]);
			yield return new WaitForSeconds (0.5f);
		}

		// An active timer hex counts down one per move and explodes on the move after it reaches
		// 0, so a timer of 2 explodes on the third move. It picks up to two distinct hexes that
		// canBecomeFrozen; a pick is dropped when its ten retries run out.
		foreach (crashHex h in map.Hexes.Values) {
			if (h.Enabled && h.State == crashHex.crashHexState.crashHexStateTimer && h.Active) {
				if (h.Timer > 0) {
					h.Timer--;
				}  else if (h.Timer == 0) {
					List<crashHex> ll = new List<crashHex> (3);
					for (int i = 0; i < 2; i++) {
						crashHex hz = (crashHex)map.getRandomHex ();
						int mc = 0;
						while ((!hz.canBecomeFrozen || ll.Contains (hz)) && mc < 10) {
							hz = (crashHex)map.getRandomHex ();
							mc++;
						}
						if (mc < 10) {
							ll.Add (hz);
						}
					}
					((timerController)h.currentStateHandler).Explode (ll);
				}
			}
		}

		// DepthDecreasal is cleared on every hex once the move is fully resolved.
		foreach (crashHex h in map.Hexes.Values) {
			h.DepthDecreasal = 0;
		}
		// Running out of moves ends the level as failed. Otherwise a board with no chain triggers
		// the no-moves reshuffle, and a playable board gets a sanity check half a second later.
		if (levelMetrics.CurrentMovements >= GameManager.Instance.CurrentLevelInfo.movements) {
			
			levelStatus = LevelStatus.levelStatusFailMovements;
			OnGameOver ();
		} else {
			if (!checkHasMoves ()) {
				OnNoMoves ();
			} else {
				Invoke ("SanityCheck", 0.5f);
			}
			levelStatus = LevelStatus.levelStatusActive;
            ShowTutorial();

        }
       
        yield return null;
	}


	/// <summary>
	/// Asks every hex to check its own state.
	/// </summary>
	public void SanityCheck(){
		foreach (crashHex h in map.Hexes.Values) {
			h.SanityCheck();
		}
	}


	public void onInitialLevelCompleteAnimationFinished(){
		StartCoroutine ("LevelCompleteEarnMovements");
	}

	/// <summary>
	/// Turns leftover moves into score: each one adds 300, flies an effect onto a random playable
	/// hex and lowers the move label. The count is capped by the number of playable hexes, so 7
	/// moves left with 5 playable hexes give 5 awards and the label stops at 2. The hexes are then
	/// killed with i%3 and the same score, the board fades out and the complete popup opens.
	/// </summary>
	private IEnumerator LevelCompleteEarnMovements(){
		int mscore = 300;
		int n = levelInfo.movements - levelMetrics.CurrentMovements;
		List<crashHex> hexes = map.randomizedPlayableHexes ();
		int mx = n;
		if (hexes.Count < n)
			mx = hexes.Count;
		List<GameObject> papers = new List<GameObject> ();
		for (int i = 0; i < mx; i++) {
			n--;
			levelMetrics.CurrentScore += mscore;
			lbl_score.text = levelMetrics.CurrentScore + "";
			GameObject xrt = Instantiate (xarti, hexesRoot.transform);
			papers.Add (xrt);
			xrt.transform.position = new Vector3 (0, 12, 0);
			xrt.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
			xrt.GetComponent<SpriteRenderer> ().sortingOrder = 1;
			DG.Tweening.ShortcutExtensions.DOMove (xrt.transform, hexes [i].ShapeNode.transform.position, 0.3f);
			lbl_movements.text = n + "";
			yield return new WaitForSeconds (0.05f);
		}
		yield return new WaitForSeconds (0.3f);
			for(int i = 0; i <mx;i++){
				Destroy(papers[i]);
				hexes [i].Kill(i%3,mscore);
				yield return new WaitForSeconds (0.15f);
		}
		yield return new WaitForSeconds (1.2f);
		RenderUtilities.TweenAlpha (hexesRoot, 0, 0.3f);
		ShowLevelCompletePopup ();

	}



	private void ShowLevelCompletePopup(){
		NavigationController nc = popupCanvas.GetComponent<NavigationController> ();
		GameObject pn = Instantiate(levelCompletePrefab);
		levelCompleteController c = pn.GetComponent<levelCompleteController> ();
		c.gameController = this;
		nc.Push (pn);
	}

	/// <summary>
	/// Blocks input and plays the no-moves animation, whose end is handled by
	/// onNoMovesAnimationFinished.
	/// </summary>
	private void OnNoMoves(){
		Instantiate(nomovesAnimator, this.gameObject.transform);
		levelStatus = LevelStatus.levelStatusAnimating;
	}

	public void onNoMovesAnimationFinished(){
		Resuffle ();
	}

	/// <summary>
	/// Shrinks every coloured hex, recolours the board one second later, and grows it back.
	/// </summary>
	public void Resuffle(){
		levelStatus = LevelStatus.levelStatusAnimating;
		foreach (crashHex h in map.Hexes.Values) {
			if (h.Color != crashHex.crashHexColor.crashHexColorNull) {
				h.ColorContainerNode.transform.DOScale (0, 0.3f);
			}
		}
		Invoke ("DoResuffle", 1.0f);
	}

	/// <summary>
	/// Rerolls every hex's colour until checkHasMoves finds a chain; hexes with the Null colour
	/// keep it. AfterReshuffle reopens input half a second after the hexes start growing back.
	/// </summary>
	public void DoResuffle(){
		bool hasMove = false;
		while (!hasMove) {
			foreach (crashHex h in map.Hexes.Values) {
				if (h.Color != crashHex.crashHexColor.crashHexColorNull) {
					int rc = RandomManager.Instance.Range (1, levelInfo.nColors + 1);
					h.Color = (crashHex.crashHexColor)rc;
				}
			}
			hasMove = checkHasMoves ();
		}

		foreach (crashHex h in map.Hexes.Values) {
			if (h.Color != crashHex.crashHexColor.crashHexColorNull) {
				h.ColorContainerNode.transform.DOScale (Vector3.one, 0.3f);
			}
		}
		Invoke ("AfterReshuffle", 0.5f);

	}

	private void AfterReshuffle(){
		levelStatus = LevelStatus.levelStatusActive;
	}

	/// <summary>
	/// Quick move test: for each playable coloured hex it counts the hex itself plus its
	/// wall-filtered neighbours of the same colour or wildcard. It succeeds when that count reaches
	/// the largest Required among them. With Required 3 and two matching neighbours the count is 3,
	/// so it returns true; only direct neighbours are counted.
	/// </summary>
	private bool checkHasMoves(){
		foreach (crashHex h in map.Hexes.Values) {
			if (h.isPlayable && h.Color != crashHex.crashHexColor.crashHexColorUndefined) {
				List<crashHex> nbrs = map.neighboursWallsFiltered (h);
				int required = h.Required;
				int scontrol = 1;
				foreach (crashHex n in nbrs) {
					if (n.isPlayable) {
						if (h.Color == n.Color || n.Color == crashHex.crashHexColor.crashHexColorAll) {
							scontrol++;
							if (n.Required > required)
								required = n.Required;
						}
					}
				}
				if (scontrol >= required) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The level is over when no enabled hex has depth left.
	/// </summary>
	bool checkLevelOver(){
		foreach (crashHex h in map.Hexes.Values) {
			if (h.Enabled && h.Depth > 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Picks a random playable hex that still has depth, or returns null if there is none.
	/// </summary>
	private crashHex selectRandomDirtyHex(){
		List<crashHex> tocheck = new List<crashHex> ();
		foreach (crashHex h in map.Hexes.Values) {
			if (h.isPlayable && h.Depth > 0) {
				tocheck.Add (h);
			}
		}
		if (tocheck.Count == 0) {
			return null;
		}
		int rndi = RandomManager.Instance.Range (0, tocheck.Count);
		return tocheck [rndi];
	}

	/// <summary>
	/// True when the enabled hexes together have at most one depth layer; it returns false as soon
	/// as the running sum passes 1.
	/// </summary>
	bool oneMoveLeft(){
		int ret = 0;
		foreach (crashHex h in map.Hexes.Values) {
			if (h.Enabled) {
				ret += h.Depth;
			}
			if (ret > 1) {
				return false;
			}
		}
		return true;

	}

	private void OnGameOver(){
		NavigationController nc = popupCanvas.GetComponent<NavigationController> ();
		GameObject pn = Instantiate(gameOverPrefab);
		levelFailedController c = pn.GetComponent<levelFailedController> ();
		c.gameController = this;
		nc.Push (pn);
	}

	/// <summary>
	/// Adds moves to the current level info, reopens input and refreshes the labels, including the
	/// moves counter.
	/// </summary>
	public void ExtendGame(int moves){
		LevelInfo li = GameManager.Instance.CurrentLevelInfo;
		li.movements += moves;
		if (!checkHasMoves ()) {
			OnNoMoves ();
		}
		levelStatus = LevelStatus.levelStatusActive;
		UpdateGameLabels(levelMetrics.CurrentMovements,li.movements,levelMetrics.CurrentScore,toClearLeft() );
	}

	public void onPause(){
		if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
			NavigationController nc = popupCanvas.GetComponent<NavigationController> ();
			GameObject pn = Instantiate (pausePrefab);
			PauseController c = pn.GetComponent<PauseController> ();
			c.gamecontroller = this;
			nc.Push (pn);
		}
	}

	/// <summary>
	/// Start calls TurnOffButtons before lighting its own button, so only one mode is lit at a
	/// time. Stop with true returns to Active; with false it only unlights the button.
	/// </summary>
	public void StartBrooming(){
		TurnOffButtons ();
		colorizers_holder.transform.DOScale (new Vector3 (0, 0, 0), 0.5f);
		levelStatus = LevelStatus.levelStatusBrooming;
		btn_brooms.GetComponent<powerupsButton> ().TurnOn ();
	}

	public void StopBrooming(bool changestatus){
		if (changestatus) {
			levelStatus = LevelStatus.levelStatusActive;
		}
		btn_brooms.GetComponent<powerupsButton> ().TurnOff ();
	}

	/// <summary>
	/// The powerup buttons' handlers share this shape: a second tap cancels the mode, a tap after a
	/// fail or success does nothing, and with none left a popup is shown instead.
	/// </summary>
	public void onBroom(){
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		if (levelStatus == LevelStatus.levelStatusBrooming) {
			StopBrooming (true);
		} else if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (levelMetrics.CurrentPowerUps (0) > 0) {
				StartBrooming ();
			} else {
				ShowSimplePowerPopup ("tnt");
			}
		}
	}



	/// <summary>
	/// The colorizer takes two steps. This opens the dimmed palette in ChoozingColorizer,
	/// onColorSelected switches to Colorizing, and the next board tap paints.
	/// </summary>
	public void StartColorizer(){
		TurnOffButtons ();
		btn_buckets.GetComponent<powerupsButton> ().TurnOn ();
		Color clr = new Color(1,1,1,0.627451f);
		Button[] btns = {btn_col1,btn_col2,btn_col3,btn_col4,btn_col5};
		for (int i = 0; i < 5; i++) {
			Button b = btns [i];
			b.GetComponent<Image> ().color =clr;
		}
		colorizers_holder.transform.DOScale (new Vector3 (1, 1, 1), 0.2f);
		levelStatus = LevelStatus.levelStatusChoozingColorizer;
	}

	public void StopColorizer(){
		levelStatus = LevelStatus.levelStatusActive;
		colorizers_holder.transform.DOScale (new Vector3 (0, 0, 0), 0.2f);
		btn_buckets.GetComponent<powerupsButton> ().TurnOff ();
	}

	public void onColorizer(){
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		if (levelStatus == LevelStatus.levelStatusChoozingColorizer || levelStatus == LevelStatus.levelStatusColorizing) {
			StopColorizer ();
		} else if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (levelMetrics.CurrentPowerUps (1) > 0) {
				StartColorizer ();
			} else {
				ShowSimplePowerPopup ("Colorizer");
			}
		}
	}

	/// <summary>
	/// clr is 1-based, and values above nColors are ignored. The chosen button is drawn opaque and
	/// the others dimmed; a new colour can be picked while already in Colorizing.
	/// </summary>
	public void onColorSelected(int clr){
		if (levelStatus == LevelStatus.levelStatusChoozingColorizer || levelStatus == LevelStatus.levelStatusColorizing) {
			if (clr <= levelInfo.nColors) {
				Color clrDiz = new Color (1, 1, 1, 0.627451f);
				Color clrWhite = new Color (1, 1, 1, 1);
				Button[] btns = {btn_col1, btn_col2, btn_col3, btn_col4, btn_col5};
				for (int i = 0; i < 5; i++) {
					Button b = btns [i];
					b.GetComponent<Image> ().color = (i == clr - 1 ? clrWhite : clrDiz);
				}
				colorizerColor = (crashHex.crashHexColor)clr;
				levelStatus = LevelStatus.levelStatusColorizing;
				SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
			}
		}
	}
	public void onCloseColorizer(){
		StopColorizer ();
	}

	private void ShowSimplePowerPopup(string name){
		NavigationController nc = popupCanvas.GetComponent<NavigationController> ();
		GameObject pn = Instantiate (SimplePowerPopup);
		simpleAnimatedPopupController c = pn.GetComponent<simpleAnimatedPopupController> ();
		c.popupname = name;
		nc.Push (pn);
	}

	/// <summary>
	/// The popup receives the power index, its button and the level metrics.
	/// </summary>
	private void ShowPowerupPopup(int index,Button b){
		NavigationController nc = popupCanvas.GetComponent<NavigationController> ();
		GameObject pn = Instantiate (DragonPowerupPopup);
		dragonPowerupsPopupController c = pn.GetComponent<dragonPowerupsPopupController> ();
		c.powerUpIndex = index;
		c.powerUpsBtton = b;
		c.levelMetrics = this.levelMetrics;
		nc.Push (pn);
	}

	public void onDragonBomb(){
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		if (levelStatus == LevelStatus.levelStatusDragonBomb) {
			StopBombing (true);
		} else if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (DragonPowersManager.Instance.CurrentPower (0) > 0) {
				StartBombing ();
			} else {
				ShowPowerupPopup (0, btn_dragon1);
			}
		}
	}

	private void StopBombing(bool changestatus){
		if (changestatus) {
			levelStatus = LevelStatus.levelStatusActive;
		}

		btn_dragon1.GetComponent<powerupsButton> ().TurnOff ();
	}

	private void StartBombing(){
		TurnOffButtons ();
		levelStatus = LevelStatus.levelStatusDragonBomb;
		btn_dragon1.GetComponent<powerupsButton> ().TurnOn ();
	}

	public void onDragonX(){
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		if (levelStatus == LevelStatus.levelStatusDragonX) {
			StopDragonX (true);
		} else if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (DragonPowersManager.Instance.CurrentPower (1) > 0) {
				StartDragonX ();
			} else {
				ShowPowerupPopup (1, btn_dragon2);
			}
		}
	}

	private void StartDragonX(){
		TurnOffButtons ();
		levelStatus = LevelStatus.levelStatusDragonX;
		btn_dragon2.GetComponent<powerupsButton> ().TurnOn ();
	}

	private void StopDragonX(bool changestatus){
		if (changestatus) {
			levelStatus = LevelStatus.levelStatusActive;
		}

		btn_dragon2.GetComponent<powerupsButton> ().TurnOff ();
	}



	public void onDragonDiamond(){
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		if (levelStatus == LevelStatus.levelStatusDragonGem) {
			StopDragonDiamond (true);
		} else if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (DragonPowersManager.Instance.CurrentPower (2) > 0) {
				StartDragonDiamond ();
			} else {
				ShowPowerupPopup (2, btn_dragon3);
			}
		}
	}

	private void StartDragonDiamond(){
		TurnOffButtons ();
		levelStatus = LevelStatus.levelStatusDragonGem;
		btn_dragon3.GetComponent<powerupsButton> ().TurnOn ();
	}

	private void StopDragonDiamond(bool changestatus){
		if (changestatus) {
			levelStatus = LevelStatus.levelStatusActive;
		}
		btn_dragon3.GetComponent<powerupsButton> ().TurnOff ();
	}

	public void onDragonLine(){
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		if (levelStatus == LevelStatus.levelStatusDragonLine) {
			StopDragonLine (true);
		} else if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (DragonPowersManager.Instance.CurrentPower (3) > 0) {
				StartDragonLine ();
			} else {
				ShowPowerupPopup (3, btn_dragon4);
			}
		}
	}

	private void StartDragonLine(){
		TurnOffButtons ();
		levelStatus = LevelStatus.levelStatusDragonLine;
		btn_dragon4.GetComponent<powerupsButton> ().TurnOn ();
	}

	private void StopDragonLine(bool changestatus){
		if (changestatus) {
			levelStatus = LevelStatus.levelStatusActive;
		}

		btn_dragon4.GetComponent<powerupsButton> ().TurnOff ();
	}




	public void onDragonPeak(){
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		if (levelStatus == LevelStatus.levelStatusDragonPeak) {
			StopDragonPeak (true);
		} else if (levelStatus != LevelStatus.levelStatusFailMovements && levelStatus != LevelStatus.levelStatusSuccess) {
			if (DragonPowersManager.Instance.CurrentPower (4) > 0) {
				StartDragonPeak ();
			} else {
				ShowPowerupPopup (4, btn_dragon5);
			}
		}
	}

	/// <summary>
	/// Resets the 0/5 counter and shows the selection panel.
	/// </summary>
	private void StartDragonPeak(){
		TurnOffButtons ();
		x5_label.text = "0/5";
		levelStatus = LevelStatus.levelStatusDragonPeak;
		btn_dragon5.GetComponent<powerupsButton> ().TurnOn ();
		x5_holder.transform.DOScale (new Vector3 (1, 1, 1), 0.2f);
		levelStatus = LevelStatus.levelStatusDragonPeak;
	}

	public void onCloseDragon5(){
		StopDragonPeak (true);
	}

	private void StopDragonPeak(bool changestatus){
		if (changestatus) {
			levelStatus = LevelStatus.levelStatusActive;
		}
		x5_holder.transform.DOScale (new Vector3 (0, 0, 1), 0.2f);
		btn_dragon5.GetComponent<powerupsButton> ().TurnOff ();
	}

	/// <summary>
	/// Hides both panels at once and unlights every powerup button.
	/// </summary>
	private void TurnOffButtons(){
		colorizers_holder.transform.localScale = new Vector3 (0, 0, 0);
		x5_holder.transform.localScale = new Vector3 (0, 0, 0);
		btn_buckets.GetComponent<powerupsButton> ().TurnOff ();
		btn_brooms.GetComponent<powerupsButton> ().TurnOff ();
		foreach (Button b in dragon_buttons) {
			b.GetComponent<powerupsButton> ().TurnOff ();
		}

	}

	/// <summary>
	/// Fades all six music layers to 0 over one second.
	/// </summary>
	public void StopMainAudio(){
		for (int i = 0; i < audios.Count; i++) {
			audios [i].DOFade (0, 1);
		}
	}


    /// <summary>
    /// Uploads the current level, dragon powers, metrics and every hex state. A button reading OK
    /// acts as a once-per-move guard, which AfterHexesMoved resets.
    /// </summary>
    public void onSendState() {
        if (btn_send_state.GetComponentInChildren<Text>().text != "OK")
        {
            JSONObject data = new JSONObject();
            data.AddField("level", GameManager.Instance.CurrentLevelIndex);
            data.AddField("dragonPowers", DragonPowersManager.Instance.GetState());
            data.AddField("metrics", levelMetrics.toJSON());
            data.AddField("hexes", map.GetState());
            MultiTransRequest mr = new MultiTransRequest();
            TransRequest tr = new TransRequest();
            tr.TransType = "TT_GAME_STATE";
            tr.Attributes.AddField("gid", GameManager.GameID);
            tr.Attributes.AddField("data", data);
           
            mr.AddRequest(tr);
            RestInterface.Instance.Trans(mr);
            btn_send_state.GetComponentInChildren<Text>().text = "OK";
        }

    }

	/// <summary>
	/// Requests a stored state by the id typed in tf_state, and tag 1 routes the reply in onResult.
	/// Convert.ToInt32 throws on non-numeric text.
	/// </summary>
	public void onAskState(){
		if (tf_state.text.Length > 0) {
			int id = System.Convert.ToInt32(tf_state.text);
			MultiRetrieveRequest mr = new MultiRetrieveRequest ();
			RetrieveRequest rr = new RetrieveRequest ();
			rr.ObjectType = "ot_state";
			rr.Filter.Add ("f_id", id);
			rr.ResponseTypes.Add ("rt_main");				
			mr.AddRequest (rr);
			mr.listener = this;// subscribe to returning results
			mr.tag = 1;			
			RestInterface.Instance.Retrieve (mr);
		} else {
			checkHasMoves ();
		}
	}

    /// <summary>
    /// Uploads the move history together with the random state, which onResult tag 2 needs to
    /// rebuild the board and replay it.
    /// </summary>
    public void onSendHistory() {
        if (btn_send_history.GetComponentInChildren<Text>().text != "OK")
        {
            JSONObject data = new JSONObject();
            data.AddField("level", GameManager.Instance.CurrentLevelIndex);
            data.AddField("history", HistoryManager.Instance.History);
            data.AddField("rnd", RandomManager.Instance.GetState());
            MultiTransRequest mr = new MultiTransRequest();
            TransRequest tr = new TransRequest();
            tr.TransType = "TT_GAME_HISTORY";
            tr.Attributes.AddField("gid", GameManager.GameID);
            tr.Attributes.AddField("data", data);
            
            mr.AddRequest(tr);
            RestInterface.Instance.Trans(mr);
            btn_send_history.GetComponentInChildren<Text>().text = "OK";
        }
    }

	/// <summary>
	/// With an id, fetches a stored history under tag 2. Without one, it replays the next recorded
	/// move, and each move type sets the status the live tap would have set, so MakeRemoval takes
	/// the same branch. Bomb, X and line moves also set currentHex, which their sweeps start from;
	/// the gem move reads the colour of selectedHexes[0] instead. A colorizer move only repaints,
	/// as the live one does.
	/// </summary>
	public void onAskHistory(){
		if (tf_history.text.Length > 0) {
			int id = System.Convert.ToInt32(tf_history.text);
			MultiRetrieveRequest mr = new MultiRetrieveRequest ();
			RetrieveRequest rr = new RetrieveRequest ();
			rr.ObjectType = "ot_state";
			rr.Filter.Add ("f_id", id);
			rr.ResponseTypes.Add ("rt_main");				
			mr.AddRequest (rr);
			mr.listener = this;// subscribe to returning results
			mr.tag = 2;			
			RestInterface.Instance.Retrieve (mr);
		} else {

			JSONObject j = HistoryManager.Instance.GetNextMove ();
			string type = string.Empty;
			j.GetField (ref type, "type");
			if (type != null) {
				switch (type) {
				case "n":
					{
                            selectedHexes.Clear();
						List<JSONObject> lst = j.GetField ("hexes").list;
						foreach (JSONObject jsh in lst) {
							string hname = jsh.str;
							crashHex jh = (crashHex)map.Hexes [hname];
							jh.removeReason = crashHex.removeHexReason.removeReasonMain;
							selectedHexes.Add (jh);
						}

						MakeRemoval ();
					}
					break;
				case "tnt":
					{
						selectedHexes.Clear ();
						// Brooming status makes MakeRemoval take one layer off, as in the live tnt
						// tap.
						levelStatus = LevelStatus.levelStatusBrooming;
						string hname = string.Empty ;
						j.GetField (ref hname,"hex");
						crashHex jh = (crashHex)map.Hexes [hname];
						selectedHexes.Add (jh);
						MakeRemoval ();
					}
					break;
				case "colorizer":
					{
						string hname = string.Empty ;
						int col = 0;
						j.GetField (ref hname,"hex");
						j.GetField (ref col,"color");
						crashHex jh = (crashHex)map.Hexes [hname];
						jh.Color = (crashHex.crashHexColor)col;
					}
					break;
				case "dp0":
					{
						selectedHexes.Clear ();
						levelStatus = LevelStatus.levelStatusDragonBomb;
						string hname = string.Empty ;
						j.GetField (ref hname,"hex");
						crashHex jh = (crashHex)map.Hexes [hname];
						currentHex = jh;
						selectedHexes.Add (jh);
						jh.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
						MakeRemoval ();
					}
					break;
				case "dp1":
					{
						selectedHexes.Clear ();
						levelStatus = LevelStatus.levelStatusDragonX;
						string hname = string.Empty ;
						j.GetField (ref hname,"hex");
						crashHex jh = (crashHex)map.Hexes [hname];
						currentHex = jh;
						selectedHexes.Add (jh);
						jh.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
						MakeRemoval ();
					}
					break;
				case "dp2":
					{
						selectedHexes.Clear ();
						levelStatus = LevelStatus.levelStatusDragonGem;
						string hname = string.Empty ;
						j.GetField (ref hname,"hex");
						crashHex jh = (crashHex)map.Hexes [hname];
						selectedHexes.Add (jh);
						jh.removeReason = crashHex.removeHexReason.removeReasonDragonDiamond;
						MakeRemoval ();
					}
					break;
				case "dp3":
					{
						selectedHexes.Clear ();
						levelStatus = LevelStatus.levelStatusDragonLine;
						string hname = string.Empty ;
						j.GetField (ref hname,"hex");
						crashHex jh = (crashHex)map.Hexes [hname];
						currentHex = jh;
						selectedHexes.Add (jh);
						jh.removeReason = crashHex.removeHexReason.removeReasonPowerUp;
						MakeRemoval ();
					}
					break;
				case "dp4":
					{
						selectedHexes.Clear ();
						levelStatus = LevelStatus.levelStatusDragonPeak;
						List<JSONObject> lst = j.GetField ("hexes").list;
						foreach (JSONObject jsh in lst) {
							string hname = jsh.str;
							crashHex jh = (crashHex)map.Hexes [hname];
							jh.removeReason = crashHex.removeHexReason.removeReasonMain;
							selectedHexes.Add (jh);
						}

						MakeRemoval ();
					}
					break;

						
				}
			}
		}
 	}




	/// <summary>
	/// Handles backend replies. Tag 1 loads the saved level, copies the first two powerup collected
	/// and used counts, refreshes the powerup buttons and applies each saved hex state. Tag 2
	/// starts random playback before LoadLevel and RandomizeLevel so the board rolls the recorded
	/// values, then queues the history so onAskHistory can step through it.
	/// </summary>
	public void onResult (ResultBase mres)
	{

		MultiRetrieveResult m  = (mres as MultiRetrieveResult);
		int tag = m.Request.tag;
		switch (tag) {
		case 1:
			{
				JSONObject j = m.GetResult (0).GetRetrievable (0) ["rt_main"];

				int levelIndex = 0;
				j.GetField (ref levelIndex, "level");
				GameManager.Instance.CurrentLevelIndex = levelIndex;
                // LoadLevel reads the level file again and adds levelExtraMoves to it once.
                LoadLevel();
                JSONObject metrics =  j.GetField ("metrics");
				List<JSONObject> pic = metrics.GetField ("PowerupsCollected").list;
				List<JSONObject> piu = metrics.GetField ("PowerupsUsed").list;

				for (int i = 0; i < 2; i++) {
					levelMetrics.PowerupsCollected [i] = (int)pic [i].i;
					levelMetrics.PowerupsUsed [i] = (int)piu [i].i;
				}
                
                btn_brooms.GetComponent<powerupsButton>().setCount(levelMetrics.CurrentPowerUps(0));
			btn_buckets.GetComponent<powerupsButton>().setCount(levelMetrics.CurrentPowerUps(1));
                JSONObject hexi = j.GetField("hexes");
               
                foreach (string k in hexi.keys) {
					JSONObject js = hexi [k];
					crashHex h = (crashHex)map.Hexes [k];
                    h.setStateFromJson(js);
				}

			}

			break;
		case 2:
			{
				JSONObject j = m.GetResult (0).GetRetrievable (0) ["rt_main"];

				int levelIndex = 0;
				j.GetField (ref levelIndex, "level");
                JSONObject rnd = j.GetField("rnd");
                RandomManager.Instance.StartPlayback(rnd);
                GameManager.Instance.CurrentLevelIndex = levelIndex;
                LoadLevel();
                RandomizeLevel();

				JSONObject history = j.GetField ("history");
				HistoryManager.Instance.StartPlayback (history);
			}

			break;
		}

	}

	/// <summary>
	/// Backend errors get no handling here.
	/// </summary>
	public void onError (ResultBase mres)
	{
		
	}
}
