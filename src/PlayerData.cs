using UnityEngine;

/// <summary>
/// One cup skin of the shop; characterView holds the MeshFilter whose mesh the cups wear.
/// </summary>
public class PlayerData : MonoBehaviour
{
    public int index;
    public string storeId;
    public GameObject priceHolder, nameHolder, locker, characterView;

    public void SelectPlayer()
    {
        PurchaseManager.Instance.SaveLastPlayer(index, characterView.GetComponent<MeshFilter>().mesh);
    }
}
