/*
 * Applies timed status effects to characters by spawning a buff object under the character's buff
 * container and attaching the matching controller component. Each Add method first asks the
 * character for an existing buff of the same type with GetBuff. If one exists, it refreshes that
 * buff's timer and strength in place, so a character holds at most one buff per type through these
 * methods. Otherwise SpawnBuff creates the object and AddBuffToChar initialises it, plays an
 * optional particle, registers it in the character's buffList and asks the character to rearrange
 * its icons. Init must run first, because AddBuffToChar reads buffDictionary for the icon sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public class TG_BuffManager : MonoBehaviour
{
    public GameObject buffPrefab;

    [SerializeField]
    List<TG_BuffData> buffDataList;

    [SerializeField]
    GameObject healEffectParticlePrefab;

    /// <summary>
    /// Built by Init from the inspector list and keyed by buff type; it supplies the icon sprite
    /// for each type.
    /// </summary>
    public Dictionary<TG_BuffType, TG_BuffData> buffDictionary;

    public void Init()
    {
        buffDictionary = new Dictionary<TG_BuffType, TG_BuffData>();
        for(int i=0, count=buffDataList.Count; i < count; i++)
        {
            TG_BuffData data = buffDataList[i];
            // Dictionary.Add throws if two entries in buffDataList share a buffType, so each type
            // may appear only once in that list.
            buffDictionary.Add(data.buffType, data);
        }
    }

    /// <summary>
    /// Dead characters are ignored, and a human whose CheckIfBoss is true is skipped. Reapplying
    /// stun only resets the timer.
    /// </summary>
    public void AddStun(TG_CharacterBase character, float timer)
    {
        if (character.isDead) return;

        // The as-cast yields null for any character that is not a TG_CharacterHuman, so zombies
        // skip the boss check.
        TG_CharacterHuman charHuman = character as TG_CharacterHuman;
        if (charHuman != null)
            //the boss are immue to stun
            if (charHuman.CheckIfBoss())
                return;

        TG_BuffControllerStun buff = (TG_BuffControllerStun)character.GetBuff(TG_BuffType.Stun);
        if (buff != null)
        {
            buff.timer = timer;
        }
        else
        {
            buff = SpawnBuff(character).AddComponent<TG_BuffControllerStun>();
            AddBuffToChar(character, buff, TG_BuffType.Stun, timer, null);
        }

    }

    /// <summary>
    /// A repeat call overwrites the multiplier instead of stacking it. For example, an active buff
    /// at 1.5 hit by a call with 1.2 becomes 1.2 and restarts with the new timer. The two speed
    /// methods below follow the same rule.
    /// </summary>
    public void AddAttackUp(TG_CharacterBase character, float timer, float attackMultiplier)
    {
        if (character.isDead) return;

        TG_BuffControllerAttackUp buff = (TG_BuffControllerAttackUp)character.GetBuff(TG_BuffType.AttackUp);
        if (buff != null)
        {
            buff.timer = timer;
            buff.attackMultiplier = attackMultiplier;
        }
        else
        {
            buff = SpawnBuff(character).AddComponent<TG_BuffControllerAttackUp>();
            buff.attackMultiplier = attackMultiplier;
            AddBuffToChar(character, buff, TG_BuffType.AttackUp, timer);
        }

    }

    public void AddSpeedUp(TG_CharacterBase character, float timer, float speedMultiplier)
    {
        if (character.isDead) return;

        TG_BuffControllerSpeedUp buff = (TG_BuffControllerSpeedUp)character.GetBuff(TG_BuffType.SpeedUp);
        if (buff != null)
        {
            buff.timer = timer;
            buff.speedMultiplier = speedMultiplier;
        }
        else
        {
            buff = SpawnBuff(character).AddComponent<TG_BuffControllerSpeedUp>();
            buff.speedMultiplier = speedMultiplier;
            AddBuffToChar(character, buff, TG_BuffType.SpeedUp, timer);
        }

    }

    public void AddSpeedDown(TG_CharacterBase character, float timer, float speedMultiplier)
    {
        if (character.isDead) return;

        TG_BuffControllerSpeedDown buff = (TG_BuffControllerSpeedDown)character.GetBuff(TG_BuffType.SpeedDown);
        if (buff != null)
        {
            buff.timer = timer;
            buff.speedMultiplier = speedMultiplier;
        }
        else
        {
            buff = SpawnBuff(character).AddComponent<TG_BuffControllerSpeedDown>();
            buff.speedMultiplier = speedMultiplier;
            AddBuffToChar(character, buff, TG_BuffType.SpeedDown, timer);
        }

    }

    public void AddPoison(TG_CharacterBase character, float timer, int damagePerSecond)
    {
        if (character.isDead) return;
        // The comparison is on the exact runtime type, so only data that is precisely
        // TG_SO_HumanData with canInfect false makes the character immune to poison.
        if (character.characterData.GetType() == typeof(TG_SO_HumanData))
        {
            if (!((TG_SO_HumanData)character.characterData).canInfect)
                return;
        }
        TG_BuffControllerPoison buff = (TG_BuffControllerPoison)character.GetBuff(TG_BuffType.Poison);
        if (buff != null)
        {
            buff.timer = timer;
            buff.damagePerSecond = damagePerSecond;
        }
        else
        {
            buff = SpawnBuff(character).AddComponent<TG_BuffControllerPoison>();
            buff.damagePerSecond = damagePerSecond;
            AddBuffToChar(character, buff, TG_BuffType.Poison, timer);
        }

    }

    /// <summary>
    /// Heal always runs on a fixed one-second timer, and a repeat call restarts that second with
    /// the new multiplier. Only the first application spawns the heal particle.
    /// </summary>
    public void AddHeal(TG_CharacterBase character, float healMultiplier)
    {
        TG_BuffControllerHeal buff = (TG_BuffControllerHeal)character.GetBuff(TG_BuffType.Heal);
        if (buff != null)
        {
            buff.timer = 1f;
            buff.healMultiplier = healMultiplier;
        }
        else
        {
            buff = SpawnBuff(character).AddComponent<TG_BuffControllerHeal>();
            buff.healMultiplier = healMultiplier;
            AddBuffToChar(character, buff, TG_BuffType.Heal, 1f, healEffectParticlePrefab);
        }
    }

    /// <summary>
    /// The buff is initialised before it joins buffList and before RearrangeBuff runs, so the
    /// rearrangement sees a buff with its type, sprite and timer set. A type missing from
    /// buffDictionary gets a null sprite.
    /// </summary>
    void AddBuffToChar(TG_CharacterBase character, TG_BuffController buff, TG_BuffType buffType, float timer, GameObject particleEffecrPrefab = null)
    {
        if (character.isDead) return;

        Sprite buffSprite = !buffDictionary.ContainsKey(buffType) ? null : buffDictionary[buffType].buffSprite;
        buff.Init(character, buffType, buffSprite, timer);

        CreateParticleEffect(particleEffecrPrefab, character.transform);

        character.buffList.Add(buff);
        //rearrange spriteBuff
        character.RearrangeBuff();
    }

    GameObject SpawnBuff(TG_CharacterBase character)
    {
        // The buff is parented to the character's buffContainer, and its local position and scale
        // are then reset so it sits on the container's origin.
        GameObject buff = Instantiate(buffPrefab, character.buffContainer);
        buff.transform.localPosition = Vector3.zero;
        buff.transform.localScale = new Vector3(1f, 1f);

        return buff;
    }

    /// <summary>
    /// A null prefab means no effect. Otherwise the prefab must carry a ParticleSystem on its root,
    /// because its main duration sets when the spawned copy is destroyed.
    /// </summary>
    void CreateParticleEffect(GameObject particlePrefab, Transform pos)
    {
        if(particlePrefab != null)
        {
            GameObject spawnedParticle = Instantiate(particlePrefab,pos);

            ParticleSystem currentParticleSys = spawnedParticle.GetComponent<ParticleSystem>();
            Destroy(spawnedParticle, currentParticleSys.main.duration);
        }
    }
}
