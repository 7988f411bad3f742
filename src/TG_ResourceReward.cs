/*
 * Serializable pair of a resource type and an integer amount.
 */
using System;
using UnityEngine;
using DG.Tweening;


[System.Serializable]
public class TG_ResourceReward
{
    [SerializeField]
    public TG_ResourceType type;

    [SerializeField]
    public int value;
}
