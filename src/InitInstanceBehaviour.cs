using UnityEngine;


/// <summary>
/// Init instance behaviour.
/// </summary>
public class InitInstanceBehaviour : MonoBehaviour
{
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 45 ;
        DontDestroyOnLoad( gameObject ) ;
        GameModel.Instance.load();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        PlayerData.LoadTransterData() ;

        GameModel.Instance.IsPlayedMatch3 = false ;

        PlayerPrefs.SetInt( "HAS_PLAYED" , 0 ) ;
        PlayerPrefs.Save() ;

        // Placed after LoadTransterData so player data is loaded before its level is read.
        GameModel.Instance.loadUserPack( PlayerData.Current.Level ) ;

        // set windown
        float size = 2 * Camera.main.orthographicSize ; // scene camera size
        // Height is twice the orthographic size and width scales by aspect; for example, size 5 at
        // aspect 0.5625 gives 5.625 by 10, with a third argument of 0.75.
        GameModel.Instance.setCameraSize( size * Camera.main.aspect , size , Camera.main.aspect / 0.75f ) ;

        // change to splash state
        MonoSingleton<AppManager>.Instance.ChangeState( "State_Splash" , string.Empty ) ;

        GameConsts.TimeOffer = GameUtils.LoadOffer( "TimeOffer" ) ;

        GameUtils.LoadUsedOffer() ;
    }

}
