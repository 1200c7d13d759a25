/*
 * Animates an on-screen animal that wanders its pen, shows whether it is hungry, ready to collect
 * or producing, and handles feeding and collecting. SetAnimal stores the type and index that key
 * every DataManager lookup. It also starts a once-per-second refresh of the tip icons and the
 * movement loop. Each MoveAni cycle reads the status, picks animation and timing, waits, then
 * restarts itself. Feed stops that loop, resets the stored data and runs FeedAni, which restarts
 * it. Collect marks the animal hungry and spawns a gold effect.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;

public class Animal : MonoBehaviour
{
    /// <summary>
    /// Type and index together identify this animal in every DataManager call; both stay 0 until
    /// SetAnimal runs.
    /// </summary>
    internal int animalType;
    internal int animalIndex;

    public Canvas canvas;
    public GameObject hungryTip;
    public GameObject collectTip;
    public GameObject hungerSlider;
    public GameObject feedGo;
    public GameObject animalGold;
    public Image slider;


    public void SetAnimal(int type, int index)
    {
        animalType = type;
        animalIndex = index;
        // Calls ShowAnimalStatus by name at once and then every second; StopAllCoroutines does not
        // cancel it.
        InvokeRepeating("ShowAnimalStatus", 0, 1);

        StartCoroutine(MoveAni());
    }


    public virtual IEnumerator MoveAni()                             //移动动画                     
    {
        // Killing the old tween first keeps two tweens from driving the position at once.
        transform.DOKill();

        Vector3 targetPos = GetMoveTarget();

        SkeletonGraphic aniController = GetComponent<SkeletonGraphic>();

        // Travel time at 15 local units per second, e.g. a target 300 units away gives 20 seconds.
        float time = Vector3.Distance(transform.localPosition, targetPos) / 15;

        switch (GetAnimalStatus())
        {
            case AnimalStatus.Hungry:
                // A hungry animal does not move; it only plays its animation and waits half the
                // travel time.
                time /= 2;

                aniController.AnimationState.SetAnimation(0, "chicken_hangry", false);
                aniController.AnimationState.AddAnimation(0, "chicken_hangry2", true, 0);

                break;
            case AnimalStatus.Collect:
                aniController.AnimationState.SetAnimation(0, "chicken_walk", true);

                transform.DOLocalMove(targetPos, time).Play();

                // Flips the sprite: a positive x scale when the target lies to the left, a
                // negative one when it lies to the right.
                transform.localScale = new Vector3((targetPos.x < transform.localPosition.x ? Mathf.Abs(transform.localScale.x) : -Mathf.Abs(transform.localScale.x)), transform.localScale.y, 1);

                break;
            case AnimalStatus.Producing:

                aniController.AnimationState.SetAnimation(0, "chicken_fly2", false);
                aniController.AnimationState.AddAnimation(0, "chicken_walk", true, 0);

                // Producing halves both the tween and the wait, so it moves at double speed.
                transform.DOLocalMove(targetPos, time / 2).Play();
                time /= 2;

                transform.localScale = new Vector3((targetPos.x < transform.localPosition.x ? Mathf.Abs(transform.localScale.x) : -Mathf.Abs(transform.localScale.x)), transform.localScale.y, 1);

                break;
        }

        yield return new WaitForSeconds(time);


        // Restarting instead of looping makes each cycle re-read the status; Feed's
        // StopAllCoroutines is what ends the chain.
        StartCoroutine(MoveAni());
    }

    void Update()
    {
        // Lower animals draw on top, e.g. y = -100 gives order 300 and y = 100 gives 100.
        canvas.sortingOrder = 200 - (int)transform.localPosition.y;

        // Fill is the share of the interval left, e.g. interval 60 and time 15 give 0.75.
        ShowHungerSlider((DataManager.collectInterval - DataManager.GetAnimalTime(animalType, animalIndex)) / (DataManager.collectInterval * 1f));

        // Counter-scaling keeps the slider's size and stops it mirroring when the sprite flips.
        hungerSlider.transform.localScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1 / transform.localScale.z);
    }

    public Vector3 GetMoveTarget()
    {
        Vector3 newPos;
        do
        {
            // Integer Random.Range excludes the max, so x lies in -180..149 and y in -110..139;
            // points nearer than 200 units are redrawn.
            newPos = new Vector3(Random.Range(-180, 150), Random.Range(-110, 140));
        } while (Vector3.Distance(transform.localPosition, newPos) < 200);
        return newPos;
    }

    public AnimalStatus GetAnimalStatus()
    {
        // Hungry is checked first, so it wins over Collect.
        if (DataManager.GetAnimalHungry(animalType, animalIndex))
            return AnimalStatus.Hungry;
        else if (DataManager.GetAnimalTime(animalType, animalIndex) >= DataManager.collectInterval)
            return AnimalStatus.Collect;
        else
            return AnimalStatus.Producing;
    }

    public void ShowAnimalStatus()
    {
        hungryTip.SetActive(GetAnimalStatus() == AnimalStatus.Hungry);

        collectTip.SetActive(GetAnimalStatus() == AnimalStatus.Collect);

        hungerSlider.SetActive(GetAnimalStatus() == AnimalStatus.Producing);
    }

    public void Feed()
    {
        transform.DOKill();
        StopAllCoroutines();

        DataManager.SetAnimalHungry(animalType, animalIndex, false);
        DataManager.ResetAnimalTime(animalType, animalIndex);

        ShowAnimalStatus();

        StartCoroutine(FeedAni());
    }
    public virtual IEnumerator FeedAni()
    {
        feedGo.SetActive(true);

        // Plays the eat animation at three-quarter speed for 2.5 seconds, then restores the speed
        // and resumes wandering.
        GetComponent<SkeletonGraphic>().timeScale = 0.75f;
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "chicken_eat", true);

        yield return new WaitForSeconds(2.5f);

        GetComponent<SkeletonGraphic>().timeScale = 1;

        StartCoroutine(MoveAni());

        feedGo.SetActive(false);
    }
    public void Collect()
    {
        //	Change Status And Instantiate Gold
        DataManager.SetAnimalHungry(animalType, animalIndex, true);

        GameObject go = Instantiate(animalGold);
        go.transform.SetParent(transform.parent);
        go.transform.localScale = Vector3.one;
        // The gold appears as a sibling 100 units above the animal.
        go.transform.localPosition = transform.localPosition + new Vector3(0, 100);

        go.GetComponent<AnimalGoldAni>().PlayAni(this, FeedController.animalProducing[animalType]);
    }

    public void EnterPanel()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        // Set before the panel opens so the panel can read which animal type was clicked.
        PanelAnimal.animalType = animalType;
        PanelManager.instance.EnterPanel(PanelType.Animal);
    }

    public void ShowHungerSlider(float value)
    {
        slider.fillAmount = value;
    }
}
