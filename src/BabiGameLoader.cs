/*
 * Keeps one persistent loader that turns an AssetBundle file into a running game. It loads the
 * bundle from disk, instantiates the bundle's prefab named "IBabiGame" under a given parent, and
 * returns that prefab's IBabiGame component. The async overload gives the bundle to the game
 * itself, so the game can later load assets from it and unload it.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class GameLoader : MonoBehaviour
{
    public static GameLoader Instance;
	public Material newMat2;
	
	/// <summary>
	/// When a second loader wakes, it destroys its own GameObject, so Instance keeps pointing at
	/// the first loader, which survives scene loads.
	/// </summary>
	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
    }

	/// <summary>
	/// Returns null if the file can't be loaded as a bundle. The gameId and platform arguments are
	/// not read here.
	/// </summary>
	public async UniTask<IBabiGame> LoadGame(string bundlePath, int gameId, eGamePlatform platform, Transform parent)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
		if (bundle == null)
		{
			Debug.Log("Failed to load AssetBundle! : " + bundlePath);
			return null;
		}
		var gamePrefab = bundle.LoadAsset<GameObject>("IBabiGame");
		var newGame = GameObject.Instantiate(gamePrefab, parent);
		IBabiGame game = newGame.GetComponent<IBabiGame>();
		// Without this handoff the game's _bundleData stays empty, and its asset loads and unload
		// calls would have no bundle to work on.
		game.SetBundle(bundle);
		
		return game;
	}

	
	private void OnDestroy()
    {
		newMat2 = null;
        if (Instance == this)
        {
            Instance = null;
        }
    }

	public AssetBundle GetAssetBundle(string bundlePath)
    {
		return AssetBundle.LoadFromFile(bundlePath);
	}

	/// <summary>
	/// Instantiates the bundle's "IBabiGame" prefab under parent, as the lesson player loads a big
	/// game (platform 200 and up); the caller hands it the bundle.
	/// </summary>
	public IBigGame LoadGame(AssetBundle bundle, eGamePlatform platform, Transform parent)
	{
		return GameObject.Instantiate(bundle.LoadAsset<GameObject>("IBabiGame"), parent).GetComponent<IBabiGame>();
	}
}
