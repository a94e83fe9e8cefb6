/*
 * Swaps between a logo and a back button when menus open: the logo is visible on the default menu,
 * and the back button on any other menu that becomes current. The animations play only when the
 * state flips, so repeated opens of the same kind do nothing.
 */
using UnityEngine;


public class BackButtonAndLogoSwitch : MonoBehaviour
{
    public GameObjectAnimation logo;
    public GameObjectAnimation backButton;

    /// <summary>
    /// True while the back button is shown and the logo is hidden.
    /// </summary>
    bool state;

    void Start()
    {
        MenuManager.Instance.MenuOpen += HandleMenuManagerInstanceMenuOpen;
        if (logo != null)
        {
            logo.SetLastFrame();
        }
        if (backButton != null)
        {
            backButton.Rewind();
        }
    }

    void OnDestroy()
    {
        MenuManager.Instance.MenuOpen -= HandleMenuManagerInstanceMenuOpen;
    }

    void HandleMenuManagerInstanceMenuOpen(MenuWindow menu)
    {
        if (menu.isDefault)
        {
            if (state)
            {
                state = false;
                if (logo != null)
                    logo.Play();
                if (backButton != null)
                    backButton.PlayReverse();
            }
        }
        else
        {
            // Non-default menus that are not the current one are ignored.
            if (MenuManager.Instance.CurrentMenu == menu)
            {
                if (!state)
                {
                    state = true;
                    if (logo != null)
                        logo.PlayReverse();
                    if (backButton != null)
                        backButton.Play();
                }
            }
        }
    }
}
