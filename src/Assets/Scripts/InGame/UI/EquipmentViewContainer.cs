/*
 * Equipment popup: choosing a tab records its name, and choosing an item equips a rifle or bullet
 * by index when the user's level allows, then saves the user data. It also shows the user's gold
 * and cash.
 */
using UnityEngine;

public class EquipmentViewContainer : MonoBehaviour
{
    public GameObject abilityHelpInfoPopup;
    public GameObject closeButton;
    public GameObject guardBG;
    public GameObject rifleTab;

    public UILabel tabLabel;
    public UILabel equipLabel;
    public UILabel goldLabel;
    public UILabel cashLabel;

    public GameObject closeEventListener;
    public string closeEventListenerFuntion;

    string selectedTabName;

    public void OnClose()
    {
        UIHelper.ClosePopup(gameObject, closeEventListener, closeEventListenerFuntion);
    }

    public void OnCloseAbilityInfoPopup()
    {
        abilityHelpInfoPopup.SetActive(false);
    }

    public void OnSelectedMainTab(GameObject tab)
    {
        // OnSelectedItem compares this name with "Rifle" and "Bullet", so tab objects must carry
        // those names.
        selectedTabName = tab.name;
        tabLabel.text = tab.name;
    }

    public void UpdateUserCoin()
    {
        goldLabel.text = Assets.Scripts.Util.FMUtil.FormatComma(Common.mainUserInfo.gold);
        cashLabel.text = Assets.Scripts.Util.FMUtil.FormatComma(Common.mainUserInfo.cash);
    }

    public void ResetMenu()
    {
        OnSelectedMainTab(rifleTab);
    }

    // An item of the selected tab, named by its index: a rifle or a bullet that the user's level has opened is equipped.
    public void OnSelectedItem(GameObject item)
    {
        UserInfo userInfo = Common.mainUserInfo;
        // The item's name must be an integer, or int.Parse throws.
        int index = int.Parse(item.name);

        // A rifle with limitLevel 5 is ignored for a user of level 4.
        if (selectedTabName == "Rifle" && GameDataBase.GetInstance().rifleDatase[index].limitLevel <= userInfo.level)
        {
            userInfo.currentRiffleIndex = index;
            equipLabel.text = GameDataBase.GetInstance().rifleDatase[index].prefName;
        }
        else if (selectedTabName == "Bullet" && GameDataBase.GetInstance().bulletDatase[index].limitLevel <= userInfo.level
            && (index == 0 || userInfo.bulletCount[index] > 0))
        {
            userInfo.currentBulletIndex = index;
            equipLabel.text = StringDatabase.GetString("BULLET_" + index);
        }
        // Saved even when nothing was equipped.
        userInfo.SaveData();
    }
}
