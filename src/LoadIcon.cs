/*
 * Rotates a promotional icon on a button. LoadUrl downloads a '*'-separated list, SetIcon picks an
 * entry by the index stored in PlayerPrefs under "LoadIconIndex", and Update advances that index.
 * Each entry spans five fields: field 1 holds the icon address and field 2 holds the click
 * address. The icon comes from Resources if a saved copy exists; otherwise LoadTexture downloads
 * and saves it, and ShowIcon reveals the images.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadIcon : MonoBehaviour {
    string text;
    string[] texts;
    Button button;
    public Image[] image;
    float timer;
    public static int index = 0;
    public GameObject[] tool;
    public GameObject tip;
    public GameObject slot;
    string urlString = "http://www.ads.example/ad/get_games_from_cocos2d.php?id=0&lang=zh";
    private void OnEnable()
    {
        // Images stay hidden and the tools keep their wider three-slot layout until ShowIcon runs.
        for (int i=0; i < image.Length; i++)
        {
            image[i].enabled = false;
        }
        if (tool.Length > 0)
        {
            tool[0].transform.localPosition = new Vector3(-160, 45, 0);
            tool[1].transform.localPosition = new Vector3(0, 45, 0);
            tool[2].transform.localPosition = new Vector3(160, 45, 0);
        }
        // When stage 8's status is true, neither the download nor the pulse starts, and Update
        // also stops early.
        if (DataManager.GetStageStatus(8))
        {
            return;
        }
        StartCoroutine(LoadUrl());
        StartCoroutine(Ani());
    }
    IEnumerator LoadUrl()
    {
        WWW www = new WWW(urlString);
        yield return www;
        text = www.text;
        // The shift drops the text before the first '*', so entry n's fields start at texts[n*5];
        // the last element now appears twice.
        texts = text.Split('*');
        for (int i = 0; i < texts.Length - 1; i++)
            texts[i] = texts[i + 1];
        // button must be set before SetIcon, which registers the click handler on it; any
        // exception from SetIcon is swallowed.
        button = GetComponent<Button>();
        timer = 0;
        try
        {
            SetIcon();
        }
        catch
        {

        }
    }
    private void Update()
    {
        if (DataManager.GetStageStatus(8))
        {
            return;
        }
        timer += Time.deltaTime;
        // Turns to the next icon every 45 s, once the list has arrived.
        if (timer > 45 && texts != null)
        {
            timer = 0;
            PlayerPrefs.SetInt("LoadIconIndex", PlayerPrefs.GetInt("LoadIconIndex") + 1);
            SetIcon();
        }
    }
    void SetIcon()
    {
        // Wraps the index before an entry could run past the list: with 16 elements the limit is
        // 10, so index 2 (2*5=10) resets to 0.
        if (PlayerPrefs.GetInt("LoadIconIndex") *5 >= texts.Length - 6)
            PlayerPrefs.SetInt("LoadIconIndex", 0);
        string texPath = "Icon" + PlayerPrefs.GetInt("LoadIconIndex");
        Texture2D tex = Resources.Load<Texture2D>(texPath);

        // With no saved Icon{n} texture, field 1 is downloaded, but only if it is an absolute http
        // or https address.
        if (tex == null)
        {
            if(PlayerPrefs.GetInt("LoadIconIndex") * 5 + 1 >= 0 && PlayerPrefs.GetInt("LoadIconIndex") * 5 + 1 < texts.Length)
            {
                string iconUrl = texts[PlayerPrefs.GetInt("LoadIconIndex") * 5 + 1];
                if (IsWebUrl(iconUrl))
                    StartCoroutine(LoadTexture(image, iconUrl));
            }
        }
        else
        {
            Texture2D texture = new Texture2D(100, 100);
            texture = Resources.Load<Texture2D>(texPath);
            
            Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            image[0].sprite = newSprite;
            ShowIcon();
        }
        // Field 2 is both the click address and a PlayerPrefs key; the tip stays visible until
        // Button stores 1 under it. Clearing listeners keeps only the current entry's handler.
        if (PlayerPrefs.GetInt("LoadIconIndex") * 5 + 2 >= 0 && PlayerPrefs.GetInt("LoadIconIndex") * 5 + 2 < texts.Length)
        {
            string url = texts[PlayerPrefs.GetInt("LoadIconIndex") * 5 + 2];
            tip.SetActive(PlayerPrefs.GetInt(url) == 0);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate () { Button(url); });
        }
    }
    IEnumerator LoadTexture(Image[] image, string url)
    {
        for (int i = 0; i < image.Length; i++)
        {
            image[i].enabled = false;
        }
        WWW www = new WWW(url);
        yield return www;
        try
        {

            // Only ARGB32 textures are shown and saved; other formats and exceptions just log "E",
            // leaving the images hidden.
            if (TextureFormat.ARGB32 == www.texture.format)
            {
                Texture2D texture = new Texture2D(120, 120);
                texture = www.texture as Texture2D;
                
                Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                image[0].sprite = newSprite;

                ShowIcon();

                // Saved as Icon{n}, the same name SetIcon looks up with Resources.Load.
                string path =  Application.dataPath + "/Resources/Icon" + PlayerPrefs.GetInt("LoadIconIndex") + ".png";
                byte[] data = texture.EncodeToPNG();
                File.WriteAllBytes(path, data);
            }
            else
            {
                Debug.Log("E");
            }
        }
        catch
        {
            Debug.Log("E");
        }
    }
    // Shows the icon's images and moves the tools aside for them, for a stored or a downloaded icon.
    void ShowIcon()
    {
        for (int i = 0; i < image.Length; i++)
        {
            image[i].enabled = true;
        }
        if (tool.Length > 0)
        {
            tool[0].transform.localPosition = new Vector3(-180, 45, 0);
            tool[1].transform.localPosition = new Vector3(-60, 45, 0);
            tool[2].transform.localPosition = new Vector3(60, 45, 0);
        }
    }
    void Button(string url)
    {
        // The key is marked even when the address is not opened, so the following SetIcon hides
        // the tip.
        PlayerPrefs.SetInt(url, 1);
        if (IsWebUrl(url))
            Application.OpenURL(url);
        SetIcon();
    }
    private static bool IsWebUrl(string url)
    {
        System.Uri uri;
        return System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)
            && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
    }
    IEnumerator Ani()
    {
        // The pulse (six half-second yoyo loops, 3 s) runs during the 12 s wait, so after the
        // first delay it repeats every 15 s.
        yield return new WaitForSeconds(3);
        slot.transform.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(6, LoopType.Yoyo).Play();
        yield return new WaitForSeconds(12.0f);
        StartCoroutine(Ani());
    }
}
