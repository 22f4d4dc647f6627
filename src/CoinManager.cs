/*
 * Keeps the coin balance in PlayerPrefs, mirrors it to the HUD and menu text, and schedules a
 * timed reward every six hours from a stored timestamp. GotCoins and Withdraw change the balance,
 * save it and refresh the text. A balance of 50 is the explore threshold: gains at or above it
 * invoke communication, and drops below it hide the explore prompt. A new balance above the saved
 * high score is reported while the player is authenticated.
 */
using UnityEngine;

public class CoinManager: MonoBehaviour{

	private const string coinPrefs="Coins";
	private const string playerHighScoreCoins="HighScoreCoins";

	private const int hoursBetweenDrops=6;
	private const int minTimedRewardCoins=3;
	private const int maxTimedRewardCoins=10;

    private const float timedRewardPause = 2.5f;

	private const string timedRewardString="TimedReward";

	private int timedRewardCoins=5;

	private int coins;

	private TextMesh textHUD;
	private TextMesh textMenu;

	private TextMesh labelHUD;
	private TextMesh labelMenu;

	private SkyPrompt explorePrompt;
	private SkyDropper coinDropper;

	private CommunicationManager communicationManager;

	private APGameCenterManager gameCenterManager;

	private LanguageManager languageManager;

	private System.DateTime latestDropTime;

	private Gameplay gameplay;

	void Awake () {

		gameplay=FindObjectOfType<Gameplay>();
		labelHUD=GameObject.Find("TextCoinsTitle").GetComponent<TextMesh>();
		labelMenu=GameObject.Find("MenuCoinsTitle").GetComponent<TextMesh>();

		languageManager=FindObjectOfType<LanguageManager>();
		gameCenterManager=FindObjectOfType<APGameCenterManager>();
		communicationManager=FindObjectOfType<CommunicationManager>();

		explorePrompt=GameObject.Find("ExplorePrompt").GetComponent<SkyPrompt>();
		coinDropper=GameObject.Find("CoinDropper").GetComponent<SkyDropper>();
   
		textHUD=GameObject.Find("TextCoins").GetComponent<TextMesh>();
		textMenu=GameObject.Find("MenuCoins").GetComponent<TextMesh>();

		//load the time of the latest timed reward drop, or start counting from now

		if(!PlayerPrefs.HasKey(timedRewardString)){

			// The time is stored as a DateTime.ToBinary string, and on first run the count starts
			// now, so the first reward comes six hours later.
			PlayerPrefs.SetString(timedRewardString,System.DateTime.Now.ToBinary().ToString());
			latestDropTime=System.DateTime.Now;

		} else {
			long temp=System.Convert.ToInt64(PlayerPrefs.GetString(timedRewardString));
			latestDropTime=System.DateTime.FromBinary(temp);
		}

		//pick up coins
		if(PlayerPrefs.HasKey(coinPrefs)){

			coins=PlayerPrefs.GetInt(coinPrefs);

		}else{ //starting no coins

			// coins is still zero here, so a first run saves 0.
			PlayerPrefs.SetInt(coinPrefs,coins);

		}


	}

	void Start(){

		UpdateCoinGui();

	}

	public void Withdraw(int amount){

		coins-=amount;
		PlayerPrefs.SetInt(coinPrefs,coins);//update saved value
		UpdateCoinGui();

		// 50 matches AffordExplore.
		if(coins<50){//cant afford explore

			explorePrompt.Hide(); //stop prompting for exploring, even in game

		}

	}

	public void GotCoins(int amount){
		
		if(gameplay.GameOn){//increment to achieivements only during the game
			gameCenterManager.CoinTaken();
		}

		coins+=amount;
		UpdateCoinGui();

		//update saved value
		PlayerPrefs.SetInt(coinPrefs,coins);

        //gamecenter
        if (coins > PlayerPrefs.GetInt(playerHighScoreCoins) && gameCenterManager.PlayerAuthenticated())
        {
            gameCenterManager.ReportCoins(coins);
            PlayerPrefs.SetInt(playerHighScoreCoins, coins);
        }

		// This runs on every gain while the balance is at least 50, not only when crossing it.
		if(AffordExplore()){

			communicationManager.InvokedCommunication();

		}

	}

	public bool TimeForReward(){

		 System.DateTime currentTime = System.DateTime.Now;
         System.TimeSpan elapsedTime = currentTime.Subtract(latestDropTime);

        Debug.Log("\nDrop hours: "+elapsedTime.TotalHours +" of "+hoursBetweenDrops);

		// Local time is used; for example, 5.5 hours since the last drop returns false.
		return elapsedTime.TotalHours>=hoursBetweenDrops;

	}

	public void TimedReward(){
		
		// The integer Range excludes its upper bound, so the +1 gives 3 to 10 coins inclusive.
		timedRewardCoins=Random.Range(minTimedRewardCoins,maxTimedRewardCoins+1);

		coinDropper.DropRow(timedRewardCoins,timedRewardPause);

		// The timestamp is renewed when the drop starts, restarting the six-hour wait.
		PlayerPrefs.SetString(timedRewardString,System.DateTime.Now.ToBinary().ToString());
		latestDropTime=System.DateTime.Now;

		Debug.Log("Dropping timed reward");

	}

	public bool AffordExplore(){

		return coins>=50;

	}

	public void UpdateCoinGui(){

		textHUD.text=coins.ToString();
		textMenu.text=textHUD.text;

		// Only for Russian are the labels rewritten, passing the coin count to RussianValue.
		if(languageManager.CurrentLanguage==SystemLanguage.Russian){
			labelHUD.text=languageManager.RussianValue(false,coins);
			labelMenu.text=labelHUD.text;
		}

	}

	public int WalletSize(){

		return coins;

	}
}
