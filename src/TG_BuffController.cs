using UnityEngine;

public class TG_BuffController : MonoBehaviour
{
    /// <summary>
    /// Sprite renderer yang akan digunakan untuk menampilkan debuff nya
    /// </summary>
    SpriteRenderer spriteRenderer;

    /// <summary>
    /// Timer
    /// </summary>
    public float timer;

    /// <summary>
    /// Tipe Buff
    /// </summary>
    public TG_BuffType buffType;

    /// <summary>
    /// Current Character yang sedang terbuff
    /// </summary>
    protected TG_CharacterBase character;

    /// <summary>
    /// Method untuk initialisasi
    /// </summary>
    /// <param name="buffType"></param>
    /// <param name="timer"></param>
    public void Init(TG_CharacterBase character, TG_BuffType buffType, Sprite buffSprite, float timer)
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        this.character = character;

        this.buffType = buffType;
        spriteRenderer.sprite = buffSprite;
        this.timer = timer;

        //StartBuff
        StartBuff();
    }

    protected virtual void StartBuff()
    {
        
    }

    public void UpdateBuff(float elapsedTime)
    {
        timer -= elapsedTime;

        UpdateBuffOverride(elapsedTime);
    }

    protected virtual void UpdateBuffOverride(float elapsedTime)
    {
        
    }

    public virtual void EndBuff()
    {
       
    }
}
