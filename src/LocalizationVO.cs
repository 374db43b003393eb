/*
 * Plain record for one localisation entry holding key, description, en, ch and debugKey, filled
 * field by field or through the full constructor.
 */
using UnityEngine;

public class LocalizationVO
{
    public string key;
    public string description;
    public string en;
    public string ch;
    public string debugKey;

    public LocalizationVO() { }

    public LocalizationVO(string key, string description, string en, string ch, string debugKey)
    {
        this.key = key;
        this.description = description;
        this.en = en;
        this.ch = ch;
        this.debugKey = debugKey;
    }
}
