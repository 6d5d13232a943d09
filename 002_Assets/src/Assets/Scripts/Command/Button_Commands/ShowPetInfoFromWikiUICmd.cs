/*
 * Opens the wiki pet info panel for the skateboard held by the PetWikiModel above the clicked
 * button. The data is set on PetInfoFromWikiUI first, so the panel already holds it when
 * OpenCloseUICmd shows it.
 */
using Assets.Scripts.Button_Commands;
using UnityEngine;

public class ShowPetInfoFromWikiUICmd : ICommand
{
    private readonly PetWikiModel _petWikiModel;

    public ShowPetInfoFromWikiUICmd(UIButton button)
    {
        if (button != null)
        {
            _petWikiModel = button.GetComponentInParent<PetWikiModel>();
        }
    }

    public void Do()
    {
        if (_petWikiModel != null)
        {
            var petSkateBoardInfoUi = UnitySingleton<UIManager>.Instance.PetInfoFromWikiUI.GetComponent<PetInfoFromWikiUI>();
            if (petSkateBoardInfoUi != null)
            {
                petSkateBoardInfoUi.SetSkateBoardData(_petWikiModel.Skateboard);

                OpenCloseUICmd openUIcmd = new OpenCloseUICmd(true, UIType.PetInfoFromWiki);
                openUIcmd.Do();
            }
        }
    }
}
