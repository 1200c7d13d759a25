/*
 * Shows the piggy bank's gold count, swapping the gold graphic for a collect graphic and pulsing
 * once the count reaches 60. OnEnable also runs on each DataManager.OnPiggyBankGoldChange, so
 * every change rebuilds the whole state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PiggyBankIcon : MonoBehaviour
{
    public GameObject iconSelf;
    public Image slotImage;
    public Text countText;
    public GameObject gold;
    public GameObject collect;
    
    void Awake() {
        DataManager.OnPiggyBankGoldChange += OnEnable;
    }
    void OnDestroy() {
        DataManager.OnPiggyBankGoldChange -= OnEnable;
    }

    void OnEnable()
    {
        // Stops any running pulse and resets scale so that repeated refreshes do not stack tweens.
        transform.DOKill();
        transform.localScale = Vector3.one;
        iconSelf.SetActive(!DataManager.GetStageStatus(7));
        slotImage.enabled = !DataManager.GetStageStatus(7);

        countText.text = DataManager.GetPiggyBankGoldCount().ToString();

        gold.SetActive(DataManager.GetPiggyBankGoldCount()<60);
        collect.SetActive(DataManager.GetPiggyBankGoldCount() >= 60);

        if (DataManager.GetPiggyBankGoldCount() >= 60)
        {
            // Four 0.5 s yoyo loops grow to 1.05 and back twice, after a 1 s delay.
            transform.DOScale(Vector3.one * 1.05f, 0.5f).
                Play().
                SetLoops(4, LoopType.Yoyo).SetDelay(1f);
        }
    }
    public void Enter()
    {

        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        PanelPiggyBank.showText = new bool[] { true, false, false };
        PanelManager.instance.EnterPanel(PanelType.PiggyBank);
    }


}
