/*
 * Charge shop popup: SetShopData stores the close callback and fills the title for the charge type
 * and the user's cash, and OnClose destroys the popup and calls the listener back.
 */
using UnityEngine;

public class ChargeShopContainer : MonoBehaviour
{
    public UILabel shopTitleLabel;
    public UILabel cashLabel;

    GameObject closeListener;
    string closeFunction;

    public void OnClose()
    {
        UIHelper.ClosePopup(gameObject, closeListener, closeFunction);
    }

    public void SetShopData(ShopData.ChargeType chargeType, GameObject listener, string function, bool isOpenTab)
    {
        closeListener = listener;
        closeFunction = function;
        // The key ends with the charge type's enum name.
        shopTitleLabel.text = StringDatabase.GetString("UI_ChargeShop" + chargeType);
        cashLabel.text = Assets.Scripts.Util.FMUtil.FormatComma(Common.mainUserInfo.cash);
    }
}
