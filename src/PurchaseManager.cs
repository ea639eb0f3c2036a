using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cup skins: which one is worn (index saved in PlayerPrefs, item 0 the default cup, always
/// owned) and the menu's random unlock for GlobalData.ItemPrice coins.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    public static PurchaseManager Instance;
    public GameObject[] purchaseableItems;
    public Mesh lastPlayerMesh;
    const string LAST_PLAYER_INDEX = "LastPlayerIndex";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The default cup is held by the store too, so the shop shows it unlocked.
        string defaultId = purchaseableItems[0].GetComponent<PlayerData>().storeId;
        if (!IStore.IsPurchased(defaultId))
        {
            IStore.Give(defaultId, 1);
        }
        lastPlayerMesh = purchaseableItems[GetLastPlayerIndex()].GetComponent<PlayerData>().characterView.GetComponent<MeshFilter>().mesh;
    }

    public int GetLastPlayerIndex()
    {
        return PlayerPrefs.GetInt(LAST_PLAYER_INDEX, 0);
    }

    public void SaveLastPlayer(int index, Mesh mesh)
    {
        PlayerPrefs.SetInt(LAST_PLAYER_INDEX, index);
        lastPlayerMesh = mesh;
    }

    public bool IsToShowPlayer()
    {
        return GetLockedItems().Count > 0;
    }

    public Mesh UnlockRandomUniquePlayer()
    {
        List<PlayerData> locked = GetLockedItems();
        if (IStore.GetBalance("vc") < GlobalData.ItemPrice || locked.Count == 0)
        {
            return null;
        }

        PlayerData data = locked[Random.Range(0, locked.Count)];
        IStore.Take("vc", GlobalData.ItemPrice);
        IStore.Give(data.storeId, 1);
        data.SelectPlayer();
        return lastPlayerMesh;
    }

    List<PlayerData> GetLockedItems()
    {
        List<PlayerData> locked = new List<PlayerData>();
        foreach (GameObject item in purchaseableItems)
        {
            PlayerData data = item.GetComponent<PlayerData>();
            if (data.index != 0 && !IStore.IsPurchased(data.storeId))
            {
                locked.Add(data);
            }
        }
        return locked;
    }
}
