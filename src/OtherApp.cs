/*
 * Fetches the list of other apps once per session. When no entries are loaded and no request is
 * running, it either requests the list directly or first asks a server whether to show it. It
 * parses the JSON entries into ModelApp objects appended to LevelGame.listApp, then has GameMenu
 * build their buttons if a menu is present. isProcessing blocks overlapping requests, and the
 * KEYSHOWAPP pref is set to 1 when a list request starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using SimpleJSON;
using System;

public class OtherApp : MonoBehaviour
{
    private static string KEYSHOWAPP = "_key_show_app";

    private bool isProcessing = false;

    bool checkInWeek()
    {
        int cur_day = DateTime.Now.DayOfYear;
        // Example: with Config.DAY_RW_END at 100, day 105 gives 5 and returns true, while day 107
        // gives 7 and returns false.
        if (cur_day - Config.DAY_RW_END >= 7)
        {
            return false;
        }

        return true;
    }

    bool checkRequestShow()
    {
        int reqestStatus = 0;
        if (PlayerPrefs.HasKey(KEYSHOWAPP))
        {
            reqestStatus = PlayerPrefs.GetInt(KEYSHOWAPP);
        }

        // A list request was already made, so this returns false.
        if (reqestStatus == 1)
        {
            return false;
        }

        // check in week
        bool checkWeek = checkInWeek();
        if (!checkWeek)
        {
            return false;
        }

        return true;
    }

    IEnumerator requestCheckShow()
    {
        string url = string.Format("http://portal-one.example:7982/paymentgame/naptien/checkenablepayment?platform={0}&lang={1}&gameid={2}&version={3}",
            Config.PLATFORM, GameHelper.GetLanguage(), Config.GAMEID, Config.VERSION);

        var www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            // isProcessing is cleared on failure or a non-1 status so a later ProcessOtherApp call
            // can try again.
            isProcessing = false;
        } else
        {
            // Show results as text
            byte[] b = www.downloadHandler.data;
            string responByte = Encoding.UTF8.GetString(b, 0, b.Length);

            JSONNode response = JSONNode.Parse(responByte);
            int status = response["status"].AsInt;
            if (status == 1)
            {
                // This chains to the list request, which clears isProcessing itself.
                StartCoroutine(requestListApp());
            } else
            {
                isProcessing = false;
            }
        }
    }

    IEnumerator requestListApp()
    {
        // The flag is set before the request, so later checkRequestShow calls return false
        // whatever the outcome.
        PlayerPrefs.SetInt(KEYSHOWAPP, 1);

        string url = string.Format("http://portal-two.example:7982/MiniGame/service/getfreecoin?platform={0}&gameId={1}&lang={2}",
            Config.PLATFORM, Config.GAMEID, GameHelper.GetLanguage());

        var www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        // This is cleared as soon as a response or error arrives, before parsing.
        isProcessing = false;

        if (www.isNetworkError || www.isHttpError)
        {
        } else
        {
            // Show results as text
            byte[] b = www.downloadHandler.data;
            string responByte = Encoding.UTF8.GetString(b, 0, b.Length);

            JSONNode response = JSONNode.Parse(responByte);
            JSONArray listObj = response["list"].AsArray;
            for (int i = 0; i < listObj.Count; i++)
            {
                ModelApp item = new ModelApp();
                item.name = listObj[i]["name"].Value;
                // The "linkdown" field becomes link, and "linkpic" becomes img.
                item.link = listObj[i]["linkdown"].Value;
                item.img = listObj[i]["linkpic"].Value;
                Singleton<LevelGame>.Instance.listApp.Add(item);
            }

            // GameMenu may not exist in the current scene. When it does, it is asked to build
            // buttons even if the list was empty.
            if (Singleton<GameMenu>.Instance != null)
                StartCoroutine(Singleton<GameMenu>.Instance.GeneratorOtherApps());
        }
    }

    public void ProcessOtherApp()
    {
        if (isProcessing)
        {
            return;
        }

        // Entries already loaded mean no new request.
        if (Singleton<LevelGame>.Instance.listApp.Count > 0)
        {
            return;
        }

        isProcessing = true;

        bool checkR = checkRequestShow();
        // A false check fetches the list directly; a true check asks the server first and fetches
        // only on status 1.
        if (!checkR)
        {
            StartCoroutine(requestListApp());
        } else
        {
            StartCoroutine(requestCheckShow());
        }
    }
    // Use this for initialization
    void Start()
    {
        // ProcessOtherApp runs immediately within this Start call.
        CallAfterSecond();
    }

    void CallAfterSecond()
    {
        ProcessOtherApp();
    }

    private string getLanguage()
    {
        // Returns "VI" for a Vietnamese system language and "EN" for anything else.
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            return "VI";
        }

        return "EN";
    }
}
