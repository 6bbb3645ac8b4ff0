using UnityEngine;

// The park scene's start: loads the park, puts the player's skater and the bots, and in battle lets bots enter until the room is full.
public class ProgressManager : MonoBehaviour {
	public UIController uiController;
	public Skater skater;
	[SerializeField] CameraController cameraController;
	[SerializeField] UISkate uiSkate;
	[SerializeField] ParkEditor parkEditor;
	BattleManager battleManager;
	TimeManager timeManager;
	bool onStartBattle;

	void Start() {
		DB.instance.Skaters.Clear();	//skaters of the last scene are gone
		DB.instance.dbJib.ResetDeployNum();	//stock counts outlive the last scene
		parkEditor.Init();
		skater = spawn(false);
		skater.SetData(cameraController, uiController, uiSkate);
		skater.SetMySkater();
		cameraController.SetTarget(skater);
		uiController.Init(skater);

		if(DB.instance.gameMode == DB.GameMode.BATTLE) {
			battleManager = GetComponent<BattleManager>();
			timeManager = GetComponent<TimeManager>();
			uiController.ShowBattleUI();
			entry(skater);
		} else if(DB.instance.IsBot) {
			int n = DB.instance.gameMode == DB.GameMode.OTHERPARK ? 1 : 3;
			for(int i = 0; i < n; i++) {
				PutBot();
			}
		}
	}

	void Update() {
		//The entry list is up (showEntry): start the battle as the room's master did.
		if(battleManager != null && !onStartBattle && cameraController.mode == CameraController.ModeCamera.BATTLEPAUSE) {
			onStartBattle = true;
			battleManager.Invoke("StartBattle", 5f);
		}
	}

	public void PutBot() {
		Skater bot = spawn(true);
		bot.SetUic(uiController);
		bot.StartSkater();
		if(DB.instance.gameMode == DB.GameMode.BATTLE) {
			entry(bot);
		}
	}

	Skater spawn(bool isAi) {
		GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/skater"));
		go.transform.position = DB.instance.GetRandomPosition();
		Skater s = go.GetComponent<Skater>();
		s.IsAi = isAi;
		DB.instance.Skaters.Add(s);
		return s;
	}

	//Shows the skater on the entry list and waits for the next one.
	void entry(Skater s) {
		battleManager.Entry(DB.instance.Skaters.IndexOf(s), s.txmName.text);
		battleManager.RelistBeforeBattle();
		timeManager.battleParkIn();
	}
}
