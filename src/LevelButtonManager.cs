/*
 * Positions the level map content so the player's current level is in view, recycles the three map
 * sections as the content scrolls, and picks the map's next action. Awake finds the highest locked
 * stage and lays out the sections for its page. SetPosY then records a scroll baseline after a
 * frame and shifts the content to that level, at 80 units per level. OnMove is called on scrolling
 * and by Next; it compares the content offset with that baseline and moves at most one section per
 * call. Next opens at most one panel per call, driven by shared static flags that it partly
 * clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Keeps three map sections on screen and recycles them as the player scrolls: a section that
/// leaves one end is moved to the other end by height. The three sections together cover buttonCount
/// levels (one page, height tall), so a moved section shows the levels one page further.
/// </summary>
public class LevelButtonManager : MonoBehaviour
{
    /// <summary>
    /// Set by GetNowLevel to the highest locked stage, moved one past any multiple of buttonCount.
    /// It is left unchanged when no stage is locked, so it is 0 before any locked stage has been
    /// found.
    /// </summary>
    private int nowLevel;
    [SerializeField] public static int levelCount = 500;
    public GameObject[] mapSliced;
    /// <summary>
    /// Hold the sections in the down, mid and top roles. ShowMap and OnMove rotate these references
    /// whenever a section is moved, and keep top as the first sibling and down as the last.
    /// </summary>
    private GameObject downMap;
    private GameObject midMap;
    private GameObject topMap;
    /// <summary>
    /// Level offset, set by ShowMap from nowLevel's place on its page, that SetPosY applies to the
    /// content at 80 units per level.
    /// </summary>
    private float distance;
    /// <summary>
    /// Scroll baseline that OnMove measures the content's y against; it shifts by one section gap
    /// each time a section is recycled.
    /// </summary>
    private float posY;
    /// <summary>
    /// isMove and index are set together in OnMove's first block and consumed in its second block
    /// within the same call. Index 1 moves the top section down, and -1 moves the down section up.
    /// </summary>
    private bool isMove;
    private int index;

    /// <summary>
    /// Height of one page of buttonCount levels, which is the step a section is moved by. topPos
    /// and bottomPos clamp the content's local y.
    /// </summary>
    private float height = 5884.49f;
    private float topPos = 32101.8f;
    private float bottomPos = -12184.54f;
    private int buttonCount = 66;

    /// <summary>
    /// Start positions of the down, mid and top sections on page 0. The gaps between them are
    /// 2000.98 and 1908 units.
    /// </summary>
    private Vector3[] mapPos = new Vector3[3] { new Vector3(0, -31725.49f, 500), new Vector3(0, -29724.51f, 500), new Vector3(0, -27816.51f, 500) };

    void Awake()
    {
        // The order matters because ShowMap reads nowLevel.
        GetNowLevel();
        ShowMap(nowLevel);
    }

    private void OnEnable()
    {
        // Counts each time the map is enabled; Next compares this count with showDownloadAdRate
        // and resets it.
        enterLevelSceneCount++;
        GetNowLevel();
    }

    private void GetNowLevel()
    {
        // get max Level that still be locked
        for (int i = levelCount;i > 0;i--)
        {
            if (!DataManager.GetStageStatus(i))
            {
                nowLevel = i;
                // Example: if stage 66 is the highest locked stage, 66 % 66 == 0, so nowLevel
                // becomes 67, which is on the next page.
                if (nowLevel % buttonCount == 0)
                {
                    nowLevel += 1;
                }
                break;
            }
        }
    }

    public static bool isEnterNext;
    public static bool isRetry;
    public static bool isSale;
    public static bool isRate;
    public static int enterLevelSceneCount;

    private void ShowMap(int nowLevel)
    {
        // Integer division picks the page. For nowLevel 70, 70 / 66 = 1, so the content moves down
        // one height, every section moves up one height, and each section is told it is on page 1.
        transform.localPosition -= new Vector3(0, height * (nowLevel / buttonCount), 0);
        for (int i = 0; i < mapSliced.Length; i++)
        {
            mapSliced[i].transform.localPosition = mapPos[i] + new Vector3(0, height * (nowLevel / buttonCount), 0);
            mapSliced[i].GetComponent<MapSliced>().index = (nowLevel / buttonCount);
            mapSliced[i].GetComponent<MapSliced>().SetLevelButton();
        }

        topMap = mapSliced[2];
        midMap = mapSliced[1];
        downMap = mapSliced[0];

        // The remainder decides which section shows the level. For 70, the remainder 70 % 66 = 4
        // falls here: the top section drops below the others and shows the previous page's
        // buttons. distance becomes 10.5 - 4 = 6.5, so SetPosY raises the content by 520 units.
        if (nowLevel % buttonCount >= 0 && nowLevel % buttonCount <= 21)
        {
            //倒置
            topMap.transform.localPosition -= new Vector3(0, height, 0);
            topMap.GetComponent<MapSliced>().ChangeButton(-1);

            var temp = topMap;
            topMap = midMap;
            midMap = downMap;
            downMap = temp;
            distance = 10.5f - nowLevel % buttonCount;
        }
        else if (nowLevel % buttonCount >= 22 && nowLevel % buttonCount <= 44)
        {
            // For level 30, the remainder 30 gives distance 11 - 8 = 3. The content moves down by
            // the 2000.98 gap between the down and mid start positions.
            transform.localPosition += new Vector3(0, -(mapPos[1].y - mapPos[0].y), 0);
            distance = 11f - (nowLevel % buttonCount - 22);
        }
        else
        {
            // For remainders 45 to 65, the down section rises above the others and shows the next
            // page's buttons, and the content moves down by 3908.98. For example, remainder 50
            // gives distance 11 - 5 = 6.
            downMap.transform.localPosition += new Vector3(0, height, 0);
            transform.localPosition += new Vector3(0, -(mapPos[2].y - mapPos[0].y), 0);
            downMap.GetComponent<MapSliced>().ChangeButton(1);

            var temp = downMap;
            downMap = midMap;
            midMap = topMap;
            topMap = temp;
            distance = 11 - (nowLevel % buttonCount - 45);
        }

        // Top goes first and down goes last in sibling order, so the down section draws over the
        // others.
        topMap.transform.SetAsFirstSibling();
        downMap.transform.SetAsLastSibling();
        StartCoroutine(SetPosY());
    }

    private IEnumerator SetPosY()
    {
        // Waits until the end of the frame before reading the mid section's size.
        yield return new WaitForEndOfFrame();
        // posY is the scroll baseline: content y minus half of how far the mid section exceeds
        // 1280. A section a third of 5884.49 tall gives 340.75.
        posY = transform.localPosition.y - (midMap.GetComponent<RectTransform>().sizeDelta.y - 1280) / 2;
        // Moves the content by distance levels at 80 units each, then lets OnMove recycle a
        // section and clamp the position.
        transform.localPosition += new Vector3(0, distance * 80, 0);
        OnMove();
    }

    public void OnMove()
    {

        if (!isMove)
        {
            // This local height is the mid section's size and is used only for the threshold; the
            // moves below use the page height field. For a section 1961.5 units tall, the content
            // must move about 1020 units from posY to trigger a move.
            float height = midMap.GetComponent<RectTransform>().sizeDelta.y;
            if (transform.localPosition.y - posY > height * 0.52f)
            {

                // Shifts the baseline by the gap between mid and down, so the next threshold is
                // measured from the new middle section.
                posY += midMap.transform.localPosition.y - downMap.transform.localPosition.y;

                index = 1;
                isMove = true;

            }
            else if (transform.localPosition.y - posY < -height * 0.52f)
            {

                posY -= topMap.transform.localPosition.y - midMap.transform.localPosition.y;

                index = -1;
                isMove = true;
            }
        }

        if (isMove)
        {
            // Only one section moves per call, so a scroll jump larger than one section needs
            // further calls.
            isMove = false;

            if (index == -1)
            {
                // The down section moves above the top by one page height and shows the next page
                // of buttons, then takes the top role.
                downMap.transform.localPosition += new Vector3(0, height, 0);
                downMap.GetComponent<MapSliced>().ChangeButton(1);

                GameObject temp = downMap;
                downMap = midMap;
                midMap = topMap;
                topMap = temp;

                topMap.transform.SetAsFirstSibling();
                downMap.transform.SetAsLastSibling();

            }
            else
            {
                // The top section moves below the down section by one page height and shows the
                // previous page of buttons, then takes the down role.
                topMap.transform.localPosition -= new Vector3(0, height, 0);
                topMap.GetComponent<MapSliced>().ChangeButton(-1);

                GameObject temp = topMap;
                topMap = midMap;
                midMap = downMap;
                downMap = temp;
                topMap.transform.SetAsFirstSibling();
                downMap.transform.SetAsLastSibling();
            }
            index = 0;
        }

        // Clamps the content so it cannot scroll past topPos or bottomPos.
        if (transform.localPosition.y > topPos)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, topPos, transform.localPosition.z);
        }

        if (transform.localPosition.y < bottomPos)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, bottomPos, transform.localPosition.z);
        }
    }

    public void Next()
    {

        // Only one panel opens per call, in this priority order. The piggy bank tip shows once,
        // through a PlayerPrefs flag, and only once stage 7 is open.
        if (IsOpenBox())
        {
            PanelManager.instance.EnterPanel(PanelType.BoxBonus);
        }
        else if (!DataManager.GetStageStatus(7) && PlayerPrefs.GetInt("PiggyBankTip") == 0)
        {
            PlayerPrefs.SetInt("PiggyBankTip", 1);
            PanelPiggyBank.showText = new bool[3] { true, false, false };
            PanelManager.instance.EnterPanel(PanelType.PiggyBank);
        }
        else if (isRate)
        {
            isRate = false;
            PanelManager.instance.EnterPanel(PanelType.Rate);
        }
        //下载游戏广告
        else if (enterLevelSceneCount >= DataManager.showDownloadAdRate && PanelDownload.isLoaded && !DataManager.GetStageStatus(DataManager.showDownloadAdLevel) && DataManager.CanShowAD())
        {
            // The ad shows once the visit count reaches showDownloadAdRate, or on the first visit
            // after it where the ad can show; resetting the count here starts it again.
            enterLevelSceneCount = 0;
            PanelManager.instance.EnterPanel(PanelType.Download);
        }
        //限时打折
        else if (isSale)
        {
            PanelManager.instance.EnterPanel(PanelType.SaleOff);
        }
        else if (isEnterNext)
        {

            // Nothing happens at the last stage. Otherwise the content moves down one level step
            // of 80 units, the same step SetPosY uses, before the panel opens.
            if (DataManager.stage < levelCount)
            {
                DataManager.stage++;
                transform.localPosition -= new Vector3(0, 80, 0);
                OnMove();
                StartCoroutine(NextLevel());
            }
        }
        else if (isRetry)
        {
            // A retry opens the hard level panel when the current stage is listed in hardLevel,
            // and the normal panel otherwise.
            bool isHardLevel = false;
            for (int i = 0; i < DataManager.hardLevel.Length; i++)
            {
                if (DataManager.stage == DataManager.hardLevel[i])
                {
                    isHardLevel = true;
                    break;
                }
            }
            if (isHardLevel)
            {
                PanelManager.instance.EnterPanel(PanelType.LevelHard);
            }
            else
            {
                PanelManager.instance.EnterPanel(PanelType.Level);
            }
        }
        // These three flags are cleared whichever branch ran, so a pending next, retry or sale
        // request is dropped when another panel took priority. isRate is cleared only in its own
        // branch.
        isRetry = false;
        isEnterNext = false;
        isSale = false;
    }

    public GameObject eventSystem;

    private IEnumerator NextLevel()
    {
        // Input is off for the 1.8 seconds before the level panel opens and is turned back on
        // afterwards.
        eventSystem.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.6f);
        AudioManager.instance.PlaySound(SoundName.LevelNext);
        yield return new WaitForSeconds(1.2f);

        bool isHardLevel = false;
        for (int i = 0; i < DataManager.hardLevel.Length; i++)
        {
            if (DataManager.stage == DataManager.hardLevel[i])
            {
                isHardLevel = true;
                break;
            }
        }
        if (isHardLevel)
        {
            PanelManager.instance.EnterPanel(PanelType.LevelHard);
        }
        else
        {
            PanelManager.instance.EnterPanel(PanelType.Level);
        }

        eventSystem.gameObject.SetActive(true);
    }

    private LevelBox[] levelBox;
    bool IsOpenBox()
    {
        // Only active children are found. Every box's ShowBox is called, without stopping at the
        // first true result.
        levelBox = GetComponentsInChildren<LevelBox>();
        bool showBox = false;
        for (int i = 0; i < levelBox.Length; i++)
        {
            if (levelBox[i].ShowBox())
            {
                showBox = true;
            }
        }
        return showBox;
    }

}
