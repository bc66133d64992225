/*
 * Acts as one level button on the map, reading its parts by child order: 0 is the button image, 1
 * the stars animation and 2 the level text. On start it unlocks if the scene is "ScenePlay" or has
 * a saved PlayerPrefs entry, and plays the star animation for the saved count.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonScenePlay : MonoBehaviour
{
  public string nameScene;

  public int indexButton;

  private Sprite spriteDefault;

  private GameObject stars;

  [HideInInspector]
  public GameObject textLevel;

  [HideInInspector]
  public bool isBlock;

  private Image imageButton;

  private SkeletonGraphic skeletonGraphic;

  private void Awake()
  {
    // Set in Awake, so textLevel exists before GameMap.Start hides it.
    stars = transform.GetChild(1).gameObject;
    textLevel = transform.GetChild(2).gameObject;
  }

  private void Start()
  {
    skeletonGraphic = stars.GetComponent<SkeletonGraphic>();
    imageButton = transform.GetChild(0).GetComponent<Image>();
    if (nameScene == "ScenePlay" || PlayerPrefs.HasKey(nameScene))
    {
      isBlock = true;
      imageButton.sprite = Singleton<GameMap>.Instance.spriteOpen;
      if(PlayerPrefs.GetInt(nameScene) > 0)
      {
        int numberStars = PlayerPrefs.GetInt(nameScene);
        stars.SetActive(true);
        // The saved count is 1-based: 3 stars plays nameAnimationStars[2].
        skeletonGraphic.AnimationState.SetAnimation(0, Singleton<GameMap>.Instance.nameAnimationStars[numberStars - 1], false);
      }
    }
  }
}
