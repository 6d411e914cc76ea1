/*
 * Builds a rematch popup from its prefab and reuses the base controller's OK, cancel and back-key
 * handling. popupType is always OK-cancel, so the back key cancels, and the rematch type only
 * decides whether the OK button shows. Unlike the base Create, the popup is not returned.
 */
using UnityEngine;

public class MultiRematchPopupDialogController : PopupDialogController
{
    public GameObject okButton;

    public static void Create(string title, string desc, MultiRematchPopupType type, GameObject listener, string okFunction, string cancelFunction, bool isBackKeyEnable)
    {
        GameObject popupObject = Instantiate(Common.ResourceLoad("Prefabs/UI/MultiRematchPopupDialog", FileType.prefab, true)) as GameObject;
        MultiRematchPopupDialogController popup = popupObject.GetComponent<MultiRematchPopupDialogController>();

        popup.titleLabel.text = title;
        popup.descLabel.text = desc;
        popup.popupType = PopupType.MB_OKCancle;
        popup.okButton.SetActive(type == MultiRematchPopupType.MB_OKCancle);
        popup.listener = listener;
        popup.okFunction = okFunction;
        popup.cancelFunction = cancelFunction;
        popup.isBackKeyEnable = isBackKeyEnable;
    }
}
