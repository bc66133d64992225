/*
 * Scrolls two background panels leftward in a leapfrog loop. It plays a splash sound and a pooled
 * splash animation wherever a collider enters its trigger, spawns floating "+n" labels, and fits
 * its own scale to the screen aspect, returning the orthographic size the camera should use. It
 * stays across scene loads as the single instance, and its half sizes are measured once in Awake,
 * before any rescale.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGround : Singleton<BackGround>
{
    [SerializeField]
    private GameObject bg_1;
    [SerializeField]
    private GameObject bg_2;
    private Vector3 pointStartBg_1;
    private float distance;
    [SerializeField]
    private float speedBg;

    [SerializeField]
    private AudioSource audioSource;

    public GameObject canvasTextAdd;
    public Transform pointDisplayAddScore;

    [HideInInspector]
    public float sizeBgX;
    [HideInInspector]
    public float sizeBgY;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else if (instance != null)
        {
            Destroy(gameObject);
        }

        // These are the unscaled half extents, so repeated getSizeCamera calls give the same
        // result even after localScale has changed.
        sizeBgX = GetComponent<SpriteRenderer>().bounds.size.x / 2;
        sizeBgY = GetComponent<SpriteRenderer>().bounds.size.y / 2;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other != null)
        {
            audioSource.volume = Singleton<AudioManager>.Instance.effectVolume;
            Singleton<AudioManager>.Instance.Play(audioSource, "NuocBan");
            // Pool index 4 supplies the splash, and its AnimationSpineComplete returns it to the
            // pool when the animation ends.
            AnimationSpineComplete splash = Singleton<ObjectPools>.Instance.GetPooledObject(4,
              other.transform.position, Quaternion.identity).GetComponent<AnimationSpineComplete>();
            splash.PlayAnimation("animation");
        }
    }

    void Start()
    {
        pointStartBg_1 = bg_1.transform.position;
        distance = bg_1.GetComponent<SpriteRenderer>().bounds.size.x;
    }

    void Update()
    {
        // move bg
        bg_1.transform.position += Vector3.left * speedBg * Time.deltaTime;
        bg_2.transform.position += Vector3.left * speedBg * Time.deltaTime;

        // Once bg_1 is within 0.15 of its starting x (true from the first frame), bg_2 is held
        // exactly one width to its right. When bg_2 reaches that mark in turn, bg_1 jumps one
        // width ahead of it and the roles swap.
        if (bg_1.transform.position.x - pointStartBg_1.x < 0.15f)
        {
            bg_2.transform.position = bg_1.transform.position + new Vector3(distance, 0, 0);
        }

        if (bg_2.transform.position.x - pointStartBg_1.x < 0.15f)
        {
            bg_1.transform.position = bg_2.transform.position + new Vector3(distance, 0, 0);
        }
    }

    public void DisplayCanvasTextAdd(float number, Transform pointAdd)
    {
        GameObject signObject = Instantiate(canvasTextAdd, pointAdd);
        // The label text is the first child's Text component, so a value of 50 shows "+50".
        signObject.transform.GetChild(0).GetComponent<Text>().text = "+" + number.ToString();
    }

    public float getSizeCamera()
    {
        // Example with half sizes 10 by 5 on a 1920x1080 screen: 2 > 1.78, so ySize = 10*1080/1920
        // = 5.625. The y scale becomes 1.125 and 5.625 is returned, making the view exactly as
        // wide as the background.
        if (sizeBgX / sizeBgY > (float)Screen.width / (float)Screen.height)
        {
            // set by Sizex
            float ySize = sizeBgX * Screen.height / Screen.width;
            transform.localScale = new Vector3(1, ySize / sizeBgY, 0);

            return ySize;
        } else
        {
            // set by Sizey
            transform.localScale = new Vector3(sizeBgY * Screen.width / Screen.height / sizeBgX, 1, 0);

            return sizeBgY;
        }
    }
}
