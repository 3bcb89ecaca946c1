/*
 * Holds one radar crystal's data: slot index, mac and owner, type and scale, and an eexister or
 * eitem id. String fields start empty, which CrystalFunction reads as a free placeholder slot;
 * CrystalModeScript sets hasTouched after a reward.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CrystalObject {
    public string eowner = string.Empty;
    public string mac = string.Empty;
    public int attri;
	public int type;
	public string name = string.Empty;
	public int modelScale = 1;
    public bool isActive;
    public string eexister = string.Empty;
    public string eitem = string.Empty;
	
    public bool hasTouched;
    public int index;
    public bool hasDrag = false;
    
    public CrystalObject() {
    }
    public CrystalObject(bool _isActive, int _index) {
        isActive = _isActive;
        index = _index;
    }

    /// <summary>
    /// CrystalFunction passes a world crystal's EMode as _modelScale.
    /// </summary>
    public CrystalObject(string _eowner, string _mac, string _name, int _attri, int _type, int _modelScale, bool _isActive, int _index,string _eexister,
                        string _eitem) {
        eowner = _eowner;
        mac = _mac;
        name = _mac;
        attri = _attri;
        type = _type;
        modelScale = _modelScale;
        isActive = _isActive;
        index = _index;
        eexister = _eexister;
        eitem = _eitem;
    }
}
