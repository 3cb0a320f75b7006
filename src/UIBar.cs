/*
 * Feeds a shader-driven bar with a character's health or sword pressure. Start installs the
 * material and caches its original front and back colours. For a player bar, Start also binds to
 * the game manager's player character and registers this bar as that character's health bar. Every
 * frame, Update reads the maximum from the character. UpdateBar then reads the current value and
 * pushes a normalized fill, a trailing fill, weapon depletion and a flash colour into the material
 * properties.
 */
using UnityEngine;
using TMPro;

public class UIBar : MonoBehaviour
{
    [HideInInspector] public Transform myTransform;

    [Header("renderer")]
    public MeshRenderer barMeshRenderer;
    public Material matUse;
    private Color frontColOriginal;
    private Color backColOriginal;
    public Color flashCol;

    /// <summary>
    /// maxValue and curValue hold raw character units, while curValueOld holds the trailing fill
    /// already on the 0..1 scale sent to the shader.
    /// </summary>
    [HideInInspector] public float maxValue;
    [HideInInspector] public float curValue;
    [HideInInspector] public float curValueOld;

    [Header("type")]
    public BarType myBarType;
    public enum BarType { Health, Weapon }

    [Header("settings")]
    public bool isPlayer;
    [HideInInspector] public CharacterMotor myCharacter;

    /// <summary>
    /// The trailing fill moves only once updateOldValueCounter has reached updateOldValueDur.
    /// UpdateBar increments the counter once per call, so setting it lower holds the trailing fill
    /// still for the remaining frames.
    /// </summary>
    [HideInInspector] public int updateOldValueDur;
    [HideInInspector] public int updateOldValueCounter;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;

        //material
        if (barMeshRenderer != null && matUse != null)
        {
            //create material
            barMeshRenderer.material = matUse;

            // The original colours are kept so UpdateBar can restore the front colour after a
            // flash on every frame.
            frontColOriginal = barMeshRenderer.material.GetColor("_FrontCol");
            backColOriginal = barMeshRenderer.material.GetColor("_BackCol");
        }

        updateOldValueDur = 30;
        updateOldValueCounter = updateOldValueDur;

        //player
        if (isPlayer && GameManager.instance != null && GameManager.instance.playerCharacter != null)
        {
            myCharacter = GameManager.instance.playerCharacter;

            //if health
            if (myCharacter != null)
            {
                if (myBarType == UIBar.BarType.Health)
                {
                    // Only a health bar registers itself on the character; a weapon bar just keeps
                    // the reference.
                    myCharacter.myHealthBar = this;
                }
            }
        }

        // A bar whose myCharacter was set before Start is also filled here, starting full.
        if (myCharacter != null)
        {
            UpdateMaxValue();
            curValue = maxValue;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //update maxvalue
        UpdateMaxValue();

        //update and pass to material
        UpdateBar();
    }

    private void UpdateMaxValue()
    {
        switch (myBarType)
        {
            case BarType.Health:
                if (myCharacter != null && myCharacter.myHittableScript != null)
                {
                    SetMaxValue(myCharacter.myHittableScript.hpMax);
                }
                break;
            case BarType.Weapon:
                if (myCharacter != null && myCharacter.swordWeaponScript != null)
                {
                    SetMaxValue(myCharacter.swordWeaponScript.pressureMax);
                }
                break;
        }
    }

    private void UpdateCurValue()
    {
        switch (myBarType)
        {
            case BarType.Health:
                curValue = myCharacter.myHittableScript.hpCur;
                break;
            case BarType.Weapon:
                if (myCharacter.swordWeaponScript != null)
                {
                    curValue = myCharacter.swordWeaponScript.pressureCur;
                }
                break;
        }
    }

    public void UpdateBar()
    {
        //update cur value
        UpdateCurValue();

        if (barMeshRenderer != null)
        {
            barMeshRenderer.material.SetFloat("_MaxValue", 1);
            barMeshRenderer.material.SetFloat("_MaxValueReal", maxValue);
            barMeshRenderer.material.SetFloat("_DivideFac", 2);

            //figure out convert val
            float convertVal = BasicFunctions.ConvertRange(curValue, 0, maxValue, 0, 1);
            // The current value goes through ConvertRange from 0..maxValue onto 0..1 before it
            // reaches _CurValue, so the shader sees a fraction while _MaxValueReal still carries
            // the raw maximum.
            barMeshRenderer.material.SetFloat("_CurValue", convertVal);

            //old val
            if (updateOldValueCounter < updateOldValueDur)
            {
                updateOldValueCounter++;
            }
            else
            {
                // Mathf.Lerp clamps its factor. At 60 frames per second the factor is about 0.083,
                // so the trailing fill closes roughly 8% of the gap each frame, and any frame
                // longer than 0.2 s snaps it.
                curValueOld = Mathf.Lerp(curValueOld, convertVal, 5.0f*Time.deltaTime);
                if (myBarType == BarType.Weapon)
                {
                    // A weapon bar overwrites the eased value, so once the counter has run out its
                    // trailing fill equals the current fill.
                    curValueOld = convertVal;
                }

            }
            barMeshRenderer.material.SetFloat("_CurValueOld", curValueOld);

            //depleted for weapon
            if (myCharacter.swordWeaponScript != null && myBarType == BarType.Weapon)
            {
                barMeshRenderer.material.SetFloat("_DepletedValue", myCharacter.swordWeaponScript.durabilityThreshold);
            }

            //if weapon, flash weapon color
            Color colUseFront = frontColOriginal;
            // The front colour switches to flashCol while the sword's addedPressureCounter is
            // below addedPressureDur, and reverts on the first frame it is not.
            if (myBarType == BarType.Weapon && myCharacter != null && myCharacter.swordWeaponScript != null 
                && myCharacter.swordWeaponScript.addedPressureCounter < myCharacter.swordWeaponScript.addedPressureDur)
            {
                colUseFront = flashCol;
            }
            barMeshRenderer.material.SetColor("_FrontCol", colUseFront);

            Color colUseBack = backColOriginal;

            barMeshRenderer.material.SetColor("_BackCol", colUseBack);
        }
    }

    public void SetMaxValue(float _to)
    {
        maxValue = _to;
    }

    public void Clear()
    {
        if (gameObject != null)
        {
            // Destroys the whole bar object, not just this component.
            Destroy(gameObject);
        }
    }
}
