/*
 * Runs the character shop screen. It shows the "vc" balance and keeps it current through store
 * events. It builds a snapping scroll list of characters from PurchaseManager's items and reacts
 * when one is selected or deselected. Start runs in a fixed order: InitItems copies the prefabs,
 * then LoadItems hands them to ScrollRectSnap and attaches the handlers. On initialization every
 * item is locked, purchased ones are unlocked, and the last used player is centered and selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla.Store;

public class PurchaseSceneManager : MonoBehaviour
{
#region Public variables
    public static PurchaseSceneManager Instance;
    [SerializeField] private Text currencyInfo;
    [SerializeField] private GameObject restorePurchaseButton;
    public GameObject removeAdButton;
    public GameObject watchAdButton;

    public GameObject itemHolder;
    public List<GameObject> characterList = new List<GameObject>();
    private List<GameObject> characterPrefabList = new List<GameObject>();
    private ScrollRectSnap scrollRectSnap_Character;
    public Animator notEnoughCurrencyEffect;
    public ParticleSystem starParticle;
    #endregion

    #region Private variables
    private GameObject lastItem;
    #endregion

    #region Monobehaviour callbacks
    private void Awake()
    {
        // Keeps the first instance. Later instances leave the static reference unchanged but are
        // not destroyed.
        Instance = (Instance == null) ? this : Instance;
    }

    void OnEnable()
    {
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
    }

    void OnDisable()
    {
        StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }
    #endregion
    private void OnCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
    {
        // The arguments are ignored and the balance is read again, so any currency change
        // refreshes the label.
        currencyInfo.text = IStore.GetBalance("vc").ToString();
    }

    void Start()
    {
        currencyInfo.text = IStore.GetBalance("vc").ToString();
        CheckToHideRemoveAdButton();
        // Must run before LoadItems, which passes characterPrefabList to ScrollRectSnap.Create; in
        // the other order the list would still be empty.
        InitItems();
        LoadItems();
        CheckToShowOffer();
    }

    public void CheckToHideRemoveAdButton()
    {
        // This only hides the button and never reactivates it, so once the flag is set it stays
        // hidden for the scene.
        if (UIWarningC4.GetBool(".removead"))
        {
            removeAdButton.SetActive(false);
        }
    }

    public void DeSelectAllPlayer()
    {
        int itemCount = characterList.Count;
        for (int i = 0; i < itemCount; i++)
        {
            GameObject item = characterList[i];
            PlayerData data = item.GetComponent<PlayerData>();
            data.priceHolder.SetActive(false);
            data.nameHolder.SetActive(false);
        }
    }
    void InitItems()
    {
        for (int i = 0; i < PurchaseManager.Instance.purchaseableItems.Length; i++)
        {
            characterPrefabList.Add(PurchaseManager.Instance.purchaseableItems[i]);
        }
    }

    void LoadItems()
    {
        ScrollRectSnap scrollRectSnap = ScrollRectSnap.Create(characterPrefabList, itemHolder.GetComponent<Canvas>(), PV.V_1_P5_1, ref characterList);
        scrollRectSnap.padding.x = 320;
        scrollRectSnap.selectedItemZposition = 400;
        scrollRectSnap.itemHolderRectTransform.transform.localPosition = new Vector3(0, 50.0f, 0);
        // The handlers are attached after Create returns, and the instance is stored so that
        // OnInitializedCharacterTableView can reach its items.
        scrollRectSnap.OnInitialized += OnInitializedCharacterTableView;
        scrollRectSnap.OnSelect += OnCharacterSelect;
        scrollRectSnap.OnPanelSelect += OnCharacterPanelSelect;
        scrollRectSnap.OnDeselect += OnCharacterDeselect;
        this.scrollRectSnap_Character = scrollRectSnap;
    }

    void OnInitializedCharacterTableView()
    {
        int itemCount = scrollRectSnap_Character.items.Length;
        for (int i = 0; i < itemCount; i++)
        {
            GameObject item = scrollRectSnap_Character.items[i];
            PlayerData data = item.GetComponent<PlayerData>();
            Button button = item.GetComponent<Button>();
            // Buttons start disabled. OnCharacterSelect enables the current one and
            // OnCharacterDeselect disables it again.
            button.enabled = false;
            Lock(data);
            // This check looks up the GameObject name, while OnCharacterSelect looks up
            // data.storeId.
            if (IStore.IsPurchased(item.name))
            {
                Unlock(data);
            }
            if (data.index == PurchaseManager.Instance.GetLastPlayerIndex())
            {
                // Negating the item's local position puts it at the panel origin; for example, an
                // item at (640, 0, 0) moves the panel to (-640, 0, 0).
                scrollRectSnap_Character.scrollPanel.transform.localPosition = -item.transform.localPosition;
                data.SelectPlayer();
            }

        }
    }

    void OnCharacterPanelSelect()
    {

    }
    void OnCharacterSelect(GameObject item)
    {
        Button button = item.GetComponent<Button>();
        button.enabled = true;
        // The hook sound plays only when the selection moves to a different item.
        if (lastItem != item)
        {
            lastItem = item;
            SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotationHook);
        }
        PlayerData data = item.GetComponent<PlayerData>();
        if (CharacterRotation.Instance != null)
        {
            CharacterRotation.Instance.characterTransform = data.characterView.transform;
        }
        // Clears every label first, so only this item shows its name and, if not purchased, its
        // price.
        DeSelectAllPlayer();
        if (IStore.IsPurchased(data.storeId))
        {
            data.SelectPlayer();
        }
        else
        {
            data.priceHolder.SetActive(true);
        }
        data.nameHolder.SetActive(true);
    }

    void OnCharacterDeselect(GameObject item)
    {
        PlayerData data = item.GetComponent<PlayerData>();
        Button button = item.GetComponent<Button>();
        // Only an item whose button was enabled by a selection is turned back, by -90 degrees over
        // 0.5 seconds, so repeated deselects do not rotate it again.
        if (button.enabled)
        {
            button.enabled = false;
            TransformService.Rotate(data.characterView.transform, Quaternion.Euler(new Vector3(0, -90.0f, 0)), 0.5f, null);
        }
    }

    void Unlock(PlayerData info)
    {
        info.locker.SetActive(false);
    }

    void Lock(PlayerData info)
    {
        info.locker.SetActive(true);
    }

    public void CheckToShowOffer()
    {
        // Both conditions must hold. With ItemPrice 100 and a balance of 80, the button shows if a
        // video is available; at a balance of 100 it hides.
        if (IsToShowVideoAdOffer() && IStore.GetBalance("vc") < GlobalData.ItemPrice)
        {
            watchAdButton.SetActive(true);
        }
        else
        {
            watchAdButton.SetActive(false);
        }
    }

    bool IsToShowVideoAdOffer()
    {
        return AdExpert.Instance.IsVideoAvailable();

    }
    public void DoCelebration()
    {
        // The 25 "vc" reward can lift the balance to the item price, so the offer is checked again
        // right after.
        IStore.Give("vc", 25);
        CheckToShowOffer();
        ShowParticleEffect();
    }

    public void ShowParticleEffect()
    {
        // Stopping first makes Play restart the burst from the beginning even while it is still
        // playing.
        starParticle.Stop();
        starParticle.Play();
        SoundManager.Instance.PlaySound(SoundManager.Instance.celebrate);
    }
}
