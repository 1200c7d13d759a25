/*
 * Displays an integer as one Image per digit. SetValue assigns digit sprites at native size, then
 * SetPos lays them in a row from those sizes, so SetValue must run first. numImage needs at least
 * as many entries as the value has digits.
 */
using UnityEngine;
using UnityEngine.UI;

public enum NumAlignmnet { Left, Mid, Right }
public class ShowNumber : MonoBehaviour {
    public Image[] numImage;
    public Sprite[] numSprite;
    public float interval;
    public NumAlignmnet numAlignmnet;
	
    public void ShowNumberValue(int value)
    {
        SetValue(value);
        SetPos(value);
    }
    void SetValue(int value)
    {
        int valueLength = value.ToString().Length;
        for (int i = 0; i < numImage.Length; i++)
        {
            numImage[i].gameObject.SetActive((i < valueLength));
            if (i < valueLength)
            {
                // Digit i is (value mod 10^(len-i)) / 10^(len-i-1), truncated: for 472, i=0 gives
                // 4.72 → 4 and i=1 gives 7.2 → 7.
                numImage[i].sprite = numSprite[(int)((value % Mathf.Pow(10, valueLength - i)) / Mathf.Pow(10, valueLength - i - 1))];
                numImage[i].SetNativeSize();
            }
        }
    }
    void SetPos(int value)
    {
        int valueLength = value.ToString().Length;
        float sumX = 0;
        // Row width is all digit widths plus one interval between each neighbouring pair.
        sumX += interval * (valueLength - 1);
        for (int i = 0; i < valueLength; i++)
        {
            sumX += numImage[i].GetComponent<RectTransform>().sizeDelta.x;
        }
        float posX;
        // posX starts at the first digit's centre: Mid centres the row on 0, Left puts its left
        // edge at 0, Right puts its right edge at 0.
        switch (numAlignmnet)
        {
            case NumAlignmnet.Mid:
                posX = (-sumX / 2 )+ numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
            case NumAlignmnet.Left:
                posX = numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
            case NumAlignmnet.Right:
                posX = -sumX + numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
            default:
                posX = (-sumX / 2f) + numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
        }

        for (int i = 0; i < valueLength; i++)
        {
            // Each step adds the gap plus half of both neighbours' widths: two 20-wide digits with
            // interval 4 give sumX 44, Mid start -12, then 12.
            posX += i > 0 ? interval + (numImage[i - 1].GetComponent<RectTransform>().sizeDelta.x + numImage[i].GetComponent<RectTransform>().sizeDelta.x) / 2 : 0;
            numImage[i].transform.localPosition = new Vector3(posX, 0);
        }
    }
}
