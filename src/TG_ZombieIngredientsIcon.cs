/*
 * A resource icon that also carries craft and go-to buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_ZombieIngredientsIcon : TG_ResourceIcon
{
    public Button craftZombieIngredientsButton;
    public Button goToZombieIngredientsButton;
}
