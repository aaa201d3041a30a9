using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates random decoration, obstacle and star prefabs at a given position under a parent, keeping
/// each prefab's own rotation.
/// </summary>
public class DecoSpawner : MonoBehaviour {

    // Định nghĩa 1 nhóm gồm các deco (deco là các vật thể trang trí xung quanh màn hình)
    public List<GameObject> mListDeco_1;
    public List<GameObject> mListDeco_2;
    public List<GameObject> mListDeco_3;
    public List<GameObject> mListDeco_4;
    public List<GameObject> mListRockDeco;
    public List<GameObject> mListForkRoadDeco;

	// Có thể coi mỗi GameObject trong list này là 1 vật phẩm trên đường đi
	// Mỗi vật phẩm này có thể coi là 1 vật thể để tăng điểm hoặc gây dừng trò chơi
	public List<GameObject> mListObstacle;
	public List<GameObject> mListStar;

    /***
	 * Hàm spawn ra 1 deco ngẫu nhiên trong nhóm deco được chọn
	 * Hàm trả về 1 con trỏ tới object vừa mới được spawn
	 * **/
    public GameObject SpawnDeco(eDecoGroup group, Vector3 pos, Transform parent)
    {
        GameObject spawnedDeco = null;

        switch (group)
        {
            case eDecoGroup.E_DECO_GROUP_1:
                spawnedDeco = SpawnDecoByGroup(mListDeco_1, pos, parent);
                break;
            case eDecoGroup.E_DECO_GROUP_2:
                spawnedDeco = SpawnDecoByGroup(mListDeco_2, pos, parent);
                break;
            case eDecoGroup.E_DECO_GROUP_3:
                spawnedDeco = SpawnDecoByGroup(mListDeco_3, pos, parent);
                break;
            case eDecoGroup.E_DECO_GROUP_4:
                spawnedDeco = SpawnDecoByGroup(mListDeco_4, pos, parent);
                break;
        }
        return spawnedDeco;
    }

    public GameObject SpawnRockDeco(Vector3 pos, Transform parent)
    {
        return SpawnDecoByGroup(mListRockDeco, pos, parent);
    }
    public GameObject SpawnForkRoadDeco(Vector3 pos, Transform parent)
    {
        return SpawnDecoByGroup(mListForkRoadDeco, pos, parent);
    }
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index always falls inside
    /// the list; an empty list makes indexing throw.
    /// </summary>
    private GameObject SpawnDecoByGroup(List<GameObject> listDeco, Vector3 pos, Transform parent)
    {
        int maxIndex = listDeco.Count;
        int index = Random.Range(0, maxIndex);

		return Instantiate(listDeco[index], pos, listDeco[index].transform.rotation, parent);
    }

    public GameObject SpawnObstacle(Vector3 pos, Transform parent)
    {
        int maxIndex = mListObstacle.Count;
        int index = Random.Range(0, maxIndex);

        return Instantiate(mListObstacle[index], pos, mListObstacle[index].transform.rotation, parent);
    }

    public GameObject SpawnStarList(Vector3 pos, Transform parent)
    {
        int maxIndex = mListStar.Count;
        int index = Random.Range(0, maxIndex);

        return Instantiate(mListStar[index], pos, mListStar[index].transform.rotation, parent);
    }
}
