using UnityEngine;

public class CrystalScript : MonoBehaviour
{
    public CrystalObject crystalObject;
    public GameObject crystal_mode;

    public void setCrystalObject(CrystalObject crystalObject)
    {
        this.crystalObject = crystalObject;
    }

    public CrystalObject getCrystalObject()
    {
        return crystalObject;
    }

    public void initialCrystalCurrentPosition()
    {
    }

    public void calCrystalTargetPosition()
    {
    }

    public void updateCrystalMode()
    {
    }

    public void crystal_Wall_Deal()
    {
    }

    public void activeCrystal()
    {
    }

    public void crystal_Appear()
    {
    }

    public void destroy()
    {
    }
}
