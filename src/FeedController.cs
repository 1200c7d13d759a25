/*
 * Runs the farm screen: a tabbed shop for animals and food, the animals placed under the Farm
 * child, and the collect button. Animal counts live in DataManager, and this class builds one
 * GameObject per counted animal and keeps them in animalList by type. Counts and objects are kept
 * in step when animals are bought, sold or added from the static bonus list. Menus lock entries by
 * comparing a stage count from DataManager with per-type unlock thresholds. A one-second repeating
 * check shows the collect button while any animal is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FeedController : MonoBehaviour
{
    public static FeedController instance;
    public Text[] buttonText;
    public Image[] buttonImage;
    public GameObject[] menuSlot;
    public Image[] animalImage;
    public Sprite[] animalSprite;
    public Text[] animalPrice;
    public GameObject[] animalPriceGo;
    public GameObject[] animalLock;
    public Image[] foodImage;
    public Sprite[] foodSprite;
    public Text[] foodPrice;
    public GameObject[] foodPriceGo;
    public GameObject[] foodLock;
    public GameObject[] animalPrefab;
    public GameObject collectButton;

    public static int[] animalProducing = new int[] { 100, 175, 300, 550, 850, 1250, 1800 };
    /// <summary>
    /// Animal types waiting to be added, stored 1-based, so type 0 is stored as 1. AddAnimalBonus
    /// drains the list.
    /// </summary>
    public static List<int> bonus = new List<int>();
    public static int[] animalPriceValue = new int[] { 5, 12, 25, 50, 100, 200, 400 };
    /// <summary>
    /// Cost of each food type, indexed like the animal type it feeds. Awake may swap in a different
    /// table.
    /// </summary>
    private int[] foodPriceValue = new int[] { 50, 55, 60, 65, 70, 75, 80 };
    public static int[] unlockAnimalLevelValue = new int[] { 0, 20, 30, 40, 60, 80, 100 };
    private int[] unlockFoodLevelValue = new int[] { 0, 20, 30, 40, 60, 80, 100 };

    /// <summary>
    /// Spawned animal objects for each of the seven types. Each list is created on the first
    /// AddAnimal of its type, and its order follows the 1-based animal index, so the last element
    /// holds the highest index.
    /// </summary>
    List<GameObject>[] animalList = new List<GameObject>[7];
    /// <summary>
    /// Set at the end of Start and read by AddAnimalBonus.
    /// </summary>
    bool isStarted;

    void Awake() {
        instance = this;
        // Test mode zeroes every unlock threshold, so all animals and food show as unlocked.
        // unlockAnimalLevelValue is static, so this change reaches every reader.
        if (DataManager.isTest) {
            unlockAnimalLevelValue = new int[7];
            unlockFoodLevelValue = new int[7];
        }
        // A stored version above 1.29 switches to the steeper food price table.
        if (PlayerPrefs.GetFloat("Version") > 1.29f) {
            foodPriceValue = new int[] { 50, 75, 150, 350, 600, 950, 1450 };
        }
    }
    void Start() {
        // Starts on the food tab: index 1 is the food tab and is drawn white, while index 0 is
        // drawn grey.
        buttonText[1].color = new Color(1f, 1f, 1f);
        buttonImage[1].color = new Color(1f, 1f, 1f);
        buttonText[0].color = new Color(0.7f, 0.7f, 0.7f);
        buttonImage[0].color = new Color(0.7f, 0.7f, 0.7f);
        ShowFoodMenu();
        // Rebuilds the saved animals with 1-based indices, so a count of 3 gives indices 1, 2 and
        // 3.
        for (int i = 0; i < 7; i++) {
            for (int j = 0; j < DataManager.GetAniCount(i); j++) {
                AddAnimal(i, j + 1);
            }
        }
        // Calls SetCollet at once and then once per second.
        InvokeRepeating("SetCollet", 0, 1);
        isStarted = true;
    }
    /// <summary>
    /// Coroutines run by this component stop when its object is deactivated. Each enable therefore
    /// hides every feed marker, restarts each animal's MoveAni, and then adds any pending bonus
    /// animals.
    /// </summary>
    void OnEnable() {
        for (int i = 0; i < animalList.Length; i++) {
            if (animalList[i] != null) {
                for (int j = 0; j < animalList[i].Count; j++) {
                    animalList[i][j].GetComponent<Animal>().feedGo.SetActive(false);
                    StartCoroutine(animalList[i][j].GetComponent<Animal>().MoveAni());
                }
            }
        }
        AddAnimalBonus();
    }
    public void AddAnimalBonus() {
        // All or nothing: the whole bonus list is added only when all of it fits. With 48 animals,
        // 2 pending and capacity 50, 50 <= 50 adds both. With 3 pending, the capacity panel opens
        // and the list is kept for a later try.
        if (DataManager.GetAnimalAllCount() + bonus.Count <= DataManager.GetFarmCapacity()) {
            for (int i = 0; i < bonus.Count; i++) {
                DataManager.ChangeAniCount(bonus[i] - 1, 1);
                // Start builds the first visit's animals from the counts; later ones appear here.
                if (isStarted)
                    AddAnimal(bonus[i] - 1, DataManager.GetAniCount(bonus[i] - 1));
            }
            bonus.Clear();
        }
        else {
            PanelManager.instance.EnterPanel(PanelType.FarmCapacity);
        }
    }
    #region 按钮 
    public void AnimalButton() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        buttonText[1].color = new Color(0.7f, 0.7f, 0.7f);
        buttonImage[1].color = new Color(0.7f, 0.7f, 0.7f);
        buttonText[0].color = new Color(1f, 1f, 1f);
        buttonImage[0].color = new Color(1f, 1f, 1f);
        ShowAnimalMenu();
    }
    public void FoodButton() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        buttonText[1].color = new Color(1f, 1f, 1f);
        buttonImage[1].color = new Color(1f, 1f, 1f);
        buttonText[0].color = new Color(0.7f, 0.7f, 0.7f);
        buttonImage[0].color = new Color(0.7f, 0.7f, 0.7f);
        ShowFoodMenu();
    }
    /// <summary>
    /// Shows the animal tab. passStage counts stages 1 to levelCount - 1 for which GetStageStatus
    /// is false, the state LevelButton treats as playable. Each animal stays locked until that
    /// count reaches its threshold.
    /// </summary>
    public void ShowAnimalMenu() {
        menuSlot[0].SetActive(true);
        menuSlot[1].SetActive(false);
        int passStage = 0;
        for (int i = 1; i < LevelButtonManager.levelCount; i++) {
            if (!DataManager.GetStageStatus(i)) {
                passStage += 1;
            }
        }
        for (int i = 0; i < animalImage.Length; i++) {
            animalPrice[i].text = animalPriceValue[i].ToString();
            // animalSprite holds a pair per animal: even index for unlocked, odd index for locked.
            // For i = 3 with threshold 40 and passStage 35, the sprite is 7, the lock shows and
            // the price hides.
            animalImage[i].sprite = animalSprite[i * 2 + ((passStage >= unlockAnimalLevelValue[i]) ? 0 : 1)];
            animalLock[i].SetActive(passStage < unlockAnimalLevelValue[i]);
            animalPriceGo[i].SetActive(passStage >= unlockAnimalLevelValue[i]);
        }
        // Moves the active tab's image to a later sibling so it draws over the inactive one.
        buttonImage[1].transform.SetSiblingIndex(0);
        buttonImage[0].transform.SetSiblingIndex(2);
    }
    /// <summary>
    /// Mirrors ShowAnimalMenu for the food tab, using foodSprite and the food thresholds.
    /// </summary>
    public void ShowFoodMenu() {
        menuSlot[0].SetActive(false);
        menuSlot[1].SetActive(true);
        int passStage = 0;
        for (int i = 1; i < LevelButtonManager.levelCount; i++) {
            if (!DataManager.GetStageStatus(i)) {
                passStage += 1;
            }
        }
        for (int i = 0; i < foodImage.Length; i++) {
            foodPrice[i].text = foodPriceValue[i].ToString();
            foodImage[i].sprite = foodSprite[i * 2 + ((passStage >= unlockFoodLevelValue[i]) ? 0 : 1)];
            foodLock[i].SetActive(passStage < unlockFoodLevelValue[i]);
            foodPriceGo[i].SetActive(passStage >= unlockFoodLevelValue[i]);
        }
        buttonImage[0].transform.SetSiblingIndex(0);
        buttonImage[1].transform.SetSiblingIndex(2);
    }
    /// <summary>
    /// Gold is checked before capacity, so a player short of gold sees the gold shop even when the
    /// farm is also full.
    /// </summary>
    public void BuyAnimal(int animalType) {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (DataManager.GetGoldCount() >= animalPriceValue[animalType]) {
            if (DataManager.GetAnimalAllCount() < DataManager.GetFarmCapacity()) {
                // The count is raised before AddAnimal so the new object gets the new highest
                // index, and that index's timer is reset afterwards.
                DataManager.ChangeGoldCount(-animalPriceValue[animalType]);
                DataManager.ChangeAniCount(animalType, 1);
                AddAnimal(animalType, DataManager.GetAniCount(animalType));
                DataManager.ResetAnimalTime(animalType, DataManager.GetAniCount(animalType));
            }
            else {
                PanelManager.instance.EnterPanel(PanelType.FarmCapacity);
            }
        }
        else {
            PanelManager.instance.EnterPanel(PanelType.GoldShop);
        }
    }
    /// <summary>
    /// Spawns one animal under the Farm child at a random spot. The int overload of Random.Range
    /// excludes its maximum, so x falls in -180..259 and y in -260..159. animalIndex is the 1-based
    /// slot passed on to SetAnimal.
    /// </summary>
    public void AddAnimal(int animalType, int animalIndex) {
        GameObject go = Instantiate(animalPrefab[animalType]);
        go.transform.SetParent(transform.Find("Farm"));
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(Random.Range(-180, 260), Random.Range(-260, 160), 0);
        go.GetComponent<Animal>().SetAnimal(animalType, animalIndex);
        if (animalList[animalType] == null) {
            animalList[animalType] = new List<GameObject>();
        }
        animalList[animalType].Add(go);
        go.SetActive(true);
    }
    /// <summary>
    /// Refunds a third of the price using integer division: 5 gives 1, 12 gives 4 and 25 gives 8.
    /// It marks the highest index hungry and destroys the last spawned object of that type, so it
    /// expects the list to hold at least one animal.
    /// </summary>
    public void SellAnimal(int animalType) {
        AudioManager.instance.PlaySound(SoundName.GoldCollcet);
        DataManager.ChangeGoldCount(animalPriceValue[animalType] / 3);
        DataManager.ChangeAniCount(animalType, -1);
        DataManager.SetAnimalHungry(animalType, animalList[animalType].Count, true);

        GameObject go = animalList[animalType][animalList[animalType].Count - 1];
        animalList[animalType].Remove(go);
        Destroy(go);
    }
    /// <summary>
    /// Food type n feeds animal type n. Gold and the click sound only come into play when the food
    /// is unlocked and an animal of that type is hungry; otherwise the call does nothing.
    /// </summary>
    public void BuyFood(int foodType) {
        int passStage = 0;
        for (int i = 1; i < LevelButtonManager.levelCount; i++) {
            if (!DataManager.GetStageStatus(i)) {
                passStage += 1;
            }
        }
        bool canFeed = false;
        Animal a = null;
        if (animalList[foodType] != null) {
            // The loop does not stop at the first match, so the last hungry animal in the list is
            // the one fed.
            for (int i = 0; i < animalList[foodType].Count; i++) {
                if (animalList[foodType][i].GetComponent<Animal>().GetAnimalStatus() == AnimalStatus.Hungry) {
                    canFeed = true;
                    a = animalList[foodType][i].GetComponent<Animal>();
                }
            }
        }
        if (passStage >= unlockFoodLevelValue[foodType] && canFeed) {
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            // Affordability counts each gold as 1000 silver: gold 1 and silver 20 give 1020,
            // enough for a price of 75. The price itself is charged through ChangeSliverCount.
            if (DataManager.GetGoldCount() * 1000 + DataManager.GetSliverCount() >= foodPriceValue[foodType]) {
                DataManager.ChangeSliverCount(-foodPriceValue[foodType]);
                a.Feed();
            }
            else {
                PanelManager.instance.EnterPanel(PanelType.GoldShop);
            }
        }
    }
    /// <summary>
    /// Shows the collect button while any animal is in Collect status. The break leaves only the
    /// inner loop, which does not change the result.
    /// </summary>
    public void SetCollet() {
        bool b = false;
        for (int i = 0; i < animalList.Length; i++) {
            if (animalList[i] != null) {
                for (int j = 0; j < animalList[i].Count; j++) {
                    if (animalList[i][j].GetComponent<Animal>().GetAnimalStatus() == AnimalStatus.Collect) {
                        b = true;
                        break;
                    }
                }
            }
        }
        collectButton.SetActive(b);
    }
    /// <summary>
    /// Collects from every animal whose status is Collect and leaves the others as they are.
    /// </summary>
    public void Collect() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        for (int i = 0; i < animalList.Length; i++) {
            if (animalList[i] != null) {
                for (int j = 0; j < animalList[i].Count; j++) {
                    if (animalList[i][j].GetComponent<Animal>().GetAnimalStatus() == AnimalStatus.Collect) {
                        animalList[i][j].GetComponent<Animal>().Collect();
                    }
                }
            }
        }
    }
    /// <summary>
    /// The chosen type is handed over through the static PanelAnimal.animalType, so it is set
    /// before the panel opens. Locked types do nothing.
    /// </summary>
    public void ShowAnimalPanel(int type) {
        int passStage = 0;
        for (int i = 1; i < LevelButtonManager.levelCount; i++) {
            if (!DataManager.GetStageStatus(i)) {
                passStage += 1;
            }
        }
        if (passStage >= unlockAnimalLevelValue[type]) {
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            PanelAnimal.animalType = type;
            PanelManager.instance.EnterPanel(PanelType.Animal);
        }
    }
    #endregion
}
