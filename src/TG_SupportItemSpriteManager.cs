/*
 * Holds the pointer arrow object and item sprite renderer that trap items read.
 */
using UnityEngine;

public class TG_SupportItemSpriteManager : MonoBehaviour
{
    public GameObject pointerArrow;
    public SpriteRenderer itemSpriteRenderer;


    void Start()
    {

    }


    void Update()
    {

    }
}
