using UnityEngine;

/**
 * This class hold the data for the continent bonus for destroying a continent
 * Its for the main map only, this is base class for different scriptable object
 */
public class TG_SO_ContinentBonusData : ScriptableObject
{
    public TG_ContinentBonusType bonusType;
    [TextArea]
    public string bonusDescription;
}
