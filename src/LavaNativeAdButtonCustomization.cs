/*
 * Fills one promo button with an image and a link fetched by index from an FTP server, and caches
 * the image in persistent data. Start hides and disables the button, then LoadData refreshes the
 * files if download is set. The button is shown and isLoaded is set only when both a link and a
 * sprite exist; otherwise its object is deactivated.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class LavaNativeAdButtonCustomization : MonoBehaviour
{
    Button btn;
    Image btnImage;
    string buttonImagePath;
    string buttonStringPath;
    string remoteFileText;
    string remoteFileImage;

    [HideInInspector]
    public bool download = true;
    [HideInInspector]
    public int index;
    [HideInInspector]
    public bool isLoaded = false;

    void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btnImage = GetComponent<Image>();
        // For index 2 these give Image_2.png and Link_2.txt locally, and ImageAndroid_2.png and
        // LinkAndroid_2.txt under the app identifier's folder on the server.
        buttonImagePath = Application.persistentDataPath + "/Image_" + index.ToString() + ".png";
        buttonStringPath = Application.persistentDataPath + "/Link_" + index.ToString() + ".txt";
        remoteFileImage = Application.identifier + "/ImageAndroid_" + index.ToString() + ".png";
        remoteFileText = Application.identifier + "/LinkAndroid_" + index.ToString() + ".txt";

        btnImage.color = Color.clear;
        btn.interactable = false;
        btnImage.raycastTarget = false;
        StartCoroutine(LoadData());
    }

    IEnumerator LoadData()
    {
        if (download)
        {

            // PROMO_FTP_HOST points the buttons at an FTP server on this machine (PROMO_FTP_USER, PROMO_FTP_PASSWORD log in); without it the host sets download off.
            string host = System.Environment.GetEnvironmentVariable("PROMO_FTP_HOST") ?? "ftp://203.0.113.10/";
            string user = System.Environment.GetEnvironmentVariable("PROMO_FTP_USER");
            string pass = System.Environment.GetEnvironmentVariable("PROMO_FTP_PASSWORD");
            FTP ftp = new FTP(host, user, pass);

            // The FTP calls below block until they finish, so one frame is yielded before them.
            yield return null;

            long localLength = 0L;

            if (File.Exists(buttonImagePath))
                localLength = new FileInfo(buttonImagePath).Length;

            // The image is fetched again only when the sizes differ, so an unchanged file comes
            // from cache. A failed size request returns 0, which matches a missing local file, so
            // no download is tried.
            long serverLength = ftp.GetLenght(remoteFileImage);

            if (serverLength != localLength)
            {
                if (File.Exists(buttonImagePath))
                    File.Delete(buttonImagePath);

                ftp.Download(remoteFileImage, buttonImagePath);
            }

            // The link is fetched on every run because OnDestroy deletes it.
            ftp.Download(remoteFileText, buttonStringPath);
            yield return null;
        }
        string url = "";
        byte[] bytes;
        Texture2D texture;
        if (File.Exists(buttonImagePath))
        {
            bytes = File.ReadAllBytes(buttonImagePath);
            // LoadImage resizes the 4x4 texture to the decoded image. The sprite uses a centered
            // pivot and 100 pixels per unit.
            texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            texture.LoadImage(bytes);
            Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
            btn.image.sprite = sprite;
        }

        if (File.Exists(buttonStringPath))
        {
            url = File.ReadAllText(buttonStringPath);
            btn.onClick.AddListener(() => { OpenURL(url); });
        }

        if (!string.IsNullOrEmpty(url) && btn.image.sprite != null)
        {
            isLoaded = true;
            btnImage.color = Color.white;
            btnImage.raycastTarget = true;
            btn.interactable = true;
        }
        else
        {
            btn.gameObject.SetActive(false);
        }

    }

    void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Only the link is deleted; the image stays as the cache that is compared by size on the next
    /// run.
    /// </summary>
    void OnDestroy()
    {
        if (File.Exists(buttonStringPath))
            File.Delete(buttonStringPath);
    }
}
