using UnityEngine;

public class EquipmentViewContainer : MonoBehaviour
{
    public GameObject abilityHelpInfoPopup;
    public GameObject closeButton;
    public GameObject guardBG;

    public GameObject closeEventListener;
    public string closeEventListenerFuntion;

    public void OnClose()
    {
    }

    public void OnCloseAbilityInfoPopup()
    {
    }

    public void OnSelectedMainTab(GameObject tab)
    {
    }

    public void UpdateUserCoin()
    {
    }

    public void ResetMenu()
    {
    }
}
