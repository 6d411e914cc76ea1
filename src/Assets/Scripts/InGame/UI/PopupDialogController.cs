/*
 * Generic popup built from a prefab: Create fills the labels and the listener's callback names,
 * and OK, cancel or the back key close it through UIHelper.ClosePopup, which sends the chosen
 * function name.
 */
using UnityEngine;

public class PopupDialogController : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descLabel;
    public GameObject cancelButton;

    public PopupType popupType;
    public GameObject listener;
    public string okFunction;
    public string cancelFunction;
    public bool isBackKeyEnable;

    /// <summary>
    /// The empty defaults mean no callback, since ClosePopup skips empty function names.
    /// </summary>
    public static GameObject Create(string title, string desc, PopupType type, GameObject listener = null, string okFunction = "", string cancelFunction = "", string thirdFunction = "", bool isBackKeyEnable = true)
    {
        GameObject popupObject = Instantiate(Common.ResourceLoad("Prefabs/UI/PopupDialog", FileType.prefab, true)) as GameObject;
        PopupDialogController popup = popupObject.GetComponent<PopupDialogController>();

        popup.titleLabel.text = title;
        popup.descLabel.text = desc;
        popup.popupType = type;
        // Cancel shows only for OK-cancel popups.
        popup.cancelButton.SetActive(type == PopupType.MB_OKCancle);
        popup.listener = listener;
        popup.okFunction = okFunction;
        popup.cancelFunction = cancelFunction;
        popup.isBackKeyEnable = isBackKeyEnable;

        return popupObject;
    }

    public void OnOk()
    {
        Close(okFunction);
    }

    public void OnCancel()
    {
        Close(cancelFunction);
    }

    public void AndroidBackKey()
    {
        if (!isBackKeyEnable)
            return;

        // Back acts as OK only for OK-only popups; any other type cancels.
        if (popupType == PopupType.MB_OK)
            OnOk();
        else
            OnCancel();
    }

    void Close(string function)
    {
        UIHelper.ClosePopup(gameObject, listener, function);
    }
}
