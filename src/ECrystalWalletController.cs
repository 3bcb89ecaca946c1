/*
 * Mirrors one player's crystal coin balance and its last-update time at
 * rootTable/Player/<UID>/ECrystalWallet/ in the Firebase Realtime Database. A ValueChanged
 * listener rebuilds the ECrystalWallet object from each snapshot. It then calls the update-UI and
 * resurrect-UI callbacks when they are registered, and sets the ready flag. An absent node is
 * seeded with defaults. update_ECrystalCoin writes a new absolute balance together with a fresh
 * time string, and it needs ECrystalWallet to be non-null first.
 */
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;
using UnityEngine.UI;

public class ECrystalWalletController {
    private static string slash = "/";
    private static string PlayerReferenceRoot = MainDatabase.rootTable + "Player" + slash;
    private DatabaseReference ECrystalWallet_DatabaseReference = null;
    private static string ECrystalWallet_Tag = "ECrystalWallet" + slash;

    private delegate void UpdateCrystalWalletUI();
    UpdateCrystalWalletUI updateCrystalWalletUI;

    private delegate void ResurrecteUI();
    /// <summary>
    /// Optional second callback, cleared by releaseResurrecteUI so it stops firing on later
    /// snapshots.
    /// </summary>
    ResurrecteUI resurrecteUI;

    //CallBack call after database can use for this.ECrystalWallet
    public ECrystalWallet ECrystalWallet;

    private const int kMaxLogSize = 16382;
    string PlayerReference = string.Empty;
    FirebaseApp app = null;
    bool isReceived = false;

    public ECrystalWalletController(string UID) {
        iniECrystalWalletController(UID);
    }

    private void iniECrystalWalletController(string UID) {
        app = FirebaseApp.DefaultInstance;
        if(app.Options.DatabaseUrl != null)
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);

        PlayerReference = PlayerReferenceRoot + UID + slash;
        if (ECrystalWallet_DatabaseReference == null) {
            ECrystalWallet_DatabaseReference = FirebaseDatabase.DefaultInstance.GetReference(PlayerReference + ECrystalWallet_Tag);
            ECrystalWallet_DatabaseReference.ValueChanged += (object sender2, ValueChangedEventArgs e2) => {
                if (e2.DatabaseError != null) {
                    return;
                }

                if (e2.Snapshot != null && e2.Snapshot.Exists) {
                    this.ECrystalWallet = new ECrystalWallet();
                    // A missing coin child has a null Value, which Convert.ToInt32 turns into 0.
                    this.ECrystalWallet.ECrystalCoin = System.Convert.ToInt32(e2.Snapshot.Child(ECrystalWalletTag.ECrystalCoin).Value);
                    this.ECrystalWallet.ECrystalCoinLastUpateTime = System.Convert.ToString(e2.Snapshot.Child(ECrystalWalletTag.ECrystalCoinLastUpateTime).Value);

                    if (updateCrystalWalletUI != null) {
                        updateCrystalWalletUI();
                    }

                    // Runs after the wallet UI callback on every snapshot, not just the first,
                    // until released.
                    if (resurrecteUI != null) {
                        resurrecteUI();
                    }

                    isReceived = true;
                } else {
                    // No wallet node yet: a default one is written with no new-player check, and
                    // the listener then receives it as an existing snapshot.
                    addNewPlayer();
                }
            };
        }
    }

    public void registerUpdateUI(System.Action updateUI) {
        updateCrystalWalletUI = new UpdateCrystalWalletUI(updateUI);
    }
    public void registerResurrecteUI(System.Action reUI) {
        resurrecteUI = new ResurrecteUI(reUI);
    }
    public void releaseResurrecteUI() {
        resurrecteUI = null;
    }

    /// <summary>
    /// Sets the balance to the given value rather than adding to it; with a balance of 10,
    /// update_ECrystalCoin(7) stores 7. The time field is stamped and written first, then the coin,
    /// and neither write is awaited.
    /// </summary>
    public void update_ECrystalCoin(int ECrystalCoin) {
        update_ECrystalCoinLastUpateTime();
        this.ECrystalWallet.ECrystalCoin = ECrystalCoin;
        if (ECrystalWallet_DatabaseReference != null) {
            ECrystalWallet_DatabaseReference.Child(ECrystalWalletTag.ECrystalCoin).SetValueAsync(this.ECrystalWallet.ECrystalCoin);
        }
    }

    public void update_ECrystalCoinLastUpateTime() {
        this.ECrystalWallet.ECrystalCoinLastUpateTime = DatabaseUtility.getUpateTimeString();
        if (ECrystalWallet_DatabaseReference != null) {
            ECrystalWallet_DatabaseReference.Child(ECrystalWalletTag.ECrystalCoinLastUpateTime).SetValueAsync(this.ECrystalWallet.ECrystalCoinLastUpateTime);
        }
    }

    /// <summary>
    /// Public, so callers can reset the wallet to defaults at any time; SetRawJsonValueAsync
    /// replaces the whole node.
    /// </summary>
    public void addNewPlayer() {
        this.ECrystalWallet = new ECrystalWallet();
        string json_ECrystalWallet = JsonUtility.ToJson(this.ECrystalWallet);

        if (ECrystalWallet_DatabaseReference != null) {
            ECrystalWallet_DatabaseReference.SetRawJsonValueAsync(json_ECrystalWallet);
        }
    }

    public bool isReady() {
        return isReceived;
    }
}
