/*
 * Keeps a stack of UI panels that are children of this object, opening them by PanelType or by
 * name and closing the top one, and turns the Escape key into a back action. EnterPanel caches
 * each panel component the first time it is found, pauses the panel beneath and pushes the new
 * one. ExitPanel pops the top panel and resumes the one under it. Half-second flags reset by
 * Invoke block rapid repeats. In the Play scene EnterPanel clears GameManager.canTouch, and
 * ExitPanel sets it again once the stack is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class PanelManager : MonoBehaviour {
    public static PanelManager instance;
    /// <summary>
    /// Cleared by EnterPanel and set again by SetCanEnter 0.5 s later, so any EnterPanel call
    /// within that time is ignored, including the Pause panel opened by Escape.
    /// </summary>
    public bool canEnterPanel = true;
    /// <summary>
    /// Escape-key debounce used only by Update and reset by CanExit after 0.5 s; it is separate
    /// from canEnterPanel.
    /// </summary>
    private bool canExit = true;
    /// <summary>
    /// When false, ExitPanel does nothing, so neither exit buttons nor Escape can close the top
    /// panel.
    /// </summary>
    public static bool canExitPanel = true;

    internal Stack<PanelBase> panelStack;
    /// <summary>
    /// Panel components already found, by type, so the hierarchy is searched once per type.
    /// </summary>
    internal Dictionary<PanelType, PanelBase> panelList;

    private void Awake() {
        instance = this;
        panelList = new Dictionary<PanelType, PanelBase>();
        panelStack = new Stack<PanelBase>();
        // Found by absolute hierarchy path, and throws if that object is missing; a zero scale
        // hides it without deactivating it.
        GameObject dataManager = transform.Find("/Manager/DataManager").gameObject;
        dataManager.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="panelType">界面名字</param>
    public void EnterPanel(PanelType panelType) {
        if (!canEnterPanel) return;
        canEnterPanel = false;
        // Invoke looks the method up by name, so renaming SetCanEnter breaks the reset without a
        // compile error.
        Invoke("SetCanEnter", 0.5f);
        PanelBase panelBase;
        if (panelList.ContainsKey(panelType))
            panelBase = panelList[panelType];
        else {
            // Only direct children are searched, by the enum value's name, so each panel object
            // must be named exactly as its PanelType; otherwise panel is null and the next line
            // throws.
            Transform panel = transform.Find(panelType.ToString());
            panel.SetParent(transform);
            panel.localScale = Vector3.one;
            panelBase = panel.GetComponent<PanelBase>();
        }
        if (!panelList.ContainsKey(panelType))
            panelList.Add(panelType, panelBase);
        panelBase.transform.SetAsLastSibling();
        // The old top is paused before the new panel enters, and the push comes after OnEnter, so
        // Peek still returns the old panel during OnEnter.
        if (panelStack.Count > 0)
            panelStack.Peek().OnPause();
        panelBase.OnEnter();
        panelStack.Push(panelBase);
        if (SceneManager.instance.nowScene == SceneType.Play)
            GameManager.instance.canTouch = false;
    }

    /// <summary>
    /// Takes the panel's name as text; the enum overload's debounce and stacking rules still apply.
    /// </summary>
    public void EnterPanel(string panelTypeString) {
        PanelType panelType = GetPanelType(panelTypeString);
        EnterPanel(panelType);
    }

    void SetCanEnter() { canEnterPanel = true; }

    /// <summary>
    /// Plays the button sound, then maps the name to a PanelType. Names match the enum except
    /// PoolCapacity, which gives FarmCapacity; an unknown name, or null, gives Pass.
    /// </summary>
    PanelType GetPanelType(string panelTypeString) {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelType panelType;
        switch (panelTypeString) {
            case "Pause":
                panelType = PanelType.Pause;
                break;
            case "ToolUnLock":
                panelType = PanelType.ToolUnLock;
                break;
            case "ToolShop":
                panelType = PanelType.ToolShop;
                break;
            case "Gift":
                AudioManager.instance.PlaySound(SoundName.ButtonClick);
                panelType = PanelType.Gift;
                break;
            case "GiftBonus":
                panelType = PanelType.GiftBonus;
                break;
            case "LivesShop":
                panelType = PanelType.LivesShop;
                break;
            case "Help":
                panelType = PanelType.Help;
                break;
            case "Level":
                panelType = PanelType.Level;
                break;
            case "Rate":
                panelType = PanelType.Rate;
                break;
            case "Fail":
                panelType = PanelType.Fail;
                break;
            case "Skin":
                panelType = PanelType.Skin;
                break;
            case "Pass":
                panelType = PanelType.Pass;
                break;
            case "QuitLevel":
                panelType = PanelType.QuitLevel;
                break;
            case "GoldShop":
                panelType = PanelType.GoldShop;
                break;
            case "GoldGet":
                panelType = PanelType.GoldGet;
                break;
            case "SaleOff":
                AudioManager.instance.PlaySound(SoundName.ButtonClick);
                panelType = PanelType.SaleOff;
                break;
            case "ToolUseTip":
                panelType = PanelType.ToolUseTip;
                break;
            case "Language":
                panelType = PanelType.Language;
                break;
            case "BonusGet":
                panelType = PanelType.BonusGet;
                break;
            case "Food":
                panelType = PanelType.Food;
                break;
            case "Fish":
                panelType = PanelType.Fish;
                break;
            case "PoolCapacity":
                panelType = PanelType.FarmCapacity;
                break;
            case "DailyTask":
                panelType = PanelType.DailyTask;
                break;
            case "Achievement":
                panelType = PanelType.Achievement;
                break;
            default:
                panelType = PanelType.Pass;
                break;
        }
        return panelType;
    }

    /// <summary>
    /// 退出界面
    /// 栈
    /// </summary>
    public void ExitPanel() {
        if (!canExitPanel) return;
        if (panelStack.Count <= 0) return;
        panelStack.Pop().OnExit();
        // Example: with Pause above Level, closing Pause resumes Level; closing Level then empties
        // the stack and, in the Play scene, gives touch back to the game.
        if (panelStack.Count > 0)
            panelStack.Peek().OnResume();
        else if (SceneManager.instance.nowScene == SceneType.Play)
            GameManager.instance.canTouch = true;
    }

    /// <summary>
    /// Empties the stack on a scene change, calling each panel's OnLoadScene from the top down
    /// instead of OnExit, so no panel gets OnResume and canTouch is left as it is.
    /// </summary>
    public void OnLoadScene() {
        while (panelStack.Count > 0)
            panelStack.Pop().OnLoadScene();
    }
    private void CanExit() { canExit = true; }

    private void Update() {
        // With a panel open, Escape closes the top one unless it has a PanelRate component. With
        // nothing open the scene decides: Main shows the exit dialog, Level opens Pause, and Play
        // opens Pause unless the game is over.
        if (Input.GetKeyDown(KeyCode.Escape) && canExit) {
            canExit = false;
            Invoke("CanExit", 0.5f);
            if (panelStack.Count > 0) {
                if (panelStack.Peek().GetComponent<PanelRate>() == null)
                    ExitPanel();
            }
            else if (SceneManager.instance.nowScene == SceneType.Main) {
                if (DataManager.isTest)
                    Application.Quit();
                SystemPorting.OpenExitDialog();
            }
            else if (SceneManager.instance.nowScene == SceneType.Level) {
                AudioManager.instance.PlaySound(SoundName.ButtonClick);
                EnterPanel(PanelType.Pause);
            }
            else if (SceneManager.instance.nowScene == SceneType.Play && !GameManager.instance.isGameOver) {
                AudioManager.instance.PlaySound(SoundName.ButtonClick);
                EnterPanel(PanelType.Pause);
            }

        }
        if (DataManager.isTest && Input.GetKeyDown(KeyCode.A))
            EnterPanel(PanelType.BoxBonus);
        // Test only: a right click moves the saved language one step around a fixed loop that
        // returns from Russian to English; an unset or unknown value becomes Spanish. Example:
        // Korean becomes Indian.
        if (DataManager.isTest && Input.GetMouseButtonDown(1)) {
            string nowLanguage = PlayerPrefs.GetString("Language");
            switch (nowLanguage) {
                case "English":
                    nowLanguage = "Spanish";
                    break;
                case "Spanish":
                    nowLanguage = "Portuguese";
                    break;
                case "Portuguese":
                    nowLanguage = "Arabic";
                    break;
                case "Arabic":
                    nowLanguage = "French";
                    break;
                case "French":
                    nowLanguage = "Japanese";
                    break;
                case "Japanese":
                    nowLanguage = "German";
                    break;
                case "German":
                    nowLanguage = "Korean";
                    break;
                case "Korean":
                    nowLanguage = "Indian";
                    break;
                case "Indian":
                    nowLanguage = "Chinese";
                    break;
                case "Chinese":
                    nowLanguage = "Russian";
                    break;
                case "Russian":
                    nowLanguage = "English";
                    break;
                default:
                    nowLanguage = "Spanish";
                    break;
            }
            PlayerPrefs.SetString("Language", nowLanguage);
            DataManager.OnChangeLanguage();
        }
        // The same loop, driven by a second finger. Stationary is reported on every frame that
        // finger stays still, so the language advances once per such frame.
        if (DataManager.isTest && Input.touchCount >= 2) {
            if (Input.GetTouch(1).phase == TouchPhase.Stationary) {
                string nowLanguage = PlayerPrefs.GetString("Language");
                switch (nowLanguage) {
                    case "English":
                        nowLanguage = "Spanish";
                        break;
                    case "Spanish":
                        nowLanguage = "Portuguese";
                        break;
                    case "Portuguese":
                        nowLanguage = "Arabic";
                        break;
                    case "Arabic":
                        nowLanguage = "French";
                        break;
                    case "French":
                        nowLanguage = "Japanese";
                        break;
                    case "Japanese":
                        nowLanguage = "German";
                        break;
                    case "German":
                        nowLanguage = "Korean";
                        break;
                    case "Korean":
                        nowLanguage = "Indian";
                        break;
                    case "Indian":
                        nowLanguage = "Chinese";
                        break;
                    case "Chinese":
                        nowLanguage = "Russian";
                        break;
                    case "Russian":
                        nowLanguage = "English";
                        break;
                    default:
                        nowLanguage = "Spanish";
                        break;
                }
                PlayerPrefs.SetString("Language", nowLanguage);
                DataManager.OnChangeLanguage();
            }
        }
    }
}
