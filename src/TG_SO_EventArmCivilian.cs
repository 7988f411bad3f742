/*
 * Gives weapons to part of the current humans, drawing them from a weighted pool. On start it
 * removes older events of the same type with the same scope, so only the newest one stays per
 * continent, or among global events. At in-game start, inside the affected area, it builds a
 * weapon list sized from the weights and the human count. It then equips unarmed humans from that
 * list, taking each weapon out once it is used.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TG_SO_EventArmCivilian", menuName = "Event/TG_SO_EventArmCivilian", order = 1)]
public class TG_SO_EventArmCivilian : TG_SO_Event
{
    /// <summary>
    /// A fraction of the human count. With 10 humans, 0.3 means the first 3 humans in the list are
    /// considered.
    /// </summary>
    public float populationPercentage;
    public WeaponProbability[] weaponProbabilities;

    [System.Serializable]
    public class WeaponProbability
    {
        [SerializeField] public TG_WeaponType weaponType;
        /// <summary>
        /// A relative weight. Only its share of the sum of all weights matters.
        /// </summary>
        [SerializeField] public int probabilityValue;
    }

    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventArmCivilian;

    public override bool IsIngameUpdateEvent => false;

    protected override void StartEventFunctionOverride()
    {
        var thisEvent = this.GetEventType;
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (var i = TG_Static.temp.listEvent.Count - 1; i >= 0; i -= 1)
        {
            TG_SO_Event soEvent = TG_Static.temp.listEvent[i];
            if (soEvent.GetEventType == thisEvent && soEvent != this)
            {
                if (isGlobal)
                {
                    if (soEvent.isGlobal)
                    {
                        TG_Static.temp.listEvent.RemoveAt(i);
                    }
                }
                else
                {
                    // Local events replace only local events on the same continent. Global and
                    // local events never remove each other.
                    if (!soEvent.isGlobal && this.continentName == soEvent.GetContinentName())
                    {
                        TG_Static.temp.listEvent.RemoveAt(i);
                    }
                }
            }
        }
    }

    public override void IngameStartFunction()
    {
        if (CheckIfAreaAffected())
        {
            var rngList = new List<TG_WeaponType>();

            var numOfHuman = TG_GameManager.Instance.charaManager.humanList.Count;

            var numOfProbabilities = 0;
            // With no weights there is nothing to draw from, so no one is armed.
            if (weaponProbabilities == null || weaponProbabilities.Length <= 0)
            {
                return;
            }
            for (int i = weaponProbabilities.Length - 1; i >= 0; i--)
            {
                numOfProbabilities += weaponProbabilities[i].probabilityValue;
            }

            // Scales the weights so the pool roughly matches the human count. With 10 humans and
            // weights 3 and 1 (sum 4), the multiplier is 2.5, giving ceil(7.5)=8 and ceil(2.5)=3
            // entries, 11 in total.
            var multiplier = numOfHuman / (float)numOfProbabilities;
            for (int i = weaponProbabilities.Length - 1; i >= 0; i--)
            {
                var weaponProbability = weaponProbabilities[i];
                // Rounding up means the pool, when the weights sum to more than zero, holds at
                // least as many entries as there are humans.
                for (var j = Mathf.CeilToInt(weaponProbability.probabilityValue * multiplier); j > 0; j--)
                {
                    rngList.Add(weaponProbability.weaponType);
                }
            }

            numOfHuman = Mathf.RoundToInt(numOfHuman * populationPercentage);

            // Visits indices numOfHuman−1 down to 0, so only the first part of humanList is
            // considered.
            for (int i = numOfHuman - 1; i >= 0; i--)
            {
                var human = (TG_CharacterHuman)TG_GameManager.Instance.charaManager.humanList[i];

                // Humans who already carry a weapon are skipped and use no pool entry, so fewer
                // than the computed count may be armed.
                if (human.weapon == null)
                {
                    var rng = UnityEngine.Random.Range(0, rngList.Count);
                    human.EquipWeapon(rngList[rng]);

                    // Removing the drawn entry makes each weapon count act as a limited stock
                    // rather than just a probability.
                    rngList.RemoveAt(rng);
                }
            }
        }
    }
}
