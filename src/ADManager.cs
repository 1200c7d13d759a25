/*
 * Shows and hides three ad panels as children of this object, each built from its own prefab and
 * placed at a fixed local position, and publishes the live component through a static field set in
 * Awake. Passing true instantiates, parents, resets scale, moves it last among siblings, then
 * positions; passing false destroys the tracked copy, if any, and clears its field.
 */
using UnityEngine;

public class ADManager : MonoBehaviour
{
    /// <summary>
    /// Holds the component whose Awake ran most recently, so it is null until some instance's Awake
    /// has run.
    /// </summary>
    public static ADManager instance;
    /// <summary>
    /// 底部左侧栏位
    /// </summary>
    public GameObject ADLeftPrefab;
    GameObject ADLeft;

    /// <summary>
    /// 偏下边栏位
    /// </summary>
    public GameObject ADMidPrefab;
    GameObject ADMid;

    /// <summary>
    /// 小边栏位
    /// </summary>
    public GameObject ADSmallPrefab;
    GameObject ADSmall;

    private void Awake()
    {
        instance = this;
    }

    public void OpenLeft(bool open)
    {
        if(open)
        {
            ADLeft = Instantiate(ADLeftPrefab);
            // Scale is reset to one after parenting so the panel ends up at unit local scale.
            ADLeft.transform.SetParent(this.transform);
            ADLeft.transform.localScale = Vector3.one;
            // Moving it last among this object's children orders it after its siblings.
            ADLeft.transform.SetAsLastSibling();
            ADLeft.transform.localPosition = new Vector3(-108f, -399f, 0f);
        }
        else
        {
            if (ADLeft != null)
            {
                Destroy(ADLeft.gameObject);
                // Clearing the field after Destroy makes a repeated close skip the null check and
                // do nothing.
                ADLeft = null;
            }
        }
    }

    public void OpenMid(bool open)
    {
        if (open)
        {
            ADMid = Instantiate(ADMidPrefab);
            ADMid.transform.SetParent(this.transform);
            ADMid.transform.localScale = Vector3.one;
            ADMid.transform.SetAsLastSibling();
            // The middle panel sits horizontally centred at y -521, while the left one is 108
            // units left at y -399.
            ADMid.transform.localPosition = new Vector3(0f, -521f, 0f);
        }
        else
        {
            if (ADMid != null)
            {
                Destroy(ADMid.gameObject);
                ADMid = null;
            }
        }
    }

    public void OpenSmall(bool open)
    {
        if (open)
        {
            ADSmall = Instantiate(ADSmallPrefab);
            ADSmall.transform.SetParent(this.transform);
            ADSmall.transform.localScale = Vector3.one;
            ADSmall.transform.SetAsLastSibling();
            ADSmall.transform.localPosition = new Vector3(0f, -567f, 0f);
        }
        else
        {
            if (ADSmall != null)
            {
                Destroy(ADSmall.gameObject);
                ADSmall = null;
            }
        }

    }

}
