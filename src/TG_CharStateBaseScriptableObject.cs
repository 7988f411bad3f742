/*
 * Base for character states kept as ScriptableObjects. StartState binds the character, and the
 * other methods are hooks for subclasses to fill in.
 */
using UnityEngine;

public class TG_CharStateBaseScriptableObject : ScriptableObject
{
    public TG_CharacterBase character;

    public virtual void StartState(TG_CharacterBase character)
    {
        this.character = character;
    }

    public virtual void UpdateState(float elapsedTime)
    {
    }

    public virtual void EndState()
    {
    }

    public virtual void OnPathComplete(bool pathIsSuccess = true)
    {
    }

    /// <summary>
    /// Sets the animator to double speed during fast-forward only when time scale is not doing the
    /// speeding; otherwise it sets speed back to 1.
    /// </summary>
    protected void UpdateAnimationSpeed()
    {
        TG_GameManager gameManager = TG_GameManager.Instance;
        float speed = 1f;
        if (gameManager != null && gameManager.fastForward && !gameManager.useTimeScaleToFastForward)
        {
            speed = 2f;
        }
        character.myAnimator.speed = speed;
    }
}
