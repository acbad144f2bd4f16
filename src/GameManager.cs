/*
 * Keeps one shared GameManager that holds the current level number, a few cross-scene values and
 * the LevelInfo parsed for that level. Assigning CurrentLevelIndex is what triggers loading: it
 * stores the index, notifies WorldsManager, then ReadLevel parses the level's JSON resource into a
 * fresh LevelInfo. LevelInfo holds the parsed settings with defaults for any key the file leaves
 * out. Its probability managers are built only when InitProbabilityManagers is called, from
 * whatever values the fields hold at that moment.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager {
	private static GameManager m_instance;
	//file-loaded level Model
	private LevelInfo levelInfo;
	//current level id
	private int currentLevelIndex;
	public int levelExtraMoves;
    public int levelExtraTnts;
    public int levelExtraColorizers;
    public bool mapFromGame;
	public int levelToGoWhenEnteringMap;
	public string sceneToReturn;
	/// <summary>
	/// Fixed level count, exposed for callers.
	/// </summary>
	public const int NLEVELS=150;
	public LevelMetrics levelMetrics;

	public static int GameID=3;

	/// <summary>
	/// Private so instances come only through Instance; -1 in levelToGoWhenEnteringMap marks that
	/// no target level has been set.
	/// </summary>
	private GameManager(){
		//initialize
		levelToGoWhenEnteringMap=-1;
	}
	public int CurrentLevelIndex{
		get{
			return currentLevelIndex;
		}set{
			//new level!
			currentLevelIndex=value;
			WorldsManager.Instance.worldIndexFromLevel(currentLevelIndex);
			ReadLevel ();
		}
	}
	//singleton implementation

	public static GameManager Instance{
		get{
			// Created lazily on first access and then reused for the rest of the run.
			if(m_instance==null){
				m_instance=new GameManager();
			}
			return m_instance;
		}
	}
	public LevelInfo CurrentLevelInfo{
		get{
			return levelInfo;
		}
	}
	//read level description from a file
	private void ReadLevel(){
		// Loads the Resources asset named "l" plus the index under "levels", e.g. "levels/l7" for
		// level 7.
		TextAsset t=(TextAsset)Resources.Load("levels/l"+currentLevelIndex);
		Debug.Log(t.text);
		JSONObject j = new JSONObject(t.text);

		// A new LevelInfo replaces the previous one, so every key missing from this file keeps the
		// constructor default rather than the last level's value.
		levelInfo =new LevelInfo();
		//read movements
		if(j.HasField("movements")){
			levelInfo.movements=(int)j["movements"].i;
		}
		if(j.HasField("nColors")){
			levelInfo.nColors=(int)j["nColors"].i;//nColors
		}
		//read time
		if(j.HasField("time")){
			levelInfo.time=(int)j["time"].i;
		}
		//read intro text
		if(j.HasField("intro")){
			levelInfo.intro=j["intro"].str;
		}
		if(j.HasField("junkProbability")){
			levelInfo.junkProbability=j["junkProbability"].f;
		}
		if(j.HasField("timerProbability")){
			levelInfo.timerProbability=j["timerProbability"].f;
		}
		if(j.HasField("tntProbability")){
			// The file's "tnt" keys fill the broom fields here and in maxTnt below.
			levelInfo.broomProbability=j["tntProbability"].f;
		}
		if(j.HasField("colorizerProbability")){
			levelInfo.colorizerProbability=j["colorizerProbability"].f;
		}
		if(j.HasField("maxJunk")){
			levelInfo.maxJunk=(int)j["maxJunk"].i;
		}
		if(j.HasField("maxTimers")){
			levelInfo.maxTimers=(int)j["maxTimers"].i;
		}
		if(j.HasField("maxTnt")){
			levelInfo.maxBrooms=(int)j["maxTnt"].i;
		}
		if(j.HasField("maxColorizers")){
			levelInfo.maxColorizers=(int)j["maxColorizers"].i;
		}
		if(j.HasField("initialJunkProbability")){
			// The initial probability and max keys are read as integers, matching their int
			// fields.
			levelInfo.initialJunkProbability=(int)j["initialJunkProbability"].i;
		}
		if(j.HasField("initialTimerProbability")){
			levelInfo.initialTimerProbability=(int)j["initialTimerProbability"].i;
		}
		if(j.HasField("initialBroomProbability")){
			levelInfo.initialBroomsProbability=(int)j["initialBroomProbability"].i;
		}
		if(j.HasField("initialColorizerProbability")){
			levelInfo.initialColorizersProbability=(int)j["initialColorizerProbability"].i;
		}
		if(j.HasField("initialJunkMax")){
			levelInfo.maxInitialJunks=(int)j["initialJunkMax"].i;
		}
		if(j.HasField("initialTimerMax")){
			levelInfo.maxInitialTimers=(int)j["initialTimerMax"].i;
		}
		if(j.HasField("initialBroomMax")){
			levelInfo.maxInitialBrooms=(int)j["initialBroomMax"].i;
		}
		if(j.HasField("initialColorizerMax")){
			levelInfo.maxInitialColorizers=(int)j["initialColorizerMax"].i;
		}

		//read spinners order
		if(j.HasField("spinners")){
			// Each inner JSON array becomes one string list, appended to Spinners in file order.
			List<JSONObject> li=j["spinners"].list;
			foreach(JSONObject o in li){
				List<string> l=new List<string>();
				levelInfo.Spinners.Add(l);
				List<JSONObject> l2=o.list;
				foreach(JSONObject o2 in l2){
					l.Add(o2.str);
				}
			}
		}
		//read stars configuration
		if(j.HasField("stars")){
			List<JSONObject> nStars=j["stars"].list;
			// Reads the first three entries only, so the list needs at least three; any extra
			// entries are ignored.
			for(int i=0;i<3;i++){
				levelInfo.stars[i]=(int)nStars[i].i;
			}
		}
		// read tileinfo
		if(j.HasField("tileinfo")){
			JSONObject tInfo=j["tileinfo"];
			for(int i=0;i<tInfo.keys.Count;i++){
				// Each tile object is stored under its own JSON key; flags it omits keep the
				// TileRecord defaults.
				JSONObject tV=tInfo[tInfo.keys[i]];
				TileRecord record=new TileRecord();
				if(tV.HasField("enabled")){
					record.Enabled=tV["enabled"].b;
				}
				if(tV.HasField("frozen")){
					record.Frozen=tV["frozen"].b;
				}
				if(tV.HasField("bubbled")){
					// The file's "bubbled" flag is stored as Witched.
					record.Witched=tV["bubbled"].b;
				}
				if(tV.HasField("depth")){
					record.Depth=(int)tV["depth"].i;
				}
				if(tV.HasField("req")){
					record.Required=(int)tV["req"].i;
				}
				if(tV.HasField("rock")){
					record.Rock=(int)tV["rock"].i;
				}
				if(tV.HasField("walls")){
					record.Walls=(int)tV["walls"].i;
				}

				levelInfo.tileinfo.Add(tInfo.keys[i],record);
			}
		}
	}
}
/// <summary>
/// Level information + helper methods
/// </summary>
[System.Serializable]
public class LevelInfo{
	public int movements,time;// movements and time for the level
	public string intro;//intro level
	public Dictionary<string,TileRecord> tileinfo;
	private List<List<string>> spinners;
	//probability to drop a junk/Timer
	public float junkProbability,timerProbability,broomProbability,colorizerProbability;
	//max amount of junk/timers to drop
	public int maxTimerCount;
	public int maxJunk,maxTimers,maxColorizers;
	public int maxBrooms;
	//initial Probabilities..
	public int initialJunkProbability,initialTimerProbability, initialBroomsProbability,initialColorizersProbability;
	//ramdomize initial probabilities (normaly should be 0-1)
	public int maxInitialJunks,maxInitialTimers,maxInitialBrooms,maxInitialColorizers;
	//levels, we go to stars array
	public int[] stars;
	//amount of different colors - by default 5
	public int nColors;
	//level probability managers
	public ProbabilityManager junkPManager,timerPManager,broomPManager,colorizerPManager;
	public LevelInfo(){
		maxInitialBrooms=maxInitialJunks=maxInitialTimers=maxInitialColorizers=0;
		initialBroomsProbability=initialJunkProbability=initialColorizersProbability=initialTimerProbability=0;
		// The constructor defaults stand for every key a level file leaves out.
		maxTimerCount=5;
		timerProbability=junkProbability=broomProbability=colorizerProbability=0;
		maxJunk=maxTimers=maxColorizers=maxBrooms=0;
		//stars for that level
		stars=new int[3]{0,0,0};
		//standard number of colors
		nColors=5;
		//initialize tileinfo
		tileinfo=new Dictionary<string, TileRecord>();
		//initialize spinners
		spinners=new List<List<string>>();
	}
	/// <summary>
	/// Reads movements and the drop fields as they are at call time, so it must follow ReadLevel to
	/// pick up the file's values.
	/// </summary>
	public void InitProbabilityManagers(){
		//set probabiliyt managers
		junkPManager=new ProbabilityManager(movements,junkProbability,maxJunk);
		timerPManager=new ProbabilityManager(movements,timerProbability,maxTimers);
		broomPManager=new ProbabilityManager(movements,broomProbability,maxBrooms);
		colorizerPManager=new ProbabilityManager(movements,colorizerProbability,maxColorizers);
	}
	public List<List<string>> Spinners{
		get{
			return spinners;
		}
	}
	public int TotalHeight(){
		// Starts at 63 and adjusts per tile: a disabled tile subtracts 1, Depth 0 subtracts 1,
		// Depth above 1 adds Depth minus 1. For example, one enabled tile of Depth 3 gives 65, and
		// one disabled tile of Depth 0 gives 61.
		int h=63;
		foreach(TileRecord r in tileinfo.Values){
			if(!r.Enabled)h--;
			if(r.Depth==0)h--;
			else if(r.Depth>1)h+=(r.Depth-1);
		}
		
		return h;
	}
}
