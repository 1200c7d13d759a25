/*
 * Static UI helpers. ShowNumValue lays out an integer as a row of digit sprites, optionally with
 * an icon just before or after the digits. GetCurve samples points along an arc between two
 * positions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MyTool : MonoBehaviour
{
    void Start()
    {

    }

    public enum ImageStatus
    {
        Mid,
        Left,
        Right,
        LeftImage,
        RightImage
    }

    /// <summary>
    /// sprite is indexed by digit value 0 to 9, and there must be at least as many digit slots as
    /// value has characters; leftover slots are hidden at the end.
    /// </summary>
    public static void ShowNumValue(ImageStatus imageStatus, Image[] image, Sprite[] sprite, float numImageWidth, float imageWidth, int value)
    {
        Image[] numImage;
        // LeftImage reserves image[0] for the icon and RightImage reserves the last image, leaving
        // the rest as digit slots.
        switch (imageStatus)
        {
            case ImageStatus.LeftImage:
                numImage = new Image[image.Length - 1];
                for (int i = 0; i < numImage.Length; i++)
                {
                    numImage[i] = image[i + 1];
                }
                break;
            case ImageStatus.RightImage:
                numImage = new Image[image.Length - 1];
                for (int i = 0; i < numImage.Length; i++)
                {
                    numImage[i] = image[i];
                }
                break;
            default:
                numImage = new Image[image.Length];
                for (int i = 0; i < numImage.Length; i++)
                {
                    numImage[i] = image[i];
                }
                break;
        }

        switch (imageStatus)
        {
            case ImageStatus.Left:
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    // Takes the i-th digit from the left: for 472 and i=1, 472 % 100 = 72, and 72
                    // / 10 = 7.2, cast to 7.
                    numImage[i].sprite = sprite[(int)(value % Mathf.Pow(10, value.ToString().Length - i) / Mathf.Pow(10, value.ToString().Length - 1 - i))];

                    // Left alignment keeps slot 0 in place and steps each later digit right by
                    // numImageWidth.
                    numImage[i].transform.localPosition =
                        new Vector3(numImage[0].transform.localPosition.x + (i) * numImageWidth, 0, 0);
                }
                break;
            case ImageStatus.Right:
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    numImage[i].sprite = sprite[(int)(value % Mathf.Pow(10, value.ToString().Length - i) / Mathf.Pow(10, value.ToString().Length - 1 - i))];

                    numImage[i].transform.localPosition =
                       new Vector3(numImage[numImage.Length - 1].transform.localPosition.x - (value.ToString().Length - 1 - i) * numImageWidth, 0, 0);
                }
                break;
            default:
                for (int i = 0; i < value.ToString().Length; i++)
                {

                    numImage[i].sprite = sprite[(int)(value % Mathf.Pow(10, value.ToString().Length - i) / Mathf.Pow(10, value.ToString().Length - 1 - i))];
                    // Centers the digits on zero: 3 digits of width 20 land at -20, 0 and 20.
                    numImage[i].transform.localPosition = new Vector3((i - (value.ToString().Length / 2.0f) + 0.5f) * numImageWidth, 0, 0);
                }
                break;
        }

        switch (imageStatus)
        {
            case ImageStatus.LeftImage:
                // Centers the icon and digits together: imageWidth 40 and 3 digits of width 20 put
                // the icon at 20 - 100/2 = -30 and shift the digits to 0, 20 and 40, spanning -50
                // to 50.
                image[0].transform.localPosition = new Vector3(imageWidth / 2.0f - (imageWidth + (value.ToString().Length * numImageWidth)) / 2.0f, 0, 0);
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    numImage[i].transform.localPosition += new Vector3(imageWidth / 2.0f, 0, 0);
                }
                break;
            case ImageStatus.RightImage:
                image[image.Length - 1].transform.localPosition = new Vector3(-imageWidth / 2.0f + (imageWidth + (value.ToString().Length * numImageWidth)) / 2.0f, 0, 0);
                for (int i = 0; i < value.ToString().Length; i++)
                {
                    numImage[i].transform.localPosition -= new Vector3(imageWidth / 2.0f, 0, 0);
                }
                break;
            default:
                break;
        }

        for (int i = 0; i < numImage.Length; i++)
        {
            if (i < value.ToString().Length)
            {
                numImage[i].gameObject.SetActive(true);
            }
            else
            {
                numImage[i].gameObject.SetActive(false);
            }
        }
    }

    #region
    /// <summary>
    /// Returns smooth points with t running from 0 to 1 in steps of 1/(smooth-1); smooth 5 gives 0,
    /// 0.25, 0.5, 0.75 and 1, so the first and last points equal startPos and endPos.
    /// </summary>
    public static Vector3[] GetCurve(Vector3 startPos, Vector3 endPos, float bend, int smooth, bool isDeasil)//顺时针
    {
        Vector3 centerPos = (startPos + endPos) * 0.5F;
        Vector3 bendPos;

        if (isDeasil)
        {
            // Offsets the center from the midpoint, perpendicular to the segment in XY, to the
            // right of start-to-end when isDeasil. bend 1 leaves the center at the midpoint, and a
            // smaller bend pushes it further out and flattens the arc; for start (0,0,0), end
            // (2,0,0) and bend 0 the center is (1,-2,0).
            bendPos = new Vector3(endPos.y - startPos.y, -(endPos.x - startPos.x), (endPos.z - startPos.z)) * (1.0f - bend);
        }
        else
        {
            bendPos = new Vector3(-(endPos.y - startPos.y), endPos.x - startPos.x, (endPos.z - startPos.z)) * (1.0f - bend);
        }

        centerPos += bendPos;

        Vector3 startRelCenter = startPos - centerPos;
        Vector3 endRelCenter = endPos - centerPos;

        Vector3[] curve = new Vector3[smooth];
        for (int k = 0; k < smooth; k++)
        {
            // Slerp rotates the start offset toward the end offset around the center while
            // blending their lengths, so the points follow an arc rather than a line.
            curve[k] = Vector3.Slerp(startRelCenter, endRelCenter, 1.0f / (smooth - 1) * k) + centerPos;
        }
        return curve;
    }
    #endregion
}
