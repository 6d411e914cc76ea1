using UnityEngine;

public class ChargeShopContainer : MonoBehaviour
{
    public void OnClose()
    {
    }

    public void SetShopData(ShopData.ChargeType chargeType, GameObject listener, string function, bool b)
    {
    }
}
