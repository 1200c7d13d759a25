/*
 * Drives the pause menu: on entry it slides the panel and buttons in with staggered DOTween
 * animations, then refreshes the scene-specific buttons, the language flag, the sound toggles, the
 * more-games badge and a rotating ad image. LoadUrl fetches a '*'-separated ad list, loads each
 * image from a PNG cache or downloads and caches it, then orders the ads by how often each was
 * opened. The ad on show advances at most once a minute, timed by a PlayerPrefs timestamp that
 * GetData seeds and ChangeIndex renews.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelPause : PanelBase
{
    private Vector3[] originalPos;

    private Vector3 panelOriginalPos;
    public GameObject moreGameGo;
    public Text moreGameText;

    public static int moreGameCount;

    public Image adImage;

    public bool isLoaded = false;
    /// <summary>
    /// ADSprite and ADText are parallel lists: entry k of each belongs to the same ad, and the sort
    /// in LoadUrl swaps them together.
    /// </summary>
    public List<Sprite> ADSprite;
    public List<string> ADText;


    int showIndex = 0;

    public GameObject AdGo;


    private int linkIndex;

    private string urlString = "http://ads.example/left_ad/left_ad.php?id=1&lang=en";

    public GameObject buttonMainMenu;
    public GameObject buttonQiutLevel;
    public GameObject buttonQiutGame;
    public GameObject buttonResume;
    public GameObject buttonMoreGame;

    public GameObject backToMap;
    public GameObject backToGame;
    public GameObject backToMain;

    public Image languageImag;
    public Sprite[] languageSprite;

    public GameObject musicOn;
    public GameObject musicOff;

    public GameObject soundOn;
    public GameObject soundOff;

    public override void GetData()
    {
        // Seeding the timestamp here means the first ad rotation in ChangeIndex needs a full
        // minute after GetData runs.
        PlayerPrefs.SetInt("PauseADDay", System.DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt("PauseADHour", System.DateTime.Now.Hour);
        PlayerPrefs.SetInt("PauseADMin", System.DateTime.Now.Minute);
        PlayerPrefs.SetInt("PauseADSec", System.DateTime.Now.Second);
        base.GetData();

        originalPos = new Vector3[button.Length];
        for (int i = 0; i < originalPos.Length; i++)
        {
            originalPos[i] = button[i].transform.localPosition;
        }

        panelOriginalPos = panel.transform.localPosition;

        DataManager.OnChangeLanguage += ShowLanguage;
        SystemPorting.onOpenMore += ShowMoreGame;
    }

    void OnDestroy()
    {
        DataManager.OnChangeLanguage -= ShowLanguage;
        SystemPorting.onOpenMore -= ShowMoreGame;
    }

    public override void OnEnter()
    {
        if (!isGetData) GetData();

        ShowButton();
        ShowSwitch();

        if (canvas == null)
            canvas = GetComponent<CanvasGroup>();

        // Buttons go back to their resting positions first because the From() tweens animate from
        // an offset toward the current position. Without this, a slide cut short earlier would
        // shift where the buttons stop.
        for (int i = 0; i < originalPos.Length; i++)
        {
            button[i].transform.localPosition = originalPos[i];
        }

        panel.transform.localPosition = panelOriginalPos;

        // From() starts the panel at x = -800 and slides it to its resting x over 0.5 seconds.
        panel.DOLocalMoveX(-800, 0.5f).SetEase(Ease.OutBack).From().Play().OnComplete(() => { });

        gameObject.SetActive(true);

        for (int i = 0; i < button.Length; i++)
        {
            Tween tween =
                button[i].transform.DOLocalMove(originalPos[i] + new Vector3(-500, 0, 0), 0.4f).From()
                    .SetEase(Ease.OutBack);


            // Per-iteration copies are needed because all closures share the for loop's i, so the
            // callback would otherwise see i's final value when it runs later.
            GameObject temp = button[i];
            Vector3 temOriPos = originalPos[i];

            System.Action callBack = () =>
            {
                temp.transform.localPosition = temOriPos;
            };

            sequence[i] = DOTween.Sequence();
            // Delay is 0.2 s for buttons 0 and 1, then 0.1 s more for each later button, so button
            // 2 waits 0.3 s and button 3 waits 0.4 s.
            sequence[i].AppendInterval(0.2f + 0.1f * (i < 2 ? 0 : i - 1));

            sequence[i].Append(tween);

            // This also runs when OnExit forces Complete, snapping the button to rest.
            sequence[i].OnComplete(() =>
            {
                callBack();
            });
            sequence[i].Play();
        }

        ShowLanguage();
        ShowMoreGame();

        ShowAD();
    }

    /// <summary>
    /// Reads the response as '*'-separated pieces taken in pairs: an even piece carrying an id
    /// after '=', followed by that ad's image URL. With 5 pieces the loop runs i = 1..2, reads
    /// pairs (0,1) and (2,3), and ignores piece 4.
    /// </summary>
    public IEnumerator LoadUrl()
    {
        isLoaded = false;
        WWW www = new WWW(urlString);
        yield return www;
        string[] s = www.text.Split('*');
        ADSprite = new List<Sprite>();
        ADText = new List<string>();

        for (int i = 1; i <= s.Length / 2; i++)
        {
            if (s[i * 2 - 2].Split('=')[1] == "ppp.farm.solitaire")
                continue;

            string adId = s[i * 2 - 2].Split('=')[1];
            // The id becomes part of a cache file name, so any id that fails the check is skipped.
            if (!IsFileNamePart(adId))
                continue;


            Texture2D textrue = new Texture2D(480, 853);

            // The cached copy in persistentDataPath, named by the id followed by Pause.png, is
            // tried first.
            WWW loadLoaclTextrue =
                new WWW("file:///" + Application.persistentDataPath + "/" + adId + "Pause.png");
            yield return loadLoaclTextrue;
            bool isLoadTextrue = true;
            if (loadLoaclTextrue.error == null)
            {
                textrue = loadLoaclTextrue.texture;
            }
            else
            {
                // On a cache miss the image is downloaded and saved as a PNG at that same path, so
                // later runs load it locally.
                WWW textruePath = new WWW(s[i * 2 - 1]);
                yield return textruePath;
                if (textruePath.error == null)
                {
                    textrue = textruePath.texture;
                    string path = Application.persistentDataPath + "/" + adId + "Pause.png";
                    byte[] bytes = textrue.EncodeToPNG();
                    File.WriteAllBytes(path, bytes);
                }
                else
                {
                    isLoadTextrue = false;
                }
            }

            if (isLoadTextrue)
            {
                Sprite s1 = Sprite.Create(textrue, new Rect(0, 0, textrue.width, textrue.height), Vector2.zero);

                ADSprite.Add(s1);
                // The whole trimmed piece is kept, not just the id. It serves as the PlayerPrefs
                // key for the open count and as the string OpenAD opens.
                ADText.Add(s[i * 2 - 2].Trim());
            }
        }


        // Swapping whenever entry i's open count is below entry j's, across all pairs, leaves the
        // lists in ascending order, so less-opened ads come first. Keys that were never set count
        // as 0.
        for (int i = 0; i < ADSprite.Count; i++)
        {
            for (int j = 0; j < ADSprite.Count; j++)
            {
                if (PlayerPrefs.GetInt(ADText[i]) < PlayerPrefs.GetInt(ADText[j]))
                {
                    Sprite tempADSprite = ADSprite[i];
                    string tempADText = ADText[i];

                    ADSprite[i] = ADSprite[j];
                    ADText[i] = ADText[j];

                    ADSprite[j] = tempADSprite;
                    ADText[j] = tempADText;
                }
            }
        }

        if (ADSprite.Count > 0)
            isLoaded = true;
    }

    /// <summary>
    /// Accepts only a non-empty name with no invalid file name characters, slash, backslash or
    /// '..'. This keeps the cache path built from it a single file name directly under
    /// persistentDataPath.
    /// </summary>
    private static bool IsFileNamePart(string name)
    {
        return !string.IsNullOrEmpty(name)
               && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
               && name.IndexOf('/') < 0
               && name.IndexOf('\\') < 0
               && name.IndexOf("..", System.StringComparison.Ordinal) < 0;
    }

    /// <summary>
    /// Counts the seconds since the stored timestamp. Example: stored 10:00:30 and now 10:01:40 on
    /// the same day gives 60 + 10 = 70, which is at least 60, so the index advances and the
    /// timestamp restarts.
    /// </summary>
    void ChangeIndex()
    {
        int temp = (System.DateTime.Now.DayOfYear - PlayerPrefs.GetInt("PauseADDay")) * 3600 * 24
                     + (System.DateTime.Now.Hour - PlayerPrefs.GetInt("PauseADHour")) * 3600
                     + (System.DateTime.Now.Minute - PlayerPrefs.GetInt("PauseADMin")) * 60
                     + (System.DateTime.Now.Second - PlayerPrefs.GetInt("PauseADSec"));
        // A negative sum means the day of year wrapped at a new year, so the previous year's
        // length from DataManager.DaysOfLastYear is added, converted to seconds.
        if (temp < 0)
            temp += DataManager.DaysOfLastYear() * 3600 * 24;

        // Advances at most one step per call; ShowAD handles the wrap back to 0.
        if (isLoaded && !DataManager.GetStageStatus(8) && temp >= 60)
        {
            PlayerPrefs.SetInt("PauseADDay", System.DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("PauseADHour", System.DateTime.Now.Hour);
            PlayerPrefs.SetInt("PauseADMin", System.DateTime.Now.Minute);
            PlayerPrefs.SetInt("PauseADSec", System.DateTime.Now.Second);
            showIndex++;
        }
    }

    void ShowAD()
    {
        ChangeIndex();
        // The ad is shown only when ads are loaded and DataManager.GetStageStatus(8) is false, the
        // same test ChangeIndex uses.
        AdGo.SetActive(isLoaded && !DataManager.GetStageStatus(8));
        if (isLoaded && !DataManager.GetStageStatus(8))
        {
            if (showIndex >= ADSprite.Count)
                showIndex = 0;

            if (showIndex < ADSprite.Count)
            {
                linkIndex = showIndex;
                adImage.sprite = ADSprite[showIndex];
            }
            else
                Debug.Log("广告加载失败");
        }
    }

    public void OpenAD()
    {
        // Raises the stored open count for the ad on screen, which LoadUrl's next sort uses, then
        // opens the same string.
        PlayerPrefs.SetInt(ADText[linkIndex], PlayerPrefs.GetInt(ADText[linkIndex]) + 1);
        Application.OpenURL(ADText[linkIndex]);
    }

    public void ShowMoreGame()
    {
        moreGameText.text = moreGameCount.ToString();
        moreGameGo.SetActive(moreGameCount > 0);
    }

    public override void OnExit()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Slides the panel 800 units left over 0.25 s, then moves it back and deactivates it,
        // leaving it at its resting x.
        panel.DOLocalMoveX(panel.transform.localPosition.x - 800, 0.25f).SetEase(Ease.InBack).Play().OnComplete(() => {
            panel.transform.localPosition += new Vector3(800, 0, 0);
            gameObject.SetActive(false);
        });

        // Finishing the sequences runs their callbacks, so every button ends at rest even if the
        // menu closes mid-animation.
        for (int i = 0; i < sequence.Length; i++)
        {
            sequence[i].Complete();
        }
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    private void ShowButton()
    {
        // Each scene pair appears only in its own scene (Level, Play or Main). In any other scene
        // all six are hidden.
        buttonMainMenu.SetActive(SceneManager.instance.nowScene == SceneType.Level);

        buttonQiutLevel.SetActive(SceneManager.instance.nowScene == SceneType.Play);

        buttonQiutGame.SetActive(SceneManager.instance.nowScene == SceneType.Main);

        backToMap.SetActive(SceneManager.instance.nowScene == SceneType.Level);
        backToGame.SetActive(SceneManager.instance.nowScene == SceneType.Play);
        backToMain.SetActive(SceneManager.instance.nowScene == SceneType.Main);

        buttonMoreGame.SetActive(!DataManager.GetStageStatus(8));
    }

    private void ShowLanguage()
    {
        // Maps the saved language name to sprite indexes 0 to 11, so languageSprite needs at least
        // 12 entries. With no saved name or an unknown one, it falls back to the device language,
        // which has no case for index 8 and uses 0 for anything unlisted.
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                languageImag.sprite = languageSprite[0];
                break;
            case "Spanish":
                languageImag.sprite = languageSprite[1];
                break;
            case "Portuguese":
                languageImag.sprite = languageSprite[2];
                break;
            case "Arabic":
                languageImag.sprite = languageSprite[3];
                break;
            case "French":
                languageImag.sprite = languageSprite[4];
                break;
            case "Japanese":
                languageImag.sprite = languageSprite[5];
                break;
            case "German":
                languageImag.sprite = languageSprite[6];
                break;
            case "Korean":
                languageImag.sprite = languageSprite[7];
                break;
            case "Indian":
                languageImag.sprite = languageSprite[8];
                break;
            case "Chinese":
                languageImag.sprite = languageSprite[9];
                break;
            case "Russian":
                languageImag.sprite = languageSprite[10];
                break;
            case "Italian":
                languageImag.sprite = languageSprite[11];
                break;
            default:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        languageImag.sprite = languageSprite[1];
                        break;
                    case SystemLanguage.Portuguese:
                        languageImag.sprite = languageSprite[2];
                        break;
                    case SystemLanguage.Arabic:
                        languageImag.sprite = languageSprite[3];
                        break;
                    case SystemLanguage.French:
                        languageImag.sprite = languageSprite[4];
                        break;
                    case SystemLanguage.Japanese:
                        languageImag.sprite = languageSprite[5];
                        break;
                    case SystemLanguage.German:
                        languageImag.sprite = languageSprite[6];
                        break;
                    case SystemLanguage.Korean:
                        languageImag.sprite = languageSprite[7];
                        break;
                    case SystemLanguage.Chinese:
                        languageImag.sprite = languageSprite[9];
                        break;
                    case SystemLanguage.Russian:
                        languageImag.sprite = languageSprite[10];
                        break;
                    case SystemLanguage.Italian:
                        languageImag.sprite = languageSprite[11];
                        break;
                    default:
                        languageImag.sprite = languageSprite[0];
                        break;
                }

                break;
        }
    }

    public void ChangeMusicVolume(bool on)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PlayerPrefs.SetFloat("Music", on ? 1 : 0);
        AudioManager.instance.ChangeBGMVolume();
        ShowSwitch();
    }

    public void ChangeSoundVolume(bool on)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PlayerPrefs.SetFloat("Sound", on ? 1 : 0);
        ShowSwitch();
    }

    public void ShowSwitch()
    {
        // A missing key reads as 1, so the toggles show on until changed. Only a stored value of
        // exactly 1 counts as on, and each on/off pair is always opposite.
        musicOn.SetActive(PlayerPrefs.GetFloat("Music", 1) == 1);
        musicOff.SetActive(PlayerPrefs.GetFloat("Music", 1) != 1);
        soundOn.SetActive(PlayerPrefs.GetFloat("Sound", 1) == 1);
        soundOff.SetActive(PlayerPrefs.GetFloat("Sound", 1) != 1);
    }

    public void HelpHints()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Help);
    }

    public void Language()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Language);
    }

    public void MainMenu()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Level, SceneType.Main);
    }

    public void QiutLevel()
    {
        PanelManager.instance.ExitPanel();
        PanelManager.instance.EnterPanel(PanelType.QuitLevel);
    }

    public void QiutGame()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Opens the download panel when it has loaded and stage status 8 is false; otherwise it
        // shows the platform exit dialog.
        if (PanelDownload.isLoaded && !DataManager.GetStageStatus(8))
        {
            PanelManager.instance.EnterPanel(PanelType.Download);
        }
        else
        {
            SystemPorting.OpenExitDialog();
        }
    }

    public void Resume()
    {
        Exit();
    }

    public void MoreGame()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (PanelMoreGame.isLoaded)
        {
            PanelManager.instance.EnterPanel(PanelType.MoreGame);
        }
        else
        {
            SystemPorting.OpenMore();
        }
        // Raised on both paths, so pause panels that subscribed in GetData refresh their badge
        // through ShowMoreGame.
        if (SystemPorting.onOpenMore != null)
            SystemPorting.onOpenMore();
    }
}
