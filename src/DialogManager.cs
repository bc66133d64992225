/*
 * Half a second after start, unless LevelGame's isCheckDialog flag is set (GameMap sets it), asks
 * an update server for JSON. A non-empty link and text show the upgrade dialog. A promo link and
 * image URL are saved in PlayerPrefs, and the image is downloaded into persistentDataPath/Images
 * when missing. ReadImage runs while the request is still pending, so it shows the image saved by
 * an earlier run, not the one this request fetches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DialogManager : Singleton<DialogManager>
{
  [SerializeField]
  private float widthCanvas;//Chieu rong cua Canvas


  [SerializeField]
  public GameObject dialogAds;

  [SerializeField]
  public GameObject dialogPBM;

  [SerializeField]
  private Text textDialogPBM;

  [SerializeField]
  private Image imageDialogAds;

  private string linkUpgradePBM = string.Empty;

  private string folder = "/Images";

  private string FILENAME_IMG_ADS = "FILENAME_IMG_ADS_101";

  private string LINK_ADS = "LINK_ADS_101";

  private void Start()
  {
    Invoke("CallAfterSecond", 0.5f);
  }

  private void CallAfterSecond()
  {
    if (!Singleton<LevelGame>.Instance.isCheckDialog)
    {
      StartCoroutine(requestCheckShow());

      ReadImage();
    }
  }

  private IEnumerator requestCheckShow()
  {
    string url = string.Format(
     "http://updates.example:7982/paymentgame/naptien/getverupdate?platform={0}&lang={1}&gameid={2}&version={3}",
     Config.PLATFORM, GameHelper.GetLanguage(), Config.GAMEID, Config.VERSION);
    var www = UnityWebRequest.Get(url);
    yield return www.SendWebRequest();

    // On a network or HTTP error nothing changes, so the promo saved by an earlier run stays in
    // place.
    if (www.isNetworkError || www.isHttpError)
    {
    }
    else
    {
      byte[] results = www.downloadHandler.data;
      var body = System.Text.Encoding.UTF8.GetString(results, 0, results.Length);
      var json = JSON.Parse(body);
      string linkPBM = json["link"];
      string textPBM = json["text"];
      string linkpr = json["linkpr"];
      string imgpr = json["imgpr"];

      if (linkPBM.Length > 0 && textPBM.Length > 0)
      {
        dialogPBM.SetActive(true);
        textDialogPBM.text = textPBM;
        linkUpgradePBM = linkPBM;
      }

      // The saved file name is cleared first, so a response with no promo stops the old image from
      // showing on the next run.
      PlayerPrefs.SetString(FILENAME_IMG_ADS, string.Empty);
      if (linkpr.Length > 0 && imgpr.Length > 0)
      {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(imgpr);
        // The file name is the Base64 of the image URL, with '/' swapped for '_' because Base64
        // can contain '/', a path separator. LoadImage builds the same name, so the saved name
        // matches the file it writes.
        string fileName = Convert.ToBase64String(bytes).Replace('/', '_');
        string path = Application.persistentDataPath + folder + "/" + fileName;
        PlayerPrefs.SetString(LINK_ADS, linkpr);
        PlayerPrefs.SetString(FILENAME_IMG_ADS, fileName);
        if (!File.Exists(path))
        {
          StartCoroutine(LoadImage(imgpr, linkpr));
        }
      }
    }
  }

  private IEnumerator LoadImage(string image, string linkUrl)
  {
    var www = UnityWebRequest.Get(image);
    yield return www.SendWebRequest();

    if (www.isNetworkError || www.isHttpError)
    {
    }
    else
    {
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(image);
      string fileName = Convert.ToBase64String(bytes).Replace('/', '_');
      string path = Application.persistentDataPath + folder + "/" + fileName;
      // The folder is created before the first write; ReadImage returns early while it does not
      // exist.
      if (!Directory.Exists(Application.persistentDataPath + folder))
      {
        Directory.CreateDirectory(Application.persistentDataPath + folder);
      }

      // Response se duoc ghi tra vao file roi mo file len la xong
      byte[] byteArray = www.downloadHandler.data;
      File.WriteAllBytes(path, byteArray);
    }
  }

  private void ReadImage()
  {
    if (!Directory.Exists(Application.persistentDataPath + folder))
    {
      return;
    }
    if (PlayerPrefs.HasKey(FILENAME_IMG_ADS))
    {
      string fileName = PlayerPrefs.GetString(FILENAME_IMG_ADS);
      string path = Application.persistentDataPath + folder + "/" + fileName;
      if (fileName.Length == 0 || !File.Exists(path))
      {
        return;
      }
      byte[] data = File.ReadAllBytes(path);
      Texture2D tex = new Texture2D(1, 1);
      tex.LoadImage(data);
      if (tex.width <= 0 || tex.height <= 0)
      {
        return;
      }

      // The dialog's image is the first child of its first child.
      Image imageDialog = transform.GetChild(0).GetChild(0).GetComponent<Image>();
      imageDialog.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0f, 0f), 100.0f);

      //Chỉnh lại hình ảnh phù hợp theo kích thước màn hình
      float widthScreen = Screen.width;
      float heightScreen = Screen.height;
      // Fits the image inside a canvas widthCanvas wide and as tall as the screen's aspect allows:
      // with widthCanvas 1080 on a 1080x1920 screen and a 540x1200 image, width scaling gives 2400
      // high, over 1920, so height scaling (1.6) gives 864x1920.
      float ratioMaxWidth = widthCanvas / tex.width;
      float ratioMaxHeight = widthCanvas * heightScreen / (widthScreen * tex.height);
      if ((ratioMaxWidth * tex.height) <= (widthCanvas * heightScreen / widthScreen))
      {
        imageDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(widthCanvas, tex.height * ratioMaxWidth);
      }
      else
      {
        imageDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(ratioMaxHeight * tex.width, (widthCanvas * heightScreen / widthScreen));
      }
      dialogAds.SetActive(true);
    }
  }

  public void UpdatePBM()
  {
    GameHelper.OpenUrl(linkUpgradePBM);
    dialogPBM.SetActive(false);
  }

  public void CancelPBM()
  {
    if(dialogPBM.activeInHierarchy)
    {
      dialogPBM.SetActive(false);
    }
  }

  public void CancelAds()
  {
    if(dialogAds.activeInHierarchy)
    {
      dialogAds.SetActive(false);
    }
  }

  public void OpenUrlAds()
  {
    if (PlayerPrefs.HasKey(LINK_ADS))
    {
      // Uses the link saved in PlayerPrefs, which may come from an earlier run.
      GameHelper.OpenUrl(PlayerPrefs.GetString(LINK_ADS));
      dialogAds.SetActive(false);
    }
  }
}
