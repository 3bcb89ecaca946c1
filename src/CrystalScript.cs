using UnityEngine;

/// <summary>
/// One crystal on the radar map: shows its CrystalObject as the model of its type in its slot, at a
/// distance that shrinks as modelScale grows, and moves there in MAX_POSITION_MOVE_STEP frames when
/// the slot gets new data. A touched crystal goes away by itself.
/// </summary>
public class CrystalScript : MonoBehaviour
{
    public CrystalObject crystalObject;
    public GameObject crystal_mode;
    /// <summary>
    /// The seal over a sleeping crystal; crystal_Wall_Deal shows it until the crystal is woken.
    /// </summary>
    public GameObject crystal_wall;

    private int crystal_mode_type;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private int moveStep = CrystalConstant.MAX_POSITION_MOVE_STEP;
    private bool isDestroying = false;

    /// <summary>
    /// How long the disappear clip of a consumed or cleared crystal plays before it is removed.
    /// </summary>
    private const float DISAPPEAR_TIME = 0.5f;

    void Update()
    {
        if (crystalObject.hasTouched && !isDestroying)
        {
            destroy();
        }
        if (moveStep < CrystalConstant.MAX_POSITION_MOVE_STEP)
        {
            moveStep++;
            transform.localPosition = startPosition + (targetPosition - startPosition) * ((float)moveStep / CrystalConstant.MAX_POSITION_MOVE_STEP);
        }
    }

    public void setCrystalObject(CrystalObject crystalObject)
    {
        this.crystalObject = crystalObject;
    }

    public CrystalObject getCrystalObject()
    {
        return crystalObject;
    }

    /// <summary>
    /// A new crystal starts in its slot at once.
    /// </summary>
    public void initialCrystalCurrentPosition()
    {
        calCrystalTargetPosition();
        transform.localPosition = targetPosition;
        moveStep = CrystalConstant.MAX_POSITION_MOVE_STEP;
    }

    /// <summary>
    /// The slots are spread evenly round the map by index; e.g. with 7 slots, index 1 lies at 51.4
    /// degrees.
    /// </summary>
    public void calCrystalTargetPosition()
    {
        float distance = CrystalConstant.getCrystalDistance(crystalObject.modelScale);
        float angle = crystalObject.index * 2 * Mathf.PI / UserConstant.VISIBLE_CRYSTAL_MAX_SIZE;
        startPosition = transform.localPosition;
        targetPosition = new Vector3(distance * (float)System.Math.Cos(angle), distance * (float)System.Math.Sin(angle), transform.localPosition.z);
        moveStep = 0;
    }

    /// <summary>
    /// Builds the model again only when the type changed. The model is named after the crystal
    /// (slot number, MAC or world key), so a touch on it is told apart from the other crystals; the
    /// guide's unnamed crystal keeps the model's name.
    /// </summary>
    public void updateCrystalMode()
    {
        if (crystal_mode_type != crystalObject.type)
        {
            if (crystal_mode != null)
            {
                Destroy(crystal_mode);
            }
            crystal_mode = CrystalConstant.getCrystalMode(crystalObject.type);
            crystal_mode.transform.SetParent(transform, false);
            crystal_mode.transform.localPosition = Vector3.zero;
            crystal_mode.GetComponent<CrystalModeScript>().crystalScript = this;
            crystal_mode_type = crystalObject.type;
        }
        if (crystalObject.name != string.Empty)
        {
            crystal_mode.name = crystalObject.name;
        }
        crystal_mode.transform.localScale = Vector3.one * ((float)crystalObject.modelScale / CrystalConstant.MAX_SIGNAL_LEVEL);
    }

    public void crystal_Wall_Deal()
    {
        crystal_wall.SetActive(!crystalObject.isActive);
    }

    public void activeCrystal()
    {
        crystalObject.isActive = true;
    }

    public void crystal_Appear()
    {
        crystal_mode.GetComponent<Animation>().Play("CrystalAppear");
    }

    /// <summary>
    /// Plays the disappear clip; the crystal then leaves crystalScriptList, so the callers that
    /// remove it themselves (crystal_deal) are not disturbed, and the radar refreshes when it was the
    /// last one.
    /// </summary>
    public void destroy()
    {
        isDestroying = true;
        crystal_mode.GetComponent<Animation>().Play("CrystalDisappear");
        Invoke("crystal_Disappear", DISAPPEAR_TIME);
    }

    private void crystal_Disappear()
    {
        CrystalFunction.crystalScriptList.Remove(this);
        Destroy(gameObject);
        CrystalFunction.autoCheckRefresh();
    }
}
