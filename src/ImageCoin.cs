/*
 * Flies a coin image toward its target each frame; on arrival it plays a sound, adds indexCoin (2)
 * to GameMenu's balance, saves it and destroys itself.
 */
using UnityEngine;

public class ImageCoin : MonoBehaviour
{
    public GameObject target;

    [SerializeField]
    private float speed;

    private int indexCoin = 2;

    private void Update()
    {
        // target must be set before the first Update; GameMenu sets it right after Instantiate.
        transform.SetParent(target.transform);
        transform.position = Vector3.Lerp(transform.position, target.transform.position, speed * Time.deltaTime);
        // Within 15 units the coin counts as arrived.
        if ((transform.position - target.transform.position).magnitude < 15)
        {
            Singleton<AudioManager>.Instance.Play("EatItem");
            Singleton<GameMenu>.Instance.coin += indexCoin;
            Singleton<GameMenu>.Instance.textCoin.text = Singleton<GameMenu>.Instance.coin.ToString();
            PlayerPrefs.SetInt("Coin", Singleton<GameMenu>.Instance.coin);
            Destroy(gameObject);
        }
    }

}
