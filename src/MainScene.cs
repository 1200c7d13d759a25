/*
 * Drives the main menu: the play button picks the next scene from a stored press count, and the
 * more-games button opens either a panel or the platform page. Each path then fires
 * SystemPorting.onOpenMore, and this menu refreshes its badge from PanelPause.moreGameCount when
 * that fires.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainScene : MonoBehaviour
{
    public GameObject moreGameGo;
    public Text moreGameText;

    public MainScene()
    {
    }

    private System.Action showMoreGame;

    private void Awake()
    {
        // The handler is kept in showMoreGame so that OnDestroy can remove the same delegate
        // instance it added.
        SystemPorting.onOpenMore += showMoreGame = delegate
        {
            moreGameGo.SetActive(PanelPause.moreGameCount > 0);
            moreGameText.text = PanelPause.moreGameCount.ToString();
        };
    }

    private void OnDestroy()
    {
        SystemPorting.onOpenMore -= showMoreGame;
    }

    private void OnEnable()
    {
        moreGameGo.SetActive(PanelPause.moreGameCount > 0);
        moreGameText.text = PanelPause.moreGameCount.ToString();
    }

    public void PlayGame()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        // The count is increased before the check, so only the very first press goes straight to
        // Play and every later press goes to level select.
        PlayerPrefs.SetInt("PalyGameTimes", (PlayerPrefs.GetInt("PalyGameTimes") + 1));
        if (PlayerPrefs.GetInt("PalyGameTimes") == 1)
        {
            SceneManager.instance.LoadScene(SceneType.Main, SceneType.Play);
        }
        else
        {
            SceneManager.instance.LoadScene(SceneType.Main, SceneType.Level);
        }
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

        if (SystemPorting.onOpenMore != null)
            SystemPorting.onOpenMore();
    }
}
