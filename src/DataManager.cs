/*
 * Keeps the game's lasting player state in Unity PlayerPrefs behind static get and change methods:
 * gold and silver, strength, tools, undo count, stage locks, stars and scores, the piggy bank,
 * farm and animal records, and the ad settings. Most change methods save the new value, clamp it
 * to a range, then raise the matching static System.Action so listeners can refresh. Awake first
 * seeds defaults on first launch and resets the daily task counters when the date moves on, then
 * fetches ad configuration for the saved language and starts a once-per-second spin counter.
 * Several methods measure elapsed time from stamps saved as separate day, hour, minute and second
 * keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class DataManager : MonoBehaviour {
	public static int[] stageTarget;
	public static System.Action OnChangeLanguage;
	/// <summary>
	/// When true, Update enables the D and G keys, first launch gives starter tools and 2000 gold,
	/// CanShowAD always returns true and GetAnimalTime reports seconds instead of minutes.
	/// </summary>
	public static bool isTest=false;
	public static bool isEndGame = false;
	public static int stage = 1;//当前关卡
	public static int itemRange = 5; //动物产生方块的范围

	/// <summary>
	/// These ad settings keep their defaults of false and 0 until LoadUrl fills them from the
	/// server reply or from its fixed fallback values.
	/// </summary>
	public static bool showFullAd;
	public static int showFullAdRate;
	public static int showFullAdLevel;
	public static int showFullAdCount;
	public static int showDownloadAdRate;
	public static int showDownloadAdLevel;
	public static int showDownloadCoun;
	/// <summary>
	/// Hours that must pass since the saved AdTime stamp before CanShowAD returns true.
	/// </summary>
	public static int showAdTime;
	public static float cardHigh = 0.1f;
	public static float[] goldShopPrice = new float[] {1.99f,5.99f,9.99f,22.99f,39.99f,79.99f};
	public static int[] goldShopValue = new int[] {15,50,100,250,500,1000,60};
	public static float[] giftPrice = new float[] {1.99f,5.99f,15.99f,32.99f,59.99f,99.99f};
	public static int[] giftGoldValue = new int[] {20,50,100,250,500,1000};
	public static int[] giftToolValue = new int[] {1,1,3,5,8,20};
	public static int videoBonusGoldValue = 1;
	public static int[] fixedAllTimeStage = new int[] {1,2,3,4,5,17};
	public static int spinPrice=8;
	public static int[] hardLevel = new int[] {16,19,25,31,35,38,44,50,60,63,68,69,70,75,79,84,92,95,100,105,112,119,126,132,135,138,141,146,148,151,156,161,178,183,187,190,197,200,210,220,229,230,234,241,245,247,260,268,269,272,285,288,290,298,299};

	public static int[] toolUnlockLevel = new int[] {6,12,14,19,28,47};

	// 角色体力
	public static int strengthRecover = 15;	//体力恢复时间:分钟
	public static int strengthPrice = 9;
	public static int toolMax = 99;		//抽奖所获的道具（锤子、帽子、魔法棒、迷糊眼、鸡毛掸子）最大数量
	public static System.Action OnGoldChange;	//钱改变的时候调用的事件
	public static System.Action OnSliverChange;	//银币改变的时候调用的事件
	public static System.Action OnPiggyBankGoldChange;	//金猪里储存的金币改变的时候调用的事件

	public static System.Action OnStrengthChange;	//体力改变的时候调用的事件
	public static System.Action OnToolChange;		//道具改变的时候调用的事件
	public static System.Action OnChangeAnimal;		//动物或农场容量改变的时候调用的事件

	public static int unDoPrice = 1;

	public static int collectInterval = 150;	//在农场，动物产生的金币数量的倍率


	private static Dictionary<string,int> gs;

	/// <summary>
	/// DataInitialize runs first so the Language key exists before LoadUrl reads it; SetSpinSecond
	/// then runs at once and repeats every second.
	/// </summary>
	void Awake(){
		DataInitialize ();
GetFullAdData();
	InvokeRepeating("SetSpinSecond",0,1);
	}
	void Update(){
		// Test-mode keyboard shortcuts: D erases every saved value, G adds 999 gold and 9 of tool 0.
		if (isTest && Input.GetKeyDown (KeyCode.D)) {
			PlayerPrefs.DeleteAll();
		}
		if (isTest && Input.GetKeyDown (KeyCode.G)) {
			ChangeGoldCount(999);
			ChangeToolCount(0,9);
		}
		
	}

	/*
	 * 数据初始化,第一次打开游戏时执行
	 */
	public static void DataInitialize(){
		// A missing First key reads as 0, so this block runs only until it has saved First as 1;
		// it writes the starting balances, countdowns and time stamps.
		if (PlayerPrefs.GetInt("First") ==0) {
			PlayerPrefs.SetFloat ("Version",1.31f); //游戏版本
			PlayerPrefs.SetInt ("First" , 1);				//打开过游戏了
			PlayerPrefs.SetInt ("Gold" , 0);	//开始拥有的金币
			PlayerPrefs.SetInt ("Sliver" , 0);	//开始拥有的银币
			PlayerPrefs.SetInt ("Strength" ,  GetSteengthMax());		//拥有的体力

			for (int i=0;i<6;i++) {
			}
		
			PlayerPrefs.SetInt ("StrengthDay" , DateTime.Now.DayOfYear);  //体力恢复的起始时间
			PlayerPrefs.SetInt ("StrengthHour" ,DateTime.Now.Hour );
			PlayerPrefs.SetInt ("StrengthMinute" ,DateTime.Now.Minute );
			PlayerPrefs.SetInt ("StrengthSecond" ,DateTime.Now.Second );

			// The strength countdown starts at strengthRecover - 1 minutes plus 60 seconds, which
			// is 14 minutes and 60 seconds with the default of 15.
			PlayerPrefs.SetInt ("StrengthTimerMinute" ,strengthRecover-1 );
			PlayerPrefs.SetInt ("StrengthTimerSecond" ,60 );

			PlayerPrefs.SetInt ("SaleHour" ,DateTime.Now.Hour );
			PlayerPrefs.SetInt ("SaleMinute" ,DateTime.Now.Minute );
			PlayerPrefs.SetInt ("SaleSecond" ,DateTime.Now.Second );
			
			// The sale countdown starts at two hours, measured from the Sale stamp saved just
			// above.
			PlayerPrefs.SetInt ("SaleTimerHour" ,2 );
			PlayerPrefs.SetInt ("SaleTimerMinute" ,0 );
			PlayerPrefs.SetInt ("SaleTimerSecond" ,0 );

			PlayerPrefs.SetInt ("UnDo", 2);

			// Stage keys read as locked when missing, so only stage 1 is opened here.
			SetStageStatus (1,false);	//表示开始已经解锁了第一关
			// Test mode gives one of each of the six tools, unlocks them, and overrides the
			// starting gold of 0 with 2000.
			if (isTest) {
				for (int i=0;i<6;i++) {
					ChangeToolCount(i,1);
					SetToolStatus(i,false);
				}
				PlayerPrefs.SetInt ("Strength" ,  GetSteengthMax());		//拥有的体力
				PlayerPrefs.SetInt ("Gold" , 2000);	//开始拥有的金币
			}
			
			PlayerPrefs.SetInt("FishPoolCapacity",1);// 鱼池的大小
			/* 每日任务 */
			PlayerPrefs.SetInt ("TaskLevel", 0); // 完成的关卡数

			PlayerPrefs.SetInt ("TaskLevelBonus", 0);

			PlayerPrefs.SetInt ("TaskCombo", 0);
			
			PlayerPrefs.SetInt ("TaskComboBonus", 0);

			PlayerPrefs.SetInt ("TaskFish", 0);

			PlayerPrefs.SetInt ("TaskFishBonus", 0);

			PlayerPrefs.SetInt ("TaskYear", DateTime.Now.Year);

			PlayerPrefs.SetInt ("TaskDay", DateTime.Now.DayOfYear);

			PlayerPrefs.SetInt ("CanSpin", 1);
			// The language is picked once from the device language and later turned into a code by
			// LoadUrl; any device language not listed is saved as English.
			switch(Application.systemLanguage){
		case SystemLanguage.Spanish:
			PlayerPrefs.SetString ("Language","Spanish");
			break;
		case SystemLanguage.Portuguese:
			PlayerPrefs.SetString ("Language","Portuguese");
			break;
		case SystemLanguage.Arabic:
			PlayerPrefs.SetString ("Language","Arabic");
			break;
		case SystemLanguage.French:
			PlayerPrefs.SetString ("Language","French");
			break;
			
		case SystemLanguage.Japanese:
			PlayerPrefs.SetString ("Language","Japanese");
			break;
			
		case SystemLanguage.German:
			PlayerPrefs.SetString ("Language","German");
			break;
			
		case SystemLanguage.Korean:
			PlayerPrefs.SetString ("Language","Korean");
			break;
			
		case SystemLanguage.Chinese:
			PlayerPrefs.SetString ("Language","Chinese");
			break;
			
		case SystemLanguage.Russian:
			PlayerPrefs.SetString ("Language","Russian");
			break;
		case SystemLanguage.Italian:
			PlayerPrefs.SetString ("Language","Italian");
			break;
		case SystemLanguage.Indonesian:
			PlayerPrefs.SetString ("Language","Indonesian");
			break;
		case SystemLanguage.Turkish:
			PlayerPrefs.SetString ("Language","Turkish");
			break;
		case SystemLanguage.Dutch:
			PlayerPrefs.SetString ("Language","Dutch");
			break;
		case SystemLanguage.Swedish:
			PlayerPrefs.SetString ("Language","Swedish");
			break;
		case SystemLanguage.Romanian:
			PlayerPrefs.SetString ("Language","Romanian");
			break;
		case SystemLanguage.Polish:
			PlayerPrefs.SetString ("Language","Polish");
			break;
		case SystemLanguage.Greek:
			PlayerPrefs.SetString ("Language","Greek");
			break;
		case SystemLanguage.Hungarian:
			PlayerPrefs.SetString ("Language","Hungarian");
			break;
		default:
			PlayerPrefs.SetString ("Language","English");
			break;
		}
			PlayerPrefs.SetInt ("AdTimeYear" , DateTime.Now.Year);
			PlayerPrefs.SetInt ("AdTimeDay" ,DateTime.Now.DayOfYear);
			PlayerPrefs.SetInt ("AdTimeHour" ,DateTime.Now.Hour);
		}
		// The six task counters are zeroed when the year has moved past TaskYear or, within the
		// same year, the day of year has moved past TaskDay; a saved day 364 with the year now one
		// higher takes the first branch, and both branches restamp the current year and day.
		if (DateTime.Now.Year > PlayerPrefs.GetInt("TaskYear")) {
			PlayerPrefs.SetInt ("TaskLevel", 0); // 完成的关卡数
			
			PlayerPrefs.SetInt ("TaskLevelBonus", 0);
			
			PlayerPrefs.SetInt ("TaskCombo", 0);
			
			PlayerPrefs.SetInt ("TaskComboBonus", 0);
			
			PlayerPrefs.SetInt ("TaskFish", 0);
			
			PlayerPrefs.SetInt ("TaskFishBonus", 0);

			PlayerPrefs.SetInt ("TaskYear", DateTime.Now.Year);
			
			PlayerPrefs.SetInt ("TaskDay", DateTime.Now.DayOfYear);
		} else if (DateTime.Now.DayOfYear > PlayerPrefs.GetInt("TaskDay")) {
			PlayerPrefs.SetInt ("TaskLevel", 0); // 完成的关卡数
			
			PlayerPrefs.SetInt ("TaskLevelBonus", 0);
			
			PlayerPrefs.SetInt ("TaskCombo", 0);
			
			PlayerPrefs.SetInt ("TaskComboBonus", 0);
			
			PlayerPrefs.SetInt ("TaskFish", 0);
			
			PlayerPrefs.SetInt ("TaskFishBonus", 0);
			
			PlayerPrefs.SetInt ("TaskYear", DateTime.Now.Year);
			
			PlayerPrefs.SetInt ("TaskDay", DateTime.Now.DayOfYear);
		}
	}


	/// <summary>
	/// LoadUrl runs as a coroutine on this component, so the ad fields are only filled some frames
	/// after this returns.
	/// </summary>
	public void GetFullAdData() {
		StartCoroutine (LoadUrl ());
	}

	/// <summary>
	/// The saved language name is turned into a two-letter code for the request query; an unmatched
	/// name uses "en".
	/// </summary>
	IEnumerator LoadUrl() {
		string lang="en";
		switch(PlayerPrefs.GetString("Language")){
		case "English":
			lang = "en";
			break;
		case "Spanish":
			lang = "es";
			break;
		case "Portuguese":
			lang = "pt";
			break;
		case "Arabic":
			lang = "ar";
			break;
		case "French":
			lang = "fr";
			break;
			
		case "Japanese":
			lang = "ja";
			break;
			
		case "German":
			lang = "de";
			break;
			
		case "Korean":
			lang = "ko";
			break;
			
		case "Chinese":
			lang = "zh";
			break;
			
		case "Indian":
			lang = "hi";
			break;

		case "Russian":
			lang = "ru";
			break;
		case "Italian":
			lang = "it";
			break;
		case "Indonesian":
			lang = "id";
			break;
		case "Turkish":
			lang = "tr";
			break;
		case "Dutch":
			lang = "nl";
			break;
		case "Swedish":
			lang = "sv";
			break;
		case "Romanian":
			lang = "ro";
			break;
		case "Polish":
			lang = "pl";
			break;
		case "Greek":
			lang = "el";
			break;
		case "Hungarian":
			lang = "hu";
			break;
		default:
			lang = "en";
			break;
		}
		string urlString  = "http://www.adconfig.example/ad/get_ad_config.php?package=315&lang="+lang;
		WWW www = new WWW(urlString);

		// A request error and an empty body both lead to the same fallback: full ads on, rates of
		// 3, levels 8 and 10, and an interval of 1 hour.
		if(www.error == null){
			yield return www;
			if (www.text.Trim() != string.Empty) {
				// The reply is split on '*' into six fields in fixed order: the full-ad flag (true
				// only for the exact text "true" after trimming), full-ad rate, full-ad level,
				// download-ad rate, download-ad level and the ad interval in hours.
				showFullAd = www.text.Split ('*')[0].Trim () == "true" ? true : false;
				showFullAdRate = int.Parse (www.text.Split ('*')[1]);
				showFullAdLevel = int.Parse (www.text.Split ('*')[2]);
				showDownloadAdRate = int.Parse (www.text.Split ('*')[3]);
				showDownloadAdLevel = int.Parse (www.text.Split ('*')[4]);
				showAdTime = int.Parse (www.text.Split ('*')[5]);
			} else {
				showFullAd = true;
				showFullAdRate = 3;
				showFullAdLevel = 8;
				showDownloadAdRate = 3;
				showDownloadAdLevel = 10;
				showAdTime = 1;
			}
		}else{

			showFullAd = true;
			showFullAdRate = 3;
			showFullAdLevel = 8;
			showDownloadAdRate = 3;
			showDownloadAdLevel = 10;
			showAdTime = 1;
		}
	}

	public static bool CanShowAD(){
		
		// Elapsed hours since the AdTime stamp, with each past year counted as 365 days; stamp day
		// 100 at 22:00 and now day 101 at 01:00 gives 24 + (1 - 22) = 3, which passes the default
		// interval of 1.
		int hour =
			(DateTime.Now.Year - PlayerPrefs.GetInt("AdTimeYear") ) * 365 * 24 +
				(DateTime.Now.DayOfYear - PlayerPrefs.GetInt("AdTimeDay")) * 24 
				+ (DateTime.Now.Hour - PlayerPrefs.GetInt("AdTimeHour"));
		// Test mode returns true whatever the elapsed time.
		if (isTest) {
			return true;
		}
		return hour >= showAdTime;
	}

	/*
	 * 游戏内设置，音乐音量持久化
	 */
	public static void ChangeMusicVolume(float volume){
		PlayerPrefs.SetFloat ("Music" ,volume);
		// The new music volume is saved before the background music volume is applied; sound
		// volume below is only saved.
		AudioManager.instance.ChangeBGMVolume ();
	}
	/*
	 * 游戏内设置，音效音量持久化
	 */
	public static void ChangeSoundVolume(float volume){
		PlayerPrefs.SetFloat ("Sound" ,volume);
	}

	/*
	 * 设置某关的解锁状态
	 * stage:关卡索引
	 * isLock：true表示锁住，false表示解锁
	 */
	public static bool GetStageStatus(int stage){
		// Returns true when the stage is locked: a stored 0 or a missing key means locked, and
		// SetStageStatus stores 1 for unlocked.
		return PlayerPrefs.GetInt ("StageLock"+stage) == 0;
	}
	public static void SetStageStatus(int stage , bool isLock){
		PlayerPrefs.SetInt ("StageLock"+stage , isLock?0:1);
	}

	/*
	 * get set游戏通关星星数
	 */
	public static int GetStageStars(int stage){
		return PlayerPrefs.GetInt ("Stage"+stage+"Star");
	}
	public static void SetStageStars(int stage , int starCount){
		// Only a better result is kept: with 2 stars stored, saving 1 leaves 2 and saving 3 stores
		// 3.
		if (PlayerPrefs.GetInt ("Stage" + stage + "Star") < starCount) {
			PlayerPrefs.SetInt ("Stage" + stage + "Star" , starCount);
		}

	}

	/*
	 * 设置，该关的通关分数
	 */
	public static int GetStageScore(int stage){
		return PlayerPrefs.GetInt ("Stage"+stage+"Score");
	}
	public static void SetStageScore(int stage , int scoreCount){
		// Unlike stars, the score is overwritten even when the new value is lower.
		PlayerPrefs.SetInt ("Stage" + stage + "Score" , scoreCount);
	}
	
	/*
	 * 金币的改变
	 * goldChangeCount：金币的改变量，可正可负
	 */
	public static void ChangeGoldCount(int goldChangeCount){
		// The sum is saved first and then clamped; 10 gold with a change of -30 gives -20, which
		// is stored as 0.
		PlayerPrefs.SetInt ("Gold" , PlayerPrefs.GetInt ("Gold") + goldChangeCount);
		//金币大于99999则置为99999，小于0则置为0
		if (PlayerPrefs.GetInt ("Gold") <= 0) {
			PlayerPrefs.SetInt ("Gold" , 0);
		} else if (PlayerPrefs.GetInt ("Gold") > 99999) {
			PlayerPrefs.SetInt ("Gold" , 99999);
		} 
		// Listeners run after the clamped value is saved, so they read the final balance.
		if (OnGoldChange != null) {
			OnGoldChange ();
		}
	}
	public static int GetGoldCount(){
		return PlayerPrefs.GetInt ("Gold");
	}
	/*
	 * 银币的改变
	 * sliverChangeCount：银币的改变量，可正可负
	 */
	public static void ChangeSliverCount(int sliverChangeCount){
		PlayerPrefs.SetInt ("Sliver" , PlayerPrefs.GetInt ("Sliver") + sliverChangeCount);
		if (PlayerPrefs.GetInt ("Sliver") < 0) {
			// Borrow from gold when silver goes negative; C# division truncates toward zero, so
			// -250 gives gold -(0 + 1) = -1 and silver 1000 + (-250 % 1000) = 750, and -1000 gives
			// gold -1 and silver 0.
			ChangeGoldCount(( (PlayerPrefs.GetInt ("Sliver") + 1) / 1000) -1);
			PlayerPrefs.SetInt ("Sliver",(1000 + ( PlayerPrefs.GetInt ("Sliver") % 1000)) % 1000);
		} else if (PlayerPrefs.GetInt ("Sliver") > 999) {
			// Each full 1000 silver becomes one gold: 2350 silver adds 2 gold and keeps 350
			// silver.
			ChangeGoldCount(( PlayerPrefs.GetInt ("Sliver") / 1000));
			PlayerPrefs.SetInt ("Sliver", PlayerPrefs.GetInt ("Sliver") % 1000);
		}
		if (OnSliverChange != null) {
			OnSliverChange ();
		}
	}
	public static int GetSliverCount(){
		return PlayerPrefs.GetInt ("Sliver");
	}

	/*
	 * 得到金币猪里储存的金币数量
	 */
	public static int GetPiggyBankGoldCount(){
		return PlayerPrefs.GetInt ("PiggyBankGold");
	}
	/*
	 * 设置金币猪里储存的金币数量
	 */
	public static void SetPiggyBankGoldCount(int value){
		// Values above 60 are capped at 60; there is no lower bound here, and listeners run after
		// the save.
		if (value > 60) {
			value = 60;
		}
		PlayerPrefs.SetInt ("PiggyBankGold",value);
		if (OnPiggyBankGoldChange != null) {
			OnPiggyBankGoldChange();
		}
	}
	/*
	 * Days of last year, for a day-of-year stamp saved before this January 1.
	 */
	public static int DaysOfLastYear(){
		return DateTime.IsLeapYear (DateTime.Now.Year - 1) ? 366 : 365;
	}
	/*
	 * 体力的改变
	 * strengthChangeCount：体力的改变量，可正可负
	 */
	public static void ChangeStrengthCount(int strengthChangeCount){
		// A negative change is ignored while less than 24 hours have passed since the UnLimitLife
		// stamp; positive changes always apply. With no stamp saved, all four keys read 0, so the
		// span reaches a full day and the spend goes through.
		if (strengthChangeCount < 0) {
			int span = 
				( (DateTime.Now.DayOfYear - PlayerPrefs.GetInt("UnLimitLife_Day") ) * 24 *60 *60 ) +
					((DateTime.Now.Hour - PlayerPrefs.GetInt("UnLimitLife_Hour")) * 60 * 60)
					+ ((DateTime.Now.Minute - PlayerPrefs.GetInt("UnLimitLife_Minute")) * 60)
					+ ((DateTime.Now.Second - PlayerPrefs.GetInt("UnLimitLife_Second")) );
			// A stamp from last year: the day of the year began again at 1.
			if (span < 0) {
				span += DaysOfLastYear() * 24 * 60 * 60;
			}
			if (span < 24*60 * 60) {
				return;
			}
		}
		// The result is clamped to the range 0 to GetSteengthMax before listeners are told.
		PlayerPrefs.SetInt ("Strength" , PlayerPrefs.GetInt ("Strength") + strengthChangeCount);
		if (PlayerPrefs.GetInt ("Strength") <= 0) {
			PlayerPrefs.SetInt ("Strength" , 0);
		} else if (PlayerPrefs.GetInt ("Strength") > GetSteengthMax()) {
			PlayerPrefs.SetInt ("Strength" , GetSteengthMax());
		} 
		if (OnStrengthChange != null) {
			OnStrengthChange ();
		}
	}
	public static int GetStrengthCount(){
		return PlayerPrefs.GetInt ("Strength");
	}
	public static int GetSteengthMax(){
		// The cap is read from the StengthMax key and is 5 when that key is missing.
		return PlayerPrefs.GetInt ("StengthMax",5);
	}

	/*
	 * 设置，解锁的道具，玩游戏的时候用到
	 */
	public static bool GetToolStatus(int toolIndex){
		// Same encoding as stages: true means locked, and a missing key reads as locked.
		return PlayerPrefs.GetInt ("ToolLock"+toolIndex) == 0;
	}
	
	public static void SetToolStatus(int toolIndex , bool isLock){
		PlayerPrefs.SetInt ("ToolLock"+toolIndex , isLock?0:1);
	}
	
	/*
	 * 道具数量的改变
	 * toolChangeCount：道具数量的改变量，可正可负
	 */
	public static void ChangeToolCount(int toolIndex , int toolChangeCount){
		// Each tool count is clamped to the range 0 to toolMax (99) before OnToolChange is raised.
		PlayerPrefs.SetInt ("Tool"+toolIndex , PlayerPrefs.GetInt ("Tool"+toolIndex) + toolChangeCount);
		if (PlayerPrefs.GetInt ("Tool" + toolIndex) <= 0) {
			PlayerPrefs.SetInt ("Tool" + toolIndex , 0);
		} else if (PlayerPrefs.GetInt ("Tool" + toolIndex) > toolMax) {
			PlayerPrefs.SetInt ("Tool" + toolIndex , toolMax);
		} 
		if (OnToolChange != null) {
			OnToolChange ();
		}
	}
	public static int GetToolCount(int toolIndex){
		return PlayerPrefs.GetInt ("Tool" + toolIndex);
	}

	public static float GetVersion(){
		return PlayerPrefs.GetFloat ("Version");
	}

	/*
	 * 撤销的数量的改变
	 * value撤销的数量的改变量，可正可负
	 */
	public static void ChangeUnDoCount(int value){
		// There is no clamp here, so the count can go below 0; first launch starts it at 2.
		PlayerPrefs.SetInt ("UnDo", PlayerPrefs.GetInt ("UnDo") + value);
	}
	public static int GetUnDoCount(){
		return PlayerPrefs.GetInt ("UnDo");
	}

	/*
	 * 每秒累计一次转盘计时的秒数
	 */
	public void SetSpinSecond(){
		// Adds one to SpinSecond each time InvokeRepeating fires, so the stored total only grows
		// while the game is running.
		PlayerPrefs.SetInt ("SpinSecond" , PlayerPrefs.GetInt ("SpinSecond")+1);
	}

	public static int GetFarmCapacity(){
		return PlayerPrefs.GetInt ("FarmCapacity",1);
	}
	public static void SetFarmCapacity(int count){
		// The count is added to the stored capacity, which reads as 1 when missing, and
		// OnChangeAnimal is raised afterward.
		PlayerPrefs.SetInt ("FarmCapacity",GetFarmCapacity()+count);
		if (OnChangeAnimal != null) {
			OnChangeAnimal();
		}
	}
	
	public static int GetFarmLevel(){
		return PlayerPrefs.GetInt ("FarmLevel");
	}
	public static void SetFarmLevel(int count){
		// The farm level is also increased by the given amount, but no event is raised.
		PlayerPrefs.SetInt ("FarmLevel",PlayerPrefs.GetInt ("FarmLevel")+count);
	}
	
	public static int GetAnimalAllCount(){
		int sum=0;
		// Sums the counts of animal types 0 through 7.
		for (int i=0;i<8;i++) {
			sum+=GetAniCount(i);
		}
		return sum;
	}
	
	public static int GetAniCount(int animalType){
		// A missing count reads as 0.
		return PlayerPrefs.GetInt ("Animal"+animalType+"Count",0);
	}
	public static void ChangeAniCount(int animalType , int changeCount){
		PlayerPrefs.SetInt ("Animal"+animalType+"Count" , GetAniCount(animalType) + changeCount);
		if (OnChangeAnimal != null) {
			OnChangeAnimal();
		}
	}
	/*
	 * 动物生长时间
	 */
	public static int GetAnimalTime(int animalType , int animalIndex){
		// hour holds elapsed minutes. Stamp 10:50, now 11:05 on the same day gives 60 - 45 = 15.
		// A stamp from last year counts last year's days as well.
		int hour=
			(DateTime.Now.DayOfYear - PlayerPrefs.GetInt(animalType+"Animal"+animalIndex+"Time_Day") ) * 24 *60 
				+ (DateTime.Now.Hour - PlayerPrefs.GetInt(animalType+"Animal"+animalIndex+"Time_Hour")) * 60
				+ (DateTime.Now.Minute - PlayerPrefs.GetInt(animalType+"Animal"+animalIndex+"Time_Minute"));
		
		
		int second=
			(DateTime.Now.DayOfYear - PlayerPrefs.GetInt(animalType+"Animal"+animalIndex+"Time_Day") ) * 24 *60 *60 
				+ (DateTime.Now.Hour - PlayerPrefs.GetInt(animalType+"Animal"+animalIndex+"Time_Hour")) * 60 * 60
				+ (DateTime.Now.Minute - PlayerPrefs.GetInt(animalType+"Animal"+animalIndex+"Time_Minute")) * 60
				+ (DateTime.Now.Second - PlayerPrefs.GetInt(animalType+"Animal"+animalIndex+"Time_Second"));
		if (second < 0) {
			hour += DaysOfLastYear() * 24 * 60;
			second += DaysOfLastYear() * 24 * 60 * 60;
		}
		
		// In test mode the elapsed time is returned in seconds instead of minutes.
		if (isTest) {
			return second;
		}
		return hour;
	}
	
	public static void ResetAnimalTime(int animalType, int animalIndex){
		
		// Restarts the animal's timer from now; GetAnimalTime measures from these four keys, and
		// no year is saved with them.
		PlayerPrefs.SetInt (animalType+"Animal"+animalIndex+"Time_Day" , DateTime.Now.DayOfYear);
		PlayerPrefs.SetInt (animalType+"Animal"+animalIndex+"Time_Hour" , DateTime.Now.Hour);
		PlayerPrefs.SetInt (animalType+"Animal"+animalIndex+"Time_Minute" , DateTime.Now.Minute);
		PlayerPrefs.SetInt (animalType+"Animal"+animalIndex+"Time_Second" , DateTime.Now.Second);

	}
	
	public static bool GetAnimalHungry(int animalType, int animalIndex){
		// Returns true when the stored value is 0 or missing, so an animal with no saved state
		// counts as hungry.
		return PlayerPrefs.GetInt (animalType+"Animal"+animalIndex+"Hungry" ) == 0;
	}
	public static void SetAnimalHungry(int animalType, int animalIndex , bool hungry){
		PlayerPrefs.SetInt (animalType+"Animal"+animalIndex+"Hungry" , hungry?0:1);
	}
}
