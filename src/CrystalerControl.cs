using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts the random crystals into the radar's free slots: one creature of the day's attribute, one
/// item crystal, one surprise crystal and one mini-game crystal, each in a free slot drawn at
/// random; the other slots keep their normal crystals.
/// </summary>
public class CrystalerControl
{
    /// <summary>
    /// Not one of CrystalConstant's models, so getCrystalMode shows it as a normal crystal;
    /// CrystalModeScript reads type / 1000 == 4 as the mini game.
    /// </summary>
    private const int CRYSTAL_MODE_MINIGAME = 4001;

    /// <summary>
    /// The attribute whose creatures come out today: Monday FIRE to Friday DARK, Saturday FIRE and
    /// Sunday WATER again.
    /// </summary>
    public int getDayOfWeekAttri()
    {
        return (DatabaseUtility.getNtpDayOfWeek() - 1) % 5 + 1;
    }

    public void addRandomCrystaler(ArrayList crystalObjectList)
    {
        List<CrystalObject> freeSlots = new List<CrystalObject>();
        foreach (CrystalObject co in crystalObjectList)
        {
            if (co.eexister == string.Empty && co.eitem == string.Empty)
            {
                freeSlots.Add(co);
            }
        }

        CrystalObject slot = takeRandomSlot(freeSlots);
        if (slot != null)
        {
            int attri = getDayOfWeekAttri();
            List<string> eexisters = new List<string>();
            foreach (DictionaryEntry dic in MainDatabase.getInstance().getEExisterTable())
            {
                if (((EExisterConfig)dic.Value).SummonAttribute == attri)
                {
                    eexisters.Add(dic.Key.ToString());
                }
            }
            if (eexisters.Count > 0)
            {
                eexisters.Sort(StringComparer.Ordinal);
                slot.eexister = eexisters[UnityEngine.Random.Range(0, eexisters.Count)];
                slot.attri = attri;
                slot.type = CrystalConstant.CRYSTAL_MODE_GROUP[9 + attri];
                logCrystaler(slot);
            }
        }

        slot = takeRandomSlot(freeSlots);
        if (slot != null)
        {
            slot.type = CrystalConstant.CRYSTAL_MODE_GROUP[4 + UnityEngine.Random.Range(1, 6)];
            logCrystaler(slot);
        }

        slot = takeRandomSlot(freeSlots);
        if (slot != null)
        {
            slot.type = CrystalConstant.CRYSTAL_MODE_GROUP[UnityEngine.Random.Range(15, 20)];
            logCrystaler(slot);
        }

        slot = takeRandomSlot(freeSlots);
        if (slot != null)
        {
            slot.type = CRYSTAL_MODE_MINIGAME;
            logCrystaler(slot);
        }
    }

    private CrystalObject takeRandomSlot(List<CrystalObject> freeSlots)
    {
        if (freeSlots.Count == 0)
        {
            return null;
        }
        int i = UnityEngine.Random.Range(0, freeSlots.Count);
        CrystalObject slot = freeSlots[i];
        freeSlots.RemoveAt(i);
        return slot;
    }

    private void logCrystaler(CrystalObject co)
    {
        Debug.LogError("Random Crystaler type = " + co.type + " for " + co.name);
    }
}
