/*
 * Shows the farm's animal count over its capacity in a text label, refreshed on Start and whenever
 * DataManager raises OnChangeAnimal.
 */
using UnityEngine;
using UnityEngine.UI;

public class Capacity : MonoBehaviour {

    public Text capacityText;

    private bool ani = false;

    private void Awake() {
        DataManager.OnChangeAnimal += ShowCapacity;
    }

    private void OnDestroy() {
        // The event is static, so unsubscribing stops it from calling this destroyed component.
        DataManager.OnChangeAnimal -= ShowCapacity;
    }

    private void Start() {
        ShowCapacity();
    }

    private void ShowCapacity() {
        // Five animals in a farm of ten shows "5/10".
        capacityText.text = DataManager.GetAnimalAllCount() + "/" + DataManager.GetFarmCapacity();
    }

    /// <summary>
    /// 증축하러가기
    /// </summary>
    public void Add() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.FarmCapacity);
    }
}
