/*
 * Enlarges the orthographic camera size on screens taller than 16:9.
 */
using UnityEngine;

public class SetSize : MonoBehaviour {
    private void Awake()
    {
        if (1f * Screen.height / Screen.width > 16.0f / 9.0f)
        {
            // Example: 1080x2340 gives 2.1667/1.7778 = 1.219, so size 21.94; at 16:9 or wider the
            // size is untouched.
            float r = 18.0f * ((1f * Screen.height / Screen.width) / (16.0f / 9.0f));
            GetComponent<Camera>().orthographicSize = r;
        }
    }
}
