/*
 * Routes a button press by menuName. Presses are ignored while About.isOpen or Package.isShow is
 * true. "GuanYu" activates go, "More" sends a code to the SDK, "Package" shows the package object
 * and sets Package.isShow, and any other name opens that menu. A second switch then tells the SDK
 * when the shop or pause menu was chosen.
 */
using UnityEngine;
using IAP;
using SmartLocalization;

public class OpenMenuCommand : ButtonCommand
{
	public GameObject go;
    public GameObject package;
    public string menuName;
	
	protected override void HandlePressed (Button button)
	{
        if(About.isOpen == true)
        {
            return;
        }
        Debug.Log("Package.isShow>>>>>>>>>>" + menuName + "  ButtonName:" + button);
        // Once the Package branch sets this flag, presses on every OpenMenuCommand return here for
        // as long as it stays true.
        if(Package.isShow == true)
        {
            return;
        }
        // The base handling runs only after both guards, so blocked presses skip it too.
        base.HandlePressed(button);
        if(menuName.Equals("GuanYu"))
        {
            // A null go leaves the press with no visible effect, while a null package in the next
            // branch is not checked.
            if(go != null)
            {
                go.SetActive(true);
            }
        }
        else if(menuName.Equals("More"))
        {
            UnityCallSDK.U3dCallSDK("902");
        }
        else if(menuName.Equals("Package"))
        {
            package.SetActive(true);
            Package.isShow = true;
        }
        else {
            MenuManager.Instance.OpenMenu(menuName, true);
        }

        // This runs after the branch above, so "Shop_Currency" both opens its menu and calls
        // OpenShop, and "PauseMenu" both opens and calls PushGame.
        switch (this.menuName)
        {
            case "Shop_Currency":
                Singleton<UnityCallSDK>.Instance.OpenShop();
                break;
            case "PauseMenu":
            {
                Singleton<UnityCallSDK>.Instance.PushGame();
            }
                break;
            default:
                break;
        }
	}
}
