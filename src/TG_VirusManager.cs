using System.Collections.Generic;
using UnityEngine;

public class TG_VirusManager : MonoBehaviour
{
    public int avaiableVirus;

    [SerializeField] private GameObject virusPrefab;
    [SerializeField] private float virusRadiusInTile = 1.5f;
    [SerializeField] private float virusLifeTime = 1f;
    [SerializeField] private float virusDamage = 1000f;
    [SerializeField] private float infectionChance = 1f;

    private List<Virus> activeViruses = new List<Virus>();

    private class Virus
    {
        public GameObject visual;
        public Vector3 position;
        public float timer;
        public List<TG_CharacterBase> hitCharacters = new List<TG_CharacterBase>();
    }

    public void SpawnMainViruses(Vector3 worldPos, bool fromPlayer = false)
    {
        if (fromPlayer)
        {
            if (avaiableVirus <= 0)
            {
                return;
            }
            avaiableVirus--;
        }

        Virus virus = new Virus();
        virus.position = worldPos;
        virus.position.z = 0;
        virus.timer = virusLifeTime;
        if (virusPrefab != null)
        {
            virus.visual = Instantiate(virusPrefab, transform);
            virus.visual.transform.position = virus.position;
        }
        activeViruses.Add(virus);
    }

    public void UpdateDefault(float elapsedTime)
    {
        for (int i = activeViruses.Count - 1; i >= 0; i--)
        {
            Virus virus = activeViruses[i];
            virus.timer -= elapsedTime;
            float progress = Mathf.Clamp(1f - virus.timer / virusLifeTime, 0.1f, 1f);
            float radius = virusRadiusInTile * TG_Static.TILE_SIZE * progress;
            if (virus.visual != null)
            {
                virus.visual.transform.localScale = Vector3.one * radius * 2f;
            }
            InfectHumans(virus, radius);

            if (virus.timer <= 0)
            {
                if (virus.visual != null)
                {
                    Destroy(virus.visual);
                }
                activeViruses.RemoveAt(i);
            }
        }
    }

    private void InfectHumans(Virus virus, float radius)
    {
        List<TG_CharacterBase> humanList = TG_GameManager.Instance.charaManager.humanList;
        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            TG_CharacterBase human = humanList[i];
            if (human == null || human.IsDead || virus.hitCharacters.Contains(human))
            {
                continue;
            }
            Vector3 offset = human.transform.position - virus.position;
            offset.z = 0;
            if (offset.magnitude <= radius)
            {
                virus.hitCharacters.Add(human);
                human.Damage(virusDamage, infectionChance, null, "Virus");
            }
        }
    }
}
