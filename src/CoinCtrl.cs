/*
 * Shows the wallet's coin balance as "x" followed by the number, redrawing whenever the wallet's
 * coin callback fires; the handler is unsubscribed on destroy.
 */
using UnityEngine;

public class CoinCtrl : MonoBehaviour {
    public tk2dTextMesh textMoney;
    
    void Awake() {
        PriveLio.Wallet.coinCallback += OnChangeCoinCount;
    }

    void OnDestroy() {
        PriveLio.Wallet.coinCallback -= OnChangeCoinCount;
    }

    void Start() {
        OnChangeCoinCount(0);
    }

    void OnChangeCoinCount(int offset) {
        int count = PriveLio.Wallet.balance;
        textMoney.text = string.Format("x{0}", count);
        textMoney.Commit();
    }
}
