/*
 * A lobby game driven by the IBabiGame lifecycle. Init sets the tracking id, hands the bundle path
 * list to the lobby manager, loads limits from a JSON text asset and starts play.
 * InitBundlePathList must be called before Init, or the manager receives no paths. The quit entry
 * points play the quit sound, show the loader's quit loading and call the matching base quit after
 * half a second.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using LobbyGame;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SupermarketLobyGame : IBabiGame
{
    [SerializeField]
    private TextAsset _configFile;
    private LobyGameConfig _configData;

    [SerializeField]
    public int _limitCharacter;

    [SerializeField]
    public int _limitChoosingStall;

    [SerializeField]
    public int _delaySpawnCharacter;

    [SerializeField]
    private LobbyGameManager _gameMng;

    private List<string> _gameBundleList;

    protected override void Pause()
    {
        base.Pause();
    }

    public void InitBundlePathList(List<string> paths)
    {
        _gameBundleList = paths;
    }

    protected override async UniTask Init(int level)
    {
        _trackingGameId = "sm_Lobby";
        await base.Init(level);
        _gameMng._listBundlePaths = _gameBundleList;
        InitByBundle();
        StartPlay();
    }

    private void InitByBundle()
    {
        string json_game_data = _configFile.text;

        // The parsed values overwrite whatever was set in the inspector for the three limits.
        _configData = JsonUtility.FromJson<LobyGameConfig>(json_game_data);
        _limitCharacter = _configData.limitCharacter;
        _limitChoosingStall = _configData.limitChoosingStall;
        _delaySpawnCharacter = _configData.delaySpawnCharacter;
        Invoke(nameof(UpdateShaderMaterials), 0.15f);
    }

    private void UpdateShaderMaterials()
    {
        // Gives each active MeshRenderer object a LobbyLayer component if it lacks one. Objects
        // that already have one are skipped, so repeat calls add nothing.
        var sceneRenderers = FindObjectsOfType<MeshRenderer>();
        for (int i = 0; i < sceneRenderers.Length; i++)
        {
            if (sceneRenderers[i].gameObject.GetComponent<LobbyLayer>() == null)
            {
                sceneRenderers[i].gameObject.AddComponent<LobbyLayer>();
            }
        }
    }

    protected override void StartPlay()
    {
        base.StartPlay();
    }

    protected override void ForceQuit()
    {
        base.ForceQuit();
        // After the base quit, the loader's SetActiveNumPlay is switched off and this game object
        // is destroyed.
        FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(false);
        Destroy(gameObject);
    }

    public void ForceQuitToLearn()
    {
        ForceQuit();
    }

    public void UnLoadBundle()
    {
        UnLoadBundleData();
    }

    protected override void GameDone()
    {
        base.GameDone();
    }

    private IEnumerator PlayQuitGameSound()
    {
        // To do some thing when return main hall game of the Lobby game
        _gameMng.gameAudio.PlayOneShot(_gameMng.gameAudioClip[1]);
        yield return new WaitForSeconds(_gameMng.gameAudioClip[1].length);
    }

    public async void CloseGame()
    {
        await PlayQuitGameSound();
        // Unlike OnClickMHBL, this path also records the return in the category data before
        // quitting.
        CategoriesData.addBackCategory(1);
        FindObjectOfType<MarketGamesLoader>()?.ActiveLoadingQuit();
        DataManager.Instance.jalnenixCategoryConfig.addCountBackCategory(true);
        TaskUtil.Delay(this, () => QuitGame(), 0.5f);
    }


    public async void OnClickMHBL()
    {
        await PlayQuitGameSound();
        FindObjectOfType<MarketGamesLoader>()?.ActiveLoadingQuit();
        TaskUtil.Delay(this, () => QuitGameToMHBL(), 0.5f);

    }
}
    
[System.Serializable]
public class ItemConfig
{
    public string _imagePath;
    public string _audioPath;
}

/// <summary>
/// Field names must match the JSON keys in the config file, since JsonUtility maps fields by name.
/// </summary>
[System.Serializable]
public class LobyGameConfig
{
    public List<ItemConfig> _listItem;
    public int limitCharacter;
    public int limitChoosingStall;
    public int delaySpawnCharacter;
}
