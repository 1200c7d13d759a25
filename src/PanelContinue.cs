/*
 * Drives the continue offer shown when a stage is lost: it lists the tools named by the static
 * fields and lets the player spend owned tools, pay gold for them, open the spin panel or give up.
 * useTool, tool, price and spinBonus must be filled before the panel opens. OnEnter records the
 * loss once and lays out the tool icons, and a timer repeating every second shows the free spin
 * countdown. Use and Buy close through the base exit and hand their work to coroutines on
 * GameManager. OnExit clears spinBonus and starts GameManager's failure unless a spin reward was
 * won, and Fail may hold the player back once with a gold card reminder.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class PanelContinue : PanelBase
{
    /// <summary>
    /// When true, the tools are already owned and Use applies them. When false, the player must Buy
    /// them for price gold, and the counts are shown on the icons.
    /// </summary>
    public static bool useTool;
    /// <summary>
    /// Amounts per tool, matched by index to toolGo and toolCount; only entries above zero are
    /// shown.
    /// </summary>
    public static int[] tool = new int[3];
    public static int price;
    /// <summary>
    /// Any positive entry means a spin reward was won, which OnExit and Fail treat as not failing.
    /// OnExit zeroes every entry.
    /// </summary>
    public static int[] spinBonus = new int[3];

    public GameObject[] toolGo;
    public Text[] toolCount;
    public Text priceText;

    public GameObject use;
    public GameObject buy;

    private List<GameObject> showedTool;

    public GameObject spinSlot;
    private bool canEnterSpin;
    public Image[] spinImage;
    public Text[] spinText;

    public GameObject tipMask;
    public GameObject tipSlot;
    public Text tipText;
    public Font[] font;
    private bool isFirstExit;

    public Text timeText;

	private static Dictionary<string, int> hz;

    public override void OnEnter()
    {
        // isEndGame guards the loss report, so reopening this panel during the same game reports
        // the stage only once.
        if (!DataManager.isEndGame)
        {
            DataManager.isEndGame = true;
            SystemPorting.LoseStage(DataManager.stage);
        }
        if (!isGetData)
        {
            GetData();
        }
        if (canvas == null)
        {
            canvas = GetComponent<CanvasGroup>();
        }
        // DOComplete first finishes any tween still running on the panel, so a slide left from a
        // previous exit cannot fight the new slide in from y 1200.
        panel.DOComplete();
        panel.transform.localPosition = new Vector3(0, 1200, 0);
        panel.transform.DOLocalMove(new Vector3(0, 0, 0), 0.8f).SetEase(Ease.OutBack).Play();
        gameObject.SetActive(true);
        // Uses the same staggered button entry as the other panels: scale x grows from 0 after
        // 0.25 + 0.2 * i seconds, then a punch plays, then the scale resets to one.
        for (int i = 0; i < button.Length; i++)
        {
            button[i].transform.localScale = new Vector3(0, 1, 1);
            var temp1 = button[i].transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InQuad);
            var temp2 = button[i].transform.DOPunchScale(new Vector3(0.1f, 0f, 0f), 0.5f, 10, 1);
            GameObject temp = button[i];
            System.Action callBack = delegate
            {
                temp.transform.localScale = Vector3.one;
            };
            sequence[i] = DOTween.Sequence();
            sequence[i].AppendInterval(0.25f + 0.2f * i);
            sequence[i].Append(temp1);
            sequence[i].Append(temp2);
            sequence[i].OnComplete(() => { callBack(); });
            sequence[i].Play();
        }
        showedTool = new List<GameObject>();
        for (int i = 0; i < tool.Length; i++)
        {
            if (tool[i] > 0)
            {
                toolGo[i].SetActive(true);
                showedTool.Add(toolGo[i]);
                if (useTool)
                {
                    toolCount[i].gameObject.SetActive(false);
                }
                else
                {
                    toolCount[i].gameObject.SetActive(true);
                    toolCount[i].text = "x" + tool[i];
                }
            }
            else
            {
                toolGo[i].SetActive(false);
            }
        }
        // Only one or two shown tools are repositioned. With three, the icons keep whatever
        // positions they already have.
        if (showedTool.Count == 1)
        {
            showedTool[0].transform.localScale = Vector3.one;
            showedTool[0].transform.localPosition = new Vector3(-20, 0, 0);
        }
        else if (showedTool.Count == 2)
        {
            showedTool[0].transform.localScale = Vector3.one;
            showedTool[1].transform.localScale = Vector3.one;
            showedTool[0].transform.localPosition = new Vector3(-100, 0, 0);
            showedTool[1].transform.localPosition = new Vector3(80, 0, 0);
        }
        priceText.text = price.ToString();
        use.SetActive(useTool);
        buy.SetActive(!useTool);
        // Cancelling first keeps a reopened panel from stacking several timers that each fire
        // every second.
        CancelInvoke("ShowSpinTimer");
        InvokeRepeating("ShowSpinTimer",0,1);
        ShowSpinStatus();

        isFirstExit = true;
        tipMask.SetActive(false);
    }

    private void ShowSpinStatus()
    {
        // When DataManager reports true for index 1, the spin images and texts turn grey and Spin
        // ignores clicks.
        if (DataManager.GetToolStatus(1))
        {
            canEnterSpin = false;
            for (int i = 0; i < spinImage.Length; i++)
            {
                spinImage[i].color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
            }
            for (int i = 0; i < spinText.Length; i++)
            {
                spinText[i].color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
            }
        }
        else
        {
            canEnterSpin = true;
            for (int i = 0; i < spinImage.Length; i++)
            {
                spinImage[i].color = new Color(1f,1f,1f,1f);
            }
            for (int i = 0; i < spinText.Length; i++)
            {
                spinText[i].color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    public override void OnExit()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        panel.DOKill();
        panel.DOLocalMove(new Vector3(0, 1200, 0), 0.5f).SetEase(Ease.InBack).Play().OnComplete(() => { gameObject.SetActive(false); });
        for (int i = 0; i < sequence.Length; i++)
        {
            sequence[i].Complete();
        }

        // The spin rewards are read and reset in the same pass, so a won spin prevents failure
        // only for this one closing.
        bool isFail = true;
        for (int i = 0; i < spinBonus.Length; i++)
        {
            if (spinBonus[i] > 0)
            {
                isFail = false;
            }
            spinBonus[i] = 0;
        }
        if (isFail)
        {
            GameManager.instance.StartCoroutine(GameManager.instance.Fail());
        }
    }

    public void Use()
    {
        // Calling the base OnExit skips this class's override, so spinBonus is neither checked nor
        // cleared and GameManager.Fail is not started. The coroutine runs on GameManager, so it
        // does not depend on this panel staying active.
        base.OnExit();
        GameManager.instance.StartCoroutine(UseTool());
    }

    private IEnumerator UseTool()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.instance.PlaySound(SoundName.UseTool);
        // After a 0.5 s pause, each listed tool takes one unit from its stored count and is
        // applied once, whatever its amount in tool.
        for (int i = 0; i < tool.Length; i++)
        {
            if (tool[i] > 0)
            {
                DataManager.ChangeToolCount(i, -1);
                GameManager.instance.UseTool(i);
            }
        }
    }

    public void Buy()
    {
        // With too little gold, the panel stays open and the gold shop is pushed on top. On
        // success, the panel stack is cleared and touch is disabled while the purchase plays out.
        if (DataManager.GetGoldCount() >= price)
        {
            base.OnExit();
            PanelManager.instance.panelStack.Clear();
            GameManager.instance.canTouch = false;
            GameManager.instance.StartCoroutine(BuyTool());
        }
        else
        {
            PanelManager.instance.EnterPanel(PanelType.GoldShop);
        }
    }

    private IEnumerator BuyTool()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.instance.PlaySound(SoundName.UseTool);
        DataManager.ChangeGoldCount(-price);
        // Tools 0 and 1 are applied once if they are listed. Tool 2 is always passed to UseTool3
        // with its amount, even when that is zero. Gold is deducted, but stored tool counts do not
        // change.
        for (int i = 0; i < tool.Length; i++)
        {
            if (i < 2)
            {
                if (tool[i] > 0)
                {
                    GameManager.instance.UseTool(i);
                }
            }
            else
            {
                GameManager.instance.StartCoroutine(GameManager.instance.UseTool3(tool[i], 0, 1));
            }
        }
    }

    public void ShowTip()
    {
        tipSlot.transform.localPosition =new Vector3(0, 800, 0);
        tipSlot.transform.DOLocalMove(new Vector3(0, 50, 0), 0.8f).SetEase(Ease.OutBack).Play();
        tipMask.SetActive(true);

        string[] goldNumber = new string[]
        {
                "1 gold card",
                "1 oro tarjeta",
                "1 ouro cartão",
                "1 بطاقة ذهب ",
                "1 or carte",
                "1 ゴールド カード",
                "1 Gold Karte",
                "1 금 카드",
                "1 張金牌",
                "1 सोना कार्ड",
                "1 золото карта"
        };
        
        // i counts the gold cards left on the table and selects singular or plural wording. Zero
        // uses the plural, for example "0 gold cards".
        int i = 0;
        for(int index = 0; index < GameManager.instance.tableCardList.Count; index++)
        {
            if (GameManager.instance.tableCardList[index].GetComponent<Card>().isGold)
            {
                i++;
            }
        }

        if(i==1)
        {
            goldNumber = new string[]
            {
                "1 gold card",
                "1 oro tarjeta",
                "1 ouro cartão",
                "1 بطاقة ذهب ",
                "1 or carte",
                "1 ゴールド カード",
                "1 Gold Karte",
                "1 금 카드",
                "1 張金牌",
                "1 सोना कार्ड",
                "1 золото карта"
            };
        }
        else
        {
            goldNumber = new string[]
          {
                i+" gold cards",
                i+" oro Tarjetas",
                i+" ouro Cartões",
                i+"بطاقات ذهب ",
                i+" or cartes",
                i+" ゴールド カード",
                i+" Gold Karten",
                i+" 금 카드",
                i+" 張金牌",
                i+" सोना पत्ते",
                i+" золото карты"
          };
        }
        string[] zh = new string[]
        {
                string.Format("You only left {0}!", goldNumber[0]),
                string.Format("Solo has dejado {0}!", goldNumber[1]),
                string.Format("Você deixou apenas {0}!", goldNumber[2]),
                string.Format("لقد غادرت {0} فقط!", goldNumber[3]),
                string.Format("Vous ne laissiez que {0}!", goldNumber[4]),
                string.Format("あなたは{0}を残しました！", goldNumber[5]),
                string.Format("Sie haben nur noch {0}!", goldNumber[6]),
                string.Format("{0} 만 남았습니다.", goldNumber[7]),
                string.Format("你只剩下{0}了！", goldNumber[8]),
                string.Format("आपने केवल {0} छोड़ा है!", goldNumber[9]),
                string.Format("Осталось {0}!.", goldNumber[10])
        };
        // font[0] is the default; only the Indian choice switches to font[1]. If the saved
        // Language key matches no case, the device language chooses the text. Any device language
        // without a case, including simplified Chinese, falls back to English.
        tipText.font = font[0];
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English": //英语
                tipText.text = zh[0];
                break;
            case "Spanish": //西班牙语
                tipText.text = zh[1];
                break;
            case "Portuguese": //葡萄牙语
                tipText.text = zh[2];
                break;
            case "Arabic": //阿拉伯语
                tipText.text = zh[3];
                break;
            case "French": //法语
                tipText.text = zh[4];
                break;
            case "Japanese": //日语
                tipText.text = zh[5];
                break;
            case "German": //德语
                tipText.text = zh[6];
                break;
            case "Korean": //韩语
                tipText.text = zh[7];
                break;
            case "Chinese":  //中文
                tipText.text = zh[8];
                break;
            case "Indian":  //印度语
                tipText.text = zh[9];
                tipText.font = font[1];
                break;
            case "Russian":  //俄语
                tipText.text = zh[10];
                break;
            default:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        tipText.text = zh[1];
                        break;
                    case SystemLanguage.Portuguese:
                        tipText.text = zh[2];
                        break;
                    case SystemLanguage.Arabic:
                        tipText.text = zh[3];
                        break;
                    case SystemLanguage.French:
                        tipText.text = zh[4];
                        break;
                    case SystemLanguage.Japanese:
                        tipText.text = zh[5];
                        break;
                    case SystemLanguage.German:
                        tipText.text = zh[6];
                        break;
                    case SystemLanguage.Korean:
                        tipText.text = zh[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        tipText.text = zh[8];
                        break;
                    case SystemLanguage.Russian:
                        tipText.text = zh[10];
                        break;
                    default:
                        tipText.text = zh[0];
                        break;
                }
                break;
        }

    }

    public void Fail()
    {
        bool isFail = true;
        for (int i = 0; i < spinBonus.Length; i++)
        {
            if (spinBonus[i] > 0)
            {
                isFail = false;
            }
        }
        // A player with no spin reward and at most four cards on the table sees the gold card tip
        // on the first Fail press instead of leaving. isFirstExit is reset in OnEnter, so the next
        // press exits through ExitPanel.
        if (isFail && GameManager.instance.tableCardList.Count <= 4 && isFirstExit)
        {
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            isFirstExit = false;
            ShowTip();
        }
        else
        {
            tipMask.SetActive(false);
            PanelManager.instance.ExitPanel();
        }
    }

    public void Spin()
    {
        if (!canEnterSpin)
        {
            return;
        }
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Spin);
    }

    public void ShowSpinTimer()
    {
        timeText.gameObject.SetActive(true);
        // The countdown runs only while FreeSpin is 0. SpinSecond is treated as elapsed seconds
        // and capped at one hour, and reaching the cap sets CanSpin. The remaining time is 3600
        // minus that value, so SpinSecond 1000 leaves 2600 s, shown as 00:43:20.
        if (PlayerPrefs.GetInt("FreeSpin") == 0)
        {
            int count = PlayerPrefs.GetInt("SpinSecond");
            if (count >= 3600)
            {
                count = 3600;
                PlayerPrefs.SetInt("CanSpin", 1);
            }
            count = 3600 - count;
            timeText.text = (count / 3600).ToString("D2") +
                ":" + (count % 3600 / 60).ToString("D2") +
                ":" + (count % 60).ToString("D2");
        }
    }
}
