/*
 * Shows a full-screen promotional image and, after each close, fetches a new one for next time.
 * LoadUrl reads a list from a web address and picks the next entry in rotation. It loads that
 * entry's image from a local cache or the network, caches images that came from the network, and
 * points every ad button at the entry's link. isLoaded reports whether an image is ready, and the
 * cancel and exit controls appear only in the main scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Tangzx.ABSystem;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PanelDownload : PanelBase
{
    public GameObject cancel;
    public GameObject exit;

    public static bool isLoaded=false;

    public Image adImage;

    public Button[] adbutton;
    private string urlString = @"http://ads.example/newgame/bigad.php?id=0&lang=zh";

    public override void OnEnter()
    {
        base.OnEnter();
        cancel.SetActive(SceneManager.instance.nowScene == SceneType.Main);
        exit.SetActive(SceneManager.instance.nowScene == SceneType.Main);
    }

    public IEnumerator LoadUrl()
    {
        isLoaded = false;
        WWW www = new WWW(urlString);
        // 等待下载完成

        yield return www;
        // The reply is split on '*' into pairs, with k as the 1-based AdCount. Part 2k - 2 holds a
        // key=value line whose value names the cache file and whose trimmed text is the link. Part
        // 2k - 1 holds the image address.
        string[] lines = www.text.Split('*');
        if (lines.Length > 2)
        {
            int count = PlayerPrefs.GetInt("AdCount");
            count++;
            // Rotation example: six parts give three pairs, so a stored AdCount of 3 becomes 4 and
            // wraps to 1. An entry whose value matches the fixed identifier is skipped once,
            // wrapping again if needed.
            if (count > lines.Length / 2)
            {
                count = 1;
            }
            if (lines[count * 2 - 2].Split('=')[1] == "zendenia.farm.solitaire")
            {
                count++;
            }
            if (count > lines.Length / 2)
            {
                count = 1;
            }
            PlayerPrefs.SetInt("AdCount", count);
            Texture2D texture = new Texture2D(480, 853);

            bool isLoadTextrue = true;

            // The cached file is tried first. The image is downloaded and written back only when
            // that load reports an error.
            WWW loadLoaclTextrue = new WWW("file:///" + Application.persistentDataPath + "/" + lines[count * 2 - 2].Split('=')[1] + "DownLoad.png");
            yield return loadLoaclTextrue;
            if (loadLoaclTextrue.error == null)
            {
                texture = loadLoaclTextrue.texture;
            }
            else
            {
                WWW textruePath = new WWW(lines[PlayerPrefs.GetInt("AdCount") * 2 - 1]);
                yield return textruePath;
                
                if (textruePath.error == null)
                {
                    texture = textruePath.texture;
                    string path = Application.persistentDataPath + "/" + lines[count * 2 - 2].Split('=')[1] + "DownLoad.png";
                    if (IsCachePath(path))
                    {
                        byte[] bytes = texture.EncodeToPNG();
                        File.WriteAllBytes(path, bytes);
                    }
                }
                else
                {
                    isLoadTextrue = false;
                }
               
            }

            if (isLoadTextrue)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                for (int i = 0; i < adbutton.Length; i++)
                {
                    adbutton[i].onClick.RemoveAllListeners();
                    adbutton[i].onClick.AddListener(() => { Application.OpenURL(lines[PlayerPrefs.GetInt("AdCount") * 2 - 2].Trim()); });
                }
                yield return new WaitForSeconds(0.3f);
                adImage.sprite = sprite;
                isLoaded = true;
            }
        }
    }

    /// <summary>
    /// Returns true only when path resolves to the same folder as persistentDataPath, so a name
    /// containing folder parts is not written. Any path error returns false.
    /// </summary>
    private static bool IsCachePath(string path)
    {
        try
        {
            string baseDir = Path.GetDirectoryName(Path.GetFullPath(Application.persistentDataPath + "/DownLoad.png"));
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            return baseDir == dir;
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        // The next image loads on PanelManager after the panel closes, so it is ready for the next
        // opening.
        PanelManager.instance.StartCoroutine(LoadUrl());
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    public void Cancel()
    {
        PanelManager.instance.ExitPanel();
    }

    public void ExitButton()
    {
        Application.Quit();
    }
}
