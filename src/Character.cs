using EventFramework;
using UnityEngine;

public enum CharacterState
{
    WeaponOnHand,
    WeaponFlying
}

public enum WeaponState
{
    Idle,
    Moving
}

public delegate void UltimateDelegate();

public class Character : Singleton<Character>
{
    public static UltimateDelegate OnUltimateDelegate;

    [SerializeField]
    private Transform pointHand;

    [SerializeField]
    private int numberPowerMax;

    [HideInInspector]
    public int numberPower;
    [HideInInspector]
    public CharacterState characterState;
    [HideInInspector]
    public bool isBecame;
    [HideInInspector]
    public Weapon weapon;
    [HideInInspector]
    public float TimeSinceThrown;

    private bool isTap;

    void Start()
    {
        this.RegisterListener(EventID.OnPower, (param) => AddPower((int)param));
    }

    void Update()
    {
        if (GameManager.gameState != GameState.Play)
        {
            return;
        }
        if (characterState == CharacterState.WeaponFlying)
        {
            // A bomb ends its flight itself when it goes off; any other weapon after the 3 seconds of the bomb's fuse.
            if (!weapon.gameObject.activeInHierarchy || (!(weapon is Boomb) && Time.time - TimeSinceThrown > 3))
            {
                Singleton<CameraController>.Instance.IsFollowingStart = true;
            }
        }
        else if (Input.touchCount == 1)
        {
            // A tap throws; a touch that moves is a drag of the camera.
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                isTap = true;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                isTap = false;
            }
            else if (touch.phase == TouchPhase.Ended && isTap && isBecame && weapon != null)
            {
                isTap = false;
                Throw(Camera.main.ScreenToWorldPoint(touch.position));
            }
        }
        else if (Input.touchCount > 1)
        {
            isTap = false;
        }
    }

    private void Throw(Vector3 point)
    {
        point.z = 0;
        Singleton<CharacterAnimation>.Instance.pointTargetThrow.position = point;
        Singleton<CharacterAnimation>.Instance.GetAnimation(Singleton<GameManager>.Instance.buttonSkillCurrent.weaponNameAnimation);
        weapon.spriteRenderer.enabled = true;
        Rigidbody2D body = weapon.GetComponent<Rigidbody2D>();
        body.isKinematic = false;
        body.velocity = (point - weapon.transform.position).normalized * weapon.throwSpeed;
        weapon.weaponState = WeaponState.Moving;
        Singleton<AudioManager>.Instance.Play(weapon.audioSource, weapon.nameAudioNem);
        characterState = CharacterState.WeaponFlying;
        isBecame = false;
        Singleton<GameManager>.Instance.DeactivateAllButtonSkill();
        TimeSinceThrown = Time.time;
    }

    public void TakeWeapon()
    {
        if (weapon != null)
        {
            Singleton<ObjectPools>.Instance.Deactivate(weapon.gameObject);
        }
        weapon = null;
        ButtonSkill buttonSkill = Singleton<GameManager>.Instance.buttonSkillCurrent;
        if (buttonSkill != null)
        {
            weapon = Singleton<ObjectPools>.Instance.GetPooledObject(buttonSkill.indexWeapon, pointHand.position, Quaternion.identity).GetComponent<Weapon>();
            weapon.Reset();
        }
    }

    public void Reset()
    {
        TakeWeapon();
        characterState = CharacterState.WeaponOnHand;
        isBecame = true;
    }

    public void AddPower(int number)
    {
        numberPower += number;
        if (numberPower >= numberPowerMax)
        {
            numberPower = 0;
            if (OnUltimateDelegate != null)
            {
                OnUltimateDelegate();
            }
        }
    }
}
