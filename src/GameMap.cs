/*
 * Runs the level map. On start it sets LevelGame's dialog flag, moves the marker onto the saved
 * button (button 0 if none is saved), hides that button's level text and hides the in-level HUD. A
 * second later it collects every AudioSource except music so effect volume can be set on them.
 * Locked buttons ignore clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMap : Singleton<GameMap>
{
  public Sprite spriteOpen;

  public Sprite spriteClose;

  [SerializeField]
  private GameObject kingKong;

  public string[] nameAnimationStars;

  [SerializeField]
  private GameObject[] buttonScenePlay;

  [HideInInspector]
  public List<AudioSource> listAudioSource;

  private void Start()
  {
    if (!Singleton<LevelGame>.Instance.isCheckDialog)
    {
      Singleton<LevelGame>.Instance.isCheckDialog = true;
    }
    if (!PlayerPrefs.HasKey(Canvas2GameController.buttonKingKong))
    {
      kingKong.transform.position = buttonScenePlay[0].transform.position;
      buttonScenePlay[0].GetComponent<ButtonScenePlay>().textLevel.SetActive(false);
    }
    else
    {
      int index = PlayerPrefs.GetInt(Canvas2GameController.buttonKingKong);
      // The saved index must be within buttonScenePlay; NextMap saves the level index plus one
      // here.
      kingKong.transform.position = buttonScenePlay[index].transform.position;
      buttonScenePlay[index].GetComponent<ButtonScenePlay>().textLevel.SetActive(false);
    }
    if(Canvas2GameController.Instance != null)
    {
      Canvas2GameController.Instance.InSceneNotPlay();
    }
    // Runs one second later, so only the AudioSources that exist at that moment are collected.
    Invoke("AddListAudioSource", 1f);
  }

  private void AddListAudioSource()
  {
    AudioSource[] listSource = FindObjectsOfType<AudioSource>();
    for (int i = 0; i < listSource.Length; i++)
    {
      // The music source is left out, so effect volume changes never touch the music.
      if(listSource[i] == Singleton<AudioManager>.Instance.musicSource)
      {
        continue;
      }
      listSource[i].volume = Singleton<AudioManager>.Instance.GetEffectVolume();
      listAudioSource.Add(listSource[i]);
    }
  }

  public void LoadScenePlay(ButtonScenePlay button)
  {
    if (button.isBlock)
    {
      Singleton<AudioManager>.Instance.Play("ClickButton");
      kingKong.transform.position = button.transform.position;
      button.textLevel.SetActive(false);
      // Saving the index here lets the map put the marker back on this button on return.
      PlayerPrefs.SetInt(Canvas2GameController.buttonKingKong, button.indexButton);
      SceneManager.LoadScene(button.nameScene);
    }
  }

  public void BackHome()
  {
    Singleton<AudioManager>.Instance.Play("ClickButton");
    SceneManager.LoadScene("SceneMenu");
  }

  public void SetEffectVolume(float value)
  {
    // Only the sources collected by AddListAudioSource change; sources created later keep their
    // own volume.
    for (int i = 0; i < listAudioSource.Count; i++)
    {
      listAudioSource[i].volume = value;
    }
  }
}
