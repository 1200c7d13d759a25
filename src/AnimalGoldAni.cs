using UnityEngine;
using DG.Tweening;

/// <summary>
/// The coin Animal.Collect drops: it rises over the animal, pays its silver, then removes itself.
/// </summary>
public class AnimalGoldAni : MonoBehaviour
{
    public void PlayAni(Animal animal, int value)
    {
        transform.DOLocalMove(transform.localPosition + new Vector3(0, 80, 0), 0.6f).SetEase(Ease.OutQuad).Play().OnComplete(() =>
        {
            DataManager.ChangeSliverCount(value);
            AudioManager.instance.PlaySound(SoundName.GoldCollcet);
            Destroy(gameObject);
        });
    }
}
