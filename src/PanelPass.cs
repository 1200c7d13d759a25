/*
 * Runs the level-complete panel: when it opens it records the result, plays an overshooting
 * pop-in, and then reveals the stars, the score and the buttons in timed steps. OnEnter first
 * calls ShowPiggyBank, which sets the flags that the star coroutines read later, and then calls
 * Initialize, which saves progress and starts the ShowStar and ShowScore coroutines. Each revealed
 * star can send a coin into the piggy bank once per stage and star. After the last star's coin, a
 * piggy bank tip panel may open. The coroutines run on AudioManager.instance instead of this
 * panel, and OnPause stops any star particles not yet shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class PanelPass : PanelBase {
    public GameObject exit;
    public GameObject cantClickPanel;
    public SkeletonGraphic girl;
    /// <summary>
    /// Static, so it is shared by every instance; once AddPiggyBankGold clears it, the "can
    /// collect" tip stays suppressed on later passes.
    /// </summary>
    public static bool piggyBankCanCollectTip = true;
    /// <summary>
    /// Static like the flag above, so the "full" tip opens at most once while this flag stays
    /// false.
    /// </summary>
    public static bool piggyBankFullTip = true;
    public GameObject piggyBankGo;
    public GameObject normalGo;
    /// <summary>
    /// Set only when the piggy bank view is shown, and checked before any coin is awarded.
    /// </summary>
    bool addPiggyBankGold;
    /// <summary>
    /// True when the current stage is listed in DataManager.hardLevel; this doubles each star's
    /// coin value.
    /// </summary>
    bool isHardLevel;
    public Text piggyBankGoldCountText;
    public GameObject goldEffect;
    public GameObject goldText;
    public GameObject piggyBankImage;

    /// <summary>
    /// The `canvas`, `panel`, `button`, `isGetData` and `GetData` members used here come from
    /// PanelBase.
    /// </summary>
    public override void OnEnter() {
        SystemPorting.OpenFullScreenAd();
        // For these five stages the rate prompt is flagged, but only while the saved "Rate" value
        // is still 0.
        if (DataManager.stage == 13 || DataManager.stage == 21 || DataManager.stage == 32 ||
            DataManager.stage == 45 || DataManager.stage == 54) {
            if (PlayerPrefs.GetInt("Rate") == 0) {
                LevelButtonManager.isRate = true;
            }
        }
        AudioManager.instance.PlaySound(SoundName.Pass);
        // The isEndGame guard reports the win only once, even if the panel is entered again before
        // the flag is cleared.
        if (!DataManager.isEndGame) {
            DataManager.isEndGame = true;
            SystemPorting.WinStage(DataManager.stage);
        }
        if (!isGetData) {
            GetData();
        }
        if (canvas == null) {
            canvas = GetComponent<CanvasGroup>();
        }
        // Finishes any leftover scale tween first, so the reset to zero below isn't overwritten by
        // an old tween.
        panel.DOComplete();
        panel.transform.localScale = Vector3.zero;
        // Overshoot chain 0 → 1.1 → 0.95 → 1.03 → 1, with a last 0.08 s hold at 1; the whole
        // pop-in takes about 1.0 s.
        panel.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
        {
            panel.transform.DOScale(Vector3.one * 0.95f, 0.28f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
            {
                panel.transform.DOScale(Vector3.one * 1.03f, 0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
                {
                    panel.transform.DOScale(Vector3.one, 0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
                    {
                        panel.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
                        {
                        });
                    });
                });
            });
        });
        gameObject.SetActive(true);
        // The buttons are hidden at scale zero, and any looping pulse from an earlier visit is
        // killed; ShowStar grows them again after the stars.
        button[0].transform.DOKill();
        button[0].transform.localScale = new Vector3(0, 0, 0);
        button[1].transform.DOKill();
        button[1].transform.localScale = new Vector3(0, 0, 0);
        // This must run before Initialize, because ShowStar reads isHardLevel and AddPiggyBankGold
        // reads addPiggyBankGold.
        ShowPiggyBank();
        Initialize();
        canShowParicle = true;
        // Random.Range with int arguments returns -10..9, so "pass" is picked for 1..9 (9 of 20
        // values, 45%) and "pass2" otherwise.
        girl.AnimationState.SetAnimation(0, UnityEngine.Random.Range(-10, 10) > 0 ? "pass" : "pass2", true);
    }

    void ShowPiggyBank() {
        addPiggyBankGold = false;
        isHardLevel = false;
        // normalGo and piggyBankGo are mutually exclusive, and both depend on the saved status of
        // stage 7.
        normalGo.SetActive(DataManager.GetStageStatus(7));
        piggyBankGo.SetActive(!DataManager.GetStageStatus(7));
        piggyBankImage.GetComponent<Image>().SetNativeSize();
        if (!DataManager.GetStageStatus(7)) {
            addPiggyBankGold = true;
        }
        // Linear scan that stops at the first match. An empty hardLevel array leaves isHardLevel
        // false.
        for (int i = 0; i < DataManager.hardLevel.Length; i++) {
            if (DataManager.stage == DataManager.hardLevel[i]) {
                isHardLevel = true;
                break;
            }
        }
        piggyBankGoldCountText.text = DataManager.GetPiggyBankGoldCount().ToString();
    }

    /// <summary>
    /// Awards `value` coins for star `index`. The PlayerPrefs key joins stage and index (stage 5,
    /// star 0 gives "AddPiggyBankGold5Star0"), so each star pays once per stage. The key is written
    /// before the first yield, so a second run cannot pay twice even if the animation is cut off.
    /// </summary>
    IEnumerator AddPiggyBankGold(int index, Vector3 pos, int value) {
        if (addPiggyBankGold && PlayerPrefs.GetInt("AddPiggyBankGold" + DataManager.stage + "Star" + index) == 0) {
            PlayerPrefs.SetInt("AddPiggyBankGold" + DataManager.stage + "Star" + index, 1);
            yield return new WaitForSeconds(0.5f);
            var effect = Instantiate(goldEffect);
            effect.transform.SetParent(transform);
            effect.transform.position = pos;
            effect.transform.localScale = Vector3.one;
            // The coin jumps in local space to a fixed point near the piggy bank while spinning
            // twice around Y, for 1 s in total.
            effect.transform.DOLocalJump(new Vector3(-23.8f, 122.2f, 0), effect.transform.localPosition.y + 200, 1, 1).Play();
            effect.transform.DORotate(new Vector3(0, 720, 0), 1, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
            yield return new WaitForSeconds(1f);
            // The cap is checked before adding, so the count can pass 60. For example, 58 plus a
            // third-star value of 4 gives 62.
            if (DataManager.GetPiggyBankGoldCount() < 60) {
                var text2 = Instantiate(goldText);
                text2.transform.SetParent(transform);
                text2.transform.position = effect.transform.position;
                text2.transform.localScale = Vector3.one;
                Destroy(effect);
                piggyBankImage.transform.DOScale(Vector3.one * 1.1f, 0.25f).SetLoops(2, LoopType.Yoyo).Play();
                AudioManager.instance.PlaySound(SoundName.GoldCollcet);
                text2.transform.DOLocalMoveY(150, 0.5f).Play();
                text2.GetComponent<Text>().text = "+" + value;
                text2.GetComponent<Text>().DOFade(0, 0.25f).SetDelay(0.25f).Play();
                Destroy(text2, 0.5f);
                DataManager.SetPiggyBankGoldCount(DataManager.GetPiggyBankGoldCount() + value);
                piggyBankGoldCountText.text = DataManager.GetPiggyBankGoldCount().ToString();
            } else {
                // At or above 60 the coin drops to a random point below and fades out, and nothing
                // is added to the count.
                effect.transform.DOLocalJump(new Vector3(UnityEngine.Random.RandomRange(-60,30), -100f, 0), effect.transform.localPosition.y + 150, 1, 1).Play();
                effect.transform.DORotate(new Vector3(0, 360, 0), 1, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
                effect.GetComponent<Image>().DOFade(0, 0.25f).SetDelay(0.75f).Play();
                Destroy(effect, 1);
            }
            yield return new WaitForSeconds(0.5f);
            // Only the last revealed star's coroutine checks the tips. With 3 stars that is index
            // 2. Because this sits inside the once-per-star branch, replaying a stage that was
            // already paid shows no tip.
            if (index == GameManager.instance.currentStarCount - 1) {
                // The full tip (count ≥ 60) takes priority. The collect tip is only for counts
                // from 30 to 59, and each tip passes PanelPiggyBank a flag array that selects one
                // text.
                if (piggyBankFullTip && DataManager.GetPiggyBankGoldCount() >= 60) {
                    piggyBankFullTip = false;
                    PanelPiggyBank.showText = new bool[] { false, false, true };
                    PanelManager.instance.EnterPanel(PanelType.PiggyBank);
                } else if (piggyBankCanCollectTip && DataManager.GetPiggyBankGoldCount() >= 30 && DataManager.GetPiggyBankGoldCount() < 60) {
                    piggyBankCanCollectTip = false;
                    PanelPiggyBank.showText = new bool[] { false, true, false };
                    PanelManager.instance.EnterPanel(PanelType.PiggyBank);
                }
            }
        }
    }

    public GameObject[] star;
    public Font[] font;
    /// <summary>
    /// Reads the score and star count that GameManager holds for the finished run and saves them
    /// for the current stage before anything is animated.
    /// </summary>
    void Initialize() {
        DataManager.SetStageScore(DataManager.stage, GameManager.instance.currentScore);
        DataManager.SetStageStars(DataManager.stage, GameManager.instance.currentStarCount);
        DataManager.SetStageStatus(DataManager.stage + 1, false);
        exit.SetActive(false);
        // The star and particle arrays share indices, so particle needs at least as many entries
        // as star.
        for (int i = 0; i < star.Length; i++) {
            star[i].SetActive(false);
            particle[i].SetActive(false);
        }
        ShowLevel();
        Showscore(0);
        // Both coroutines start at once and each waits 0.5 s, so the score count-up runs alongside
        // the star reveal.
        AudioManager.instance.StartCoroutine(ShowStar());
        AudioManager.instance.StartCoroutine(ShowScore());
    }

    public Text levelText;
    public Text scoreText;
    /// <summary>
    /// Picks the localized label from the saved "Language" string. If it is empty or unrecognized,
    /// the system language is used, and anything else falls back to the English entry at index 0.
    /// </summary>
    public void ShowLevel() {
        string[] level = new string[] { string.Format("Level {0}", DataManager.stage),string.Format("Nivel {0}", DataManager.stage), string.Format("Nível {0}", DataManager.stage) , string.Format("مستوى {0}", DataManager.stage),
            string.Format("Niveau {0}", DataManager.stage), string.Format("レベル{0}", DataManager.stage), string.Format("Level {0}", DataManager.stage), string.Format("레벨 {0}", DataManager.stage),
            string.Format("關卡{0}", DataManager.stage),  string.Format("स्तर {0}", DataManager.stage),string.Format("Уровень {0}", DataManager.stage),string.Format("Livello{0}", DataManager.stage)};
        // The font is reset to font[0] first, so font[1], which only the "Indian" case sets,
        // doesn't carry over from an earlier call.
        levelText.font = font[0];
        switch (PlayerPrefs.GetString("Language")) {
            case "English":
                levelText.text = level[0];
                break;
            case "Spanish":
                levelText.text = level[1];
                break;
            case "Portuguese":
                levelText.text = level[2];
                break;
            case "Arabic":
                levelText.text = level[3];
                break;
            case "French":
                levelText.text = level[4];
                break;
            case "Japanese":
                levelText.text = level[5];
                break;
            case "German":
                levelText.text = level[6];
                break;
            case "Korean":
                levelText.text = level[7];
                break;
            case "Chinese":
                levelText.text = level[8];
                break;
            case "Indian":
                levelText.text = level[9];
                levelText.font = font[1];
                break;
            case "Russian":
                levelText.text = level[10];
                break;
            case "Italian":
                levelText.text = level[11];
                break;
            default:
                // The system-language fallback has no case for index 9, so that entry is reached
                // only through the saved preference.
                switch (Application.systemLanguage) {
                    case SystemLanguage.Spanish:
                        levelText.text = level[1];
                        break;
                    case SystemLanguage.Portuguese:
                        levelText.text = level[2];
                        break;
                    case SystemLanguage.Arabic:
                        levelText.text = level[3];
                        break;
                    case SystemLanguage.French:
                        levelText.text = level[4];
                        break;
                    case SystemLanguage.Japanese:
                        levelText.text = level[5];
                        break;
                    case SystemLanguage.German:
                        levelText.text = level[6];
                        break;
                    case SystemLanguage.Korean:
                        levelText.text = level[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        levelText.text = level[8];
                        break;
                    case SystemLanguage.Russian:
                        levelText.text = level[10];
                        break;
                    case SystemLanguage.Italian:
                        levelText.text = level[11];
                        break;
                    default:
                        levelText.text = level[0];
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Formats scoreValue with "D5", which pads it to five digits (1234 → "01234"). ShowScore calls
    /// it on every tween update, so it rebuilds all twelve strings each frame.
    /// </summary>
    public void Showscore(int scoreValue) {
        string[] score = new string[] { string.Format("Score : {0}", scoreValue.ToString("D5")), string.Format("Puntuación : {0}", scoreValue.ToString("D5")),
            string.Format("Pontuação : {0}", scoreValue.ToString("D5")), string.Format("تسجيل : {0}", scoreValue.ToString("D5")),
            string.Format("Score : {0}", scoreValue.ToString("D5")), string.Format("スコア ：{0}", scoreValue.ToString("D5")),
            string.Format("Ergebnis : {0}", scoreValue.ToString("D5")), string.Format("점수  : {0}", scoreValue.ToString("D5")),
            string.Format("分數 ：{0}", scoreValue.ToString("D5")), string.Format("स्कोर : {0}", scoreValue.ToString("D5")) , string.Format("Оценка : {0}", scoreValue.ToString("D5")),
            string.Format("Punteggio : {0}", scoreValue.ToString("D5"))};
        // The level text keeps the font ShowLevel gave it.
        levelText.font = font[PlayerPrefs.GetString("Language") == "Indian" ? 1 : 0];
        // As in ShowLevel, it starts from font[0] and switches to font[1] only for "Indian".
        scoreText.font = font[0];
        switch (PlayerPrefs.GetString("Language")) {
            case "English":
                scoreText.text = score[0];
                break;
            case "Spanish":
                scoreText.text = score[1];
                break;
            case "Portuguese":
                scoreText.text = score[2];
                break;
            case "Arabic":
                scoreText.text = score[3];
                break;
            case "French":
                scoreText.text = score[4];
                break;
            case "Japanese":
                scoreText.text = score[5];
                break;
            case "German":
                scoreText.text = score[6];
                break;
            case "Korean":
                scoreText.text = score[7];
                break;
            case "Chinese":
                scoreText.text = score[8];
                break;
            case "Indian":
                scoreText.text = score[9];
                scoreText.font = font[1];
                break;
            case "Russian":
                scoreText.text = score[10];
                break;
            case "Italian":
                scoreText.text = score[11];
                break;
            default:
                switch (Application.systemLanguage) {
                    case SystemLanguage.Spanish:
                        scoreText.text = score[1];
                        break;
                    case SystemLanguage.Portuguese:
                        scoreText.text = score[2];
                        break;
                    case SystemLanguage.Arabic:
                        scoreText.text = score[3];
                        break;
                    case SystemLanguage.French:
                        scoreText.text = score[4];
                        break;
                    case SystemLanguage.Japanese:
                        scoreText.text = score[5];
                        break;
                    case SystemLanguage.German:
                        scoreText.text = score[6];
                        break;
                    case SystemLanguage.Korean:
                        scoreText.text = score[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        scoreText.text = score[8];
                        break;
                    case SystemLanguage.Russian:
                        scoreText.text = score[10];
                        break;
                    case SystemLanguage.Italian:
                        scoreText.text = score[11];
                        break;
                    default:
                        scoreText.text = score[0];
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Reveals the stars 0.6 s apart after a 0.5 s wait. Each star plays its own sound and starts
    /// its coin coroutine, and the coin values are 1/2/4, or 2/4/6 on hard stages (7 or 12 in
    /// total). The buttons follow after 1.5 s more; with 3 stars they start growing at 0.5 + 1.8 +
    /// 1.5 = 3.8 s.
    /// </summary>
    IEnumerator ShowStar() {
        yield return new WaitForSeconds(0.5f);
        // The particle coroutine uses the same 0.6 s step, so each particle lines up with its
        // star.
        AudioManager.instance.StartCoroutine(ShowStarParticle());
        for (int i = 0; i < GameManager.instance.currentStarCount; i++) {
            switch (i) {
                case 0:
                    AudioManager.instance.PlaySound(SoundName.PassStar1);
                    AudioManager.instance.StartCoroutine(AddPiggyBankGold(i, star[i].transform.position, isHardLevel ? 2 : 1));
                    break;
                case 1:
                    AudioManager.instance.PlaySound(SoundName.PassStar2);
                    AudioManager.instance.StartCoroutine(AddPiggyBankGold(i, star[i].transform.position, isHardLevel ? 4 : 2));
                    break;
                case 2:
                    AudioManager.instance.PlaySound(SoundName.PassStar3);
                    AudioManager.instance.StartCoroutine(AddPiggyBankGold(i, star[i].transform.position, isHardLevel ? 6 : 4));
                    break;
            }
            // X stays negative through the scale-down, so the star stays mirrored while it shrinks
            // from 1.5 to 1.
            star[i].transform.localScale = new Vector3(-1.5f, 1.5f, 1f);
            star[i].transform.DOScale(new Vector3(-1f, 1f, 1f), 0.35f).SetEase(Ease.InQuad).Play();
            star[i].transform.DOPunchScale(new Vector3(0.1f, -0.1f, 1f), 0.5f, 10, 1).SetDelay(0.35f).Play();
            star[i].SetActive(true);
            yield return new WaitForSeconds(0.6f);
        }
        yield return new WaitForSeconds(1.5f);
        // The exit control only appears from stage 3 on.
        exit.SetActive(DataManager.stage >= 3);
        button[0].transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.InQuad).Play().OnComplete(() =>
        {
            button[0].transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0f), 0.5f, 10, 1).Play().OnComplete(() =>
            {
                // Only stages 10, 16, 22 and so on get a looping pulse on button[0]. For stage 16,
                // (16 − 10) % 6 is 0.
                if (DataManager.stage >= 10 && (DataManager.stage - 10) % 6 == 0) {
                    button[0].transform.DOScale(new Vector3(1.05f, 0.95f, 1), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).Play();
                }
            });
        });
        button[1].transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.InQuad).Play().OnComplete(() =>
        {
            button[1].transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0f), 0.5f, 10, 1).Play().OnComplete(() =>
            {
                // button[1] always ends in an endless yoyo pulse, which OnEnter kills on the next
                // visit.
                button[1].transform.DOScale(new Vector3(1.05f, 0.95f, 1), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).Play();
            });
        });
    }
    public GameObject[] particle;
    /// <summary>
    /// canShowParicle is read again at each step, so once OnPause clears it, the remaining
    /// particles are set inactive instead of shown.
    /// </summary>
    IEnumerator ShowStarParticle() {
        for (int i = 0; i < GameManager.instance.currentStarCount; i++) {
            particle[i].SetActive(canShowParicle);
            yield return new WaitForSeconds(0.6f);
        }
        yield return new WaitForSeconds(0.2f);
    }
     bool canShowParicle;
    /// <summary>
    /// Counts from 0 up to the run's score over 2 s. The sound plays on every tween update, not
    /// once per point.
    /// </summary>
    IEnumerator ShowScore() {
        yield return new WaitForSeconds(0.5f);
        int scoreValue = 0;
        DOTween.To(() => scoreValue, x => scoreValue = x, GameManager.instance.currentScore, 2).Play().OnUpdate(() =>
        {
            AudioManager.instance.PlaySound(SoundName.PassScore);
            Showscore(scoreValue);
        });
    }

    /// <summary>
    /// Returns from the play scene to the level scene, like OnExit but without calling OnLoadScene
    /// first.
    /// </summary>
    public void Exit() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }

    public override void OnExit() {
        OnLoadScene();
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }

    /// <summary>
    /// For the first stages (below 3) it stays in the play scene: it clears the panels, moves to
    /// the next stage and reinitializes GameManager. From stage 3 on it flags the next-level entry,
    /// clears the three level-tool flags and loads the level scene.
    /// </summary>
    public void Next() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (DataManager.stage < 3) {
            PanelManager.instance.OnLoadScene();
            DataManager.stage++;
            GameManager.instance.ResetData();
            GameManager.instance.Initialize();
        } else {
            LevelButtonManager.isEnterNext = true;
            PanelLevel.isUseLevelTool[0] = false;
            PanelLevel.isUseLevelTool[1] = false;
            PanelLevel.isUseLevelTool[2] = false;
            SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
        }
    }

    public void Share() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SystemPorting.OpenShare();
    }

    /// <summary>
    /// The flag is cleared before the base pause, so a ShowStarParticle coroutine still running on
    /// AudioManager stops showing particles.
    /// </summary>
    public override void OnPause() {
        canShowParicle = false;    
        base.OnPause();
    }

}
