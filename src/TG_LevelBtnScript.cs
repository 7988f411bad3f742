/*
 * Button handler that stores the map data's name in TG_GameManager.mapName, loads TG_GameScene and
 * writes two debug log lines.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_LevelBtnScript : MonoBehaviour
{
    [SerializeField]
    public TG_MapData mapData;

    #region Core Methods
    public void GoToLevel ()
    {
        // Set before the load, since a static field keeps its value across the scene change.
        TG_GameManager.mapName = mapData.name;
		SceneManager.LoadScene ("TG_GameScene");
        Debug.Log("ASD");
        Debug.Log("ASD");
	}
    #endregion
}
