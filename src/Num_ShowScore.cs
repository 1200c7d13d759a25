using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rising score of EffectManager's score prefabs. A taken card's score shows a plus sign in
/// image[0] before its digits; a hand card's score left at the win shows the digits alone.
/// </summary>
public class Num_ShowScore : MonoBehaviour
{
    public Image[] image;
    /// <summary>
    /// The digits 0 to 9, then the plus sign.
    /// </summary>
    public Sprite[] numSprite;
    public float width = 30;

    public void ShowScore(int value, bool isPick)
    {
        if (isPick)
        {
            image[0].sprite = numSprite[10];
            MyTool.ShowNumValue(MyTool.ImageStatus.LeftImage, image, numSprite, width, width, value);
        }
        else
        {
            MyTool.ShowNumValue(MyTool.ImageStatus.Mid, image, numSprite, width, 0, value);
        }
    }
}
