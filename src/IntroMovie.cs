/*
 * Preloads the intro loading panel three seconds after Start. When OnSignal is called, it loads
 * the character-creation scene, restarts through the controller singleton, or shows the preloaded
 * panel and switches to the configured game mode.
 */
using System;

using UnityEngine;

using Marlboro;

[Obsolete("#16993 제거 예정")]
public class IntroMovie : MonoBehaviour
{
    [SerializeField]
    private GameType type;

    [SerializeField]
    private bool _createChar;

    [SerializeField]
    private bool _restart;

    private GameObject _preload;


    void Start()
    {
        Invoke("Preload", 3);
    }

    void Preload()
    {
        _preload = GameManager.instance.ProloadPanel("IntroGameLoadingPanel");
    }

    public void OnSignal()
    {
        // 더 이상 사용 하지 않는 캐릭터 생성 부분.
        if (_createChar)
        {
            SceneManagerExtension.LoadScene("CreateCharacter");
        }
        else if (_restart)
        {
            MaldivesUnityController.Instance.Restart();
        }
        else
        {
            // If OnSignal comes before the delayed Preload has run, _preload is still null and the
            // mode changes without the panel.
            if (_preload != null)
            {
                _preload.SetActive(true);
            }

            GameManager.instance.ChangeGameMode(type);
        }
    }


    // Update is called once per frame
    void Update()
    {
    }
}
